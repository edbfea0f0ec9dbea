using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace ADResetter.Tests
{
    // Svi testovi dele jednu formu: njen konstruktor uzima imenovani mutex na svom thread-u.
    public class ADResetterTests
    {
        static readonly string Temp = Path.Combine(Path.GetTempPath(), "adresetter-tests-" + Guid.NewGuid().ToString("N"));
        static readonly string AppData = Path.Combine(Temp, "config", "AnyDesk");
        static readonly string Stubs = FindStubs();
        static readonly frmMain Form;

        static ADResetterTests()
        {
            // Mono čita ApplicationData iz XDG_CONFIG_HOME
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Temp, "config"));
            WindowsFormsSynchronizationContext.AutoInstall = false;
            Form = new frmMain();
        }

        static string FindStubs()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!Directory.Exists(Path.Combine(dir.FullName, "stubs")))
                dir = dir.Parent;
            return Path.Combine(dir.FullName, "stubs");
        }

        // Isto kao u programu; u test hostu BaseDirectory nema završni separator
        static readonly string Logs = AppDomain.CurrentDomain.BaseDirectory + "logs";
        static ProgressBar Bar => (ProgressBar)Form.Controls["prgReset"];
        static string BackupDay => Path.Combine(Application.StartupPath, "backups", "ad", DateTime.Now.ToString("yyyy-MM-dd"));

        static void MakeAppData()
        {
            Directory.CreateDirectory(Path.Combine(AppData, "thumbnails"));
            File.WriteAllText(Path.Combine(AppData, "system.conf"), "ad.anynet.id=123456789");
            File.WriteAllText(Path.Combine(AppData, "thumbnails", "t.png"), "t");
        }

        static void CleanUp()
        {
            foreach (var p in Process.GetProcessesByName("AnyDesk"))
                p.Kill();
            if (Directory.Exists(Path.Combine(Application.StartupPath, "backups")))
                Directory.Delete(Path.Combine(Application.StartupPath, "backups"), true);
            if (Directory.Exists(Temp))
                Directory.Delete(Temp, true);
        }

        [Fact]
        public void Helpers_read_id_and_extension()
        {
            string conf = Path.Combine(Temp, "system.conf");
            Directory.CreateDirectory(Temp);
            try
            {
                File.WriteAllText(conf, "ad.anynet.alias=x\nad.anynet.id=987654321\n");
                Assert.Equal("987654321", AnyDeskHelper.GetAnyDeskIdFromConf(conf));
                File.WriteAllText(conf, "ad.anynet.alias=x\n");
                Assert.Null(AnyDeskHelper.GetAnyDeskIdFromConf(conf));
                Assert.Null(AnyDeskHelper.GetAnyDeskIdFromConf(Path.Combine(Temp, "nema.conf")));
            }
            finally
            {
                Directory.Delete(Temp, true);
            }

            Assert.Equal("gz", Form.vratiEkstenziju("arhiva.backup.tar.gz"));
        }

        [Fact]
        public async Task Reset_stops_backs_up_deletes_and_restarts_AnyDesk()
        {
            CleanUp();
            MakeAppData();
            string log = Path.Combine(Logs, DateTime.Now.ToString("yyyy-MM-dd") + "-log.txt");
            File.Delete(log);
            Environment.SetEnvironmentVariable("ProgramW6432", Stubs);
            var running = Process.Start(Path.Combine(Stubs, "AnyDesk", "AnyDesk.exe"));
            try
            {
                var payload = await Form.HandleAnyDeskSetParams();

                Assert.Equal("1", payload["result"]);
                Assert.True(running.HasExited);
                Assert.Contains(Process.GetProcessesByName("AnyDesk"), p => p.Id != running.Id);
                string backup = Directory.GetDirectories(BackupDay).Single();
                Assert.Equal("ad.anynet.id=123456789", File.ReadAllText(Path.Combine(backup, "system.conf")));
                Assert.True(File.Exists(Path.Combine(backup, "thumbnails", "t.png")));
                Assert.False(Directory.Exists(AppData));
                Assert.Equal(100, Bar.Value);
                Assert.Contains("AnyDesk restartovan.", File.ReadAllText(log));
            }
            finally
            {
                CleanUp();
            }
        }

        [Fact]
        public async Task Reset_fails_without_AppData_or_AnyDesk_exe()
        {
            CleanUp();
            try
            {
                var ex = await Assert.ThrowsAsync<Exception>(() => Form.HandleAnyDeskSetParams());
                Assert.Equal("AnyDesk AppData nije pronađen. Prekidam sa radom.", ex.Message);
                Assert.Equal(0, Bar.Value);

                MakeAppData();
                Environment.SetEnvironmentVariable("ProgramW6432", Temp);
                ex = await Assert.ThrowsAsync<Exception>(() => Form.HandleAnyDeskSetParams());
                Assert.Equal("Neuspelo pokretanje AnyDeska nakon reseta parametara", ex.Message);
                Assert.Contains(Directory.GetDirectories(BackupDay), d => File.Exists(Path.Combine(d, "system.conf")));
            }
            finally
            {
                CleanUp();
            }
        }

        [Fact]
        public void Load_deletes_txt_logs_older_than_a_month()
        {
            Directory.CreateDirectory(Logs);
            string old = Path.Combine(Logs, "2000-01-01-log.txt"), recent = Path.Combine(Logs, "test-recent-log.txt"), other = Path.Combine(Logs, "2000-01-01-log.zip");
            foreach (var f in new[] { old, recent, other })
                File.WriteAllText(f, "x");
            File.SetLastWriteTime(old, DateTime.Now.AddMonths(-2));
            File.SetLastWriteTime(other, DateTime.Now.AddMonths(-2));
            try
            {
                typeof(Form).GetMethod("OnLoad", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Form, new object[] { EventArgs.Empty });

                Assert.False(File.Exists(old));
                Assert.True(File.Exists(recent));
                Assert.True(File.Exists(other));
            }
            finally
            {
                File.Delete(recent);
                File.Delete(other);
            }
        }
    }
}
