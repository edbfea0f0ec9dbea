using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace ADResetter
{
    public partial class frmMain : Form
    {
        private Mutex singleInstance;

        public frmMain()
        {
            if (AmIAlreadyRunning())
                Environment.Exit(0);

            InitializeComponent();
        }

        // Klik na dugme za RESET
        private async void btnReset_Click(object sender, EventArgs e)
        {
            btnReset.Enabled = false;
            prgReset.Value = 0;
            
            // Potvrda akcije
            var r = MessageBox.Show("Da li ste sigurni da želite da resetujete parametre?", "Potvrda reseta", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (r == DialogResult.Yes)
            {
                this.loguj("Pokrenut reset parametara");
                
                try
                {
                    await this.HandleAnyDeskSetParams();
             
                    MessageBox.Show("Reset parametara je uspešno završen.", "Uspeh", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    Application.Exit();
                }
                catch (Exception exception)
                {
                    loguj($"Greška: {exception.Message}");
                    MessageBox.Show("Došlo je do greške tokom reseta. Pogledajte log za detalje.", "Greška", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    btnReset.Enabled = true;
                    prgReset.Value = 0;
                }
            }
            else
            {
                btnReset.Enabled = true;
                prgReset.Value = 0;
            }
        }

        // Pomoćne metode za servis upravljanje
        private bool ServiceExists(string serviceName)
        {
            try { return ServiceController.GetServices().Any(s => s.ServiceName.Equals(serviceName, StringComparison.OrdinalIgnoreCase)); }
            catch { return false; }
        }
        private bool IsServiceRunning(string serviceName)
        {
            try
            {
                var s = new ServiceController(serviceName);
                return s.Status == ServiceControllerStatus.Running;
            }
            catch
            {
                return false;

            }
        }



        private void frmMain_Load(object sender, EventArgs e)
        {

            string path = AppDomain.CurrentDomain.BaseDirectory + "logs";
            if (Directory.Exists(path))
            {
                foreach (var file in Directory.GetFiles(path))
                {
                    FileInfo fi = new FileInfo(file);
                    if (fi.LastWriteTime < DateTime.Now.AddMonths(-1) && Path.GetExtension(file).ToLower() == ".txt")
                    {
                        fi.Delete();
                    }
                }
            }
        }


        private async Task SendCallback(Dictionary<string, string> customParams)
        {
        }



        private bool IsProcessRunningByExeName(string exeName)
        {
            if (string.IsNullOrWhiteSpace(exeName))
                return false;
            var procs = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(exeName));
            return procs != null && procs.Length > 0;
        }

        private bool StartService(string serviceName, int timeoutSeconds = 10)
        {
            try
            {
                var sc = new ServiceController(serviceName);
                if (sc.Status == ServiceControllerStatus.Stopped)
                {
                    loguj($"Startujem servis '{serviceName}'...");
                    sc.Start();
                    sc.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(timeoutSeconds));
                }
                sc.Refresh();

                if (sc.Status == ServiceControllerStatus.Running)
                {
                    loguj($"Servis '{serviceName}' startovan.");
                    return true;
                }
                else
                {
                    loguj($"Error: Servis '{serviceName}' nije pokrenut u zadatom roku. Trenutni status: {sc.Status}");
                    return false;
                }
            }
            catch (Exception ex)
            {
                loguj($"Critical Error starting service '{serviceName}': {ex.Message}. Type: {ex.GetType().FullName}");
                return false;
            }
        }

        private bool StopService(string serviceName, int timeoutSeconds = 10)
        {
            try
            {
                var sc = new ServiceController(serviceName);
                if (sc.Status == ServiceControllerStatus.Running)
                {
                    loguj($"Zaustavljam servis '{serviceName}'...");
                    sc.Stop();
                    sc.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(timeoutSeconds));
                }
                sc.Refresh();

                if (sc.Status == ServiceControllerStatus.Stopped)
                {
                    loguj($"Servis '{serviceName}' zaustavljen.");
                    return true;
                }
                else
                {
                    loguj($"Error: Servis '{serviceName}' nije zaustavljen u zadatom roku. Trenutni status: {sc.Status}");
                    return false;
                }
            }
            catch (Exception ex)
            {
                loguj($"Critical Error kod servisa '{serviceName}': {ex.Message}. Tip: {ex.GetType().FullName}");
                return false;
            }
        }

        private async Task<(bool success, string message)> HandleServiceControl(string type, string value)
        {
            string exeName = "AnyDesk.exe";
            if (string.IsNullOrWhiteSpace(value))
            {
                return (false, "missing value");
            }
            value = value.ToLower().Trim();

            try
            {
                if (value == "stop")
                {
                    // Prvo zaustavi "pravi" servis ako postoji (npr. AnyDesk)
                    bool stopped = false;
                    string procOrServiceName = Path.GetFileNameWithoutExtension(exeName);

                    if (ServiceExists(procOrServiceName))
                    {
                        stopped = StopService(procOrServiceName);
                    }
                    else
                    {
                        stopped = StopApp(exeName);
                    }

                    if (stopped) return (true, "stopped");
                    else return (false, "Failed to stop " + exeName);
                }

                //Ako je prosleđena druga komanda koja nije podržana
                return (false, "unknown value for service control");

            }
            catch (Exception ex)
            {
                return (false, ex.Message);
            }
        }

        // Metoda koja poziva AnyDeskHelper.HandleAnyDeskSetParams i vraća dict za response
        public async Task<Dictionary<string, string>> HandleAnyDeskSetParams()
        {
            var (success, message) = await AnyDeskHelper.HandleAnyDeskSetParams(this, "AnyDesk.exe", prgReset);
            var payload = new Dictionary<string, string>();

            payload["result"] = success ? "1" : "0";
            if (!success)
                throw new Exception(message);

            return payload;
        }

        public bool StopApp(string procOrService)
        {
            // Prvo zaustavi "pravi" servis ako postoji (npr. AnyDesk)
            if (ServiceExists(procOrService))
            {
                return StopService(procOrService);
            }

            string processName = Path.GetFileNameWithoutExtension(procOrService);
            loguj($"Stopiram proces {procOrService}");

            // Ubijam sve procese sa zadatim imenom
            try
            {
                loguj("Uoci stopiranja");
                foreach (var proc in Process.GetProcessesByName(processName))
                {
                    loguj($"Listam procese, sada sam na: {procOrService}");
                    try
                    {
                        proc.Kill();
                    }
                    catch { /* ignore exceptions */ }
                }

                loguj("Posle petlje");
                // Sačekaj da se svi procesi zaista ugase (max 10 sekundi)
                const int maxWaitMs = 10000;
                const int waitStepMs = 200;
                int waited = 0;

                while (waited < maxWaitMs)
                {
                    if (Process.GetProcessesByName(processName).Length == 0)
                    {
                        loguj($"Proces {procOrService} uspesno zaustavljen.");
                        return true;
                    }
                    System.Threading.Thread.Sleep(waitStepMs);
                    waited += waitStepMs;
                }

                if (Process.GetProcessesByName(processName).Length > 0)
                {
                    loguj($"Upozorenje: Proces {procOrService} nije zaustavljen nakon pokusaja zaustavljanja.");
                }
                return true;
            }
            catch (Exception ex)
            {
                loguj($"Greska pri pokusaju zaustavljanja procesa '{procOrService}': {ex.Message}");
                return false;
            }
        }

        public bool StartProcessIfNotRunning(string exeName)
        {
            loguj($"Pokrecem proces: {exeName}");
            if (IsProcessRunningByExeName(exeName))
            {
                loguj($"Proces {exeName} vec radi");
                return true;
            }

            // Ako je servis, probaj prvo da ga startuješ preko Service Control Managera
            string serviceName = Path.GetFileNameWithoutExtension(exeName);
            if (ServiceExists(serviceName))
            {
                if (IsServiceRunning(serviceName))
                {
                    return true;
                }
                else
                {
                    return StartService(serviceName);
                }
            }

            // Standardni fajl/proces
            string programFiles = Environment.GetEnvironmentVariable("ProgramW6432");
            if (string.IsNullOrEmpty(programFiles))
                programFiles = @"C:\Program Files";

            var possiblePaths = new List<string>
            {
                Path.Combine(programFiles, exeName),
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), exeName)
            };
            // Za anydesk:
            if (exeName.Equals("AnyDesk.exe", StringComparison.OrdinalIgnoreCase))
            {
                possiblePaths.Add(Path.Combine(programFiles, "AnyDesk", exeName));
                possiblePaths.Add(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), "AnyDesk", exeName));
            }
            possiblePaths.Add(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles), exeName));
            possiblePaths.Add(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), exeName));
            possiblePaths.Add(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, exeName));
            loguj("Nakupio sam putanje");
            foreach (var exePath in possiblePaths.Distinct())
            {
                loguj($"Ovo je putanja {exePath}");
                if (File.Exists(exePath))
                {
                    try
                    {
                        Process.Start(new ProcessStartInfo
                        {
                            FileName = exePath,
                            UseShellExecute = true
                        });
                        loguj($"Pokrećem proces {exePath}.");
                        return true;
                    }
                    catch (Exception ex)
                    {
                        loguj($"Neuspelo pokretanje procesa na putanji {exePath}: {ex.Message}");
                    }
                }
            }
            loguj($"Exe nije pronađen {exeName}");
            return false;
        }

        private bool StopProcessByExeName(string exeName)
        {
            if (string.IsNullOrWhiteSpace(exeName))
                return false;
            string baseName = Path.GetFileNameWithoutExtension(exeName);
            bool killed = false;
            foreach (var proc in Process.GetProcessesByName(baseName))
            {
                try
                {
                    proc.Kill();
                    killed = true;
                    loguj($"Stopiran proces {proc.ProcessName} (ID {proc.Id}).");
                }
                catch (Exception ex) { loguj("Neuspelo stopiranje procesa: " + ex.Message); }
            }
            return killed;
        }

        public static string Reverse(string s)
        {
            char[] charArray = s.ToCharArray();
            System.Array.Reverse(charArray);
            return new string(charArray);
        }

        public string vratiEkstenziju(string filename)
        {
            filename = Reverse(filename);
            return Reverse(filename.Substring(0, filename.IndexOf(".")));

        }

        private delegate void SetTextCallback(string text);

        private void SetText(string text)
        {
            if (txtInfo.InvokeRequired)
            {
                try
                {
                    SetTextCallback d = new SetTextCallback(SetText);
                    this.Invoke(d, new object[] { text });
                }
                catch
                {
                    // Ako je invoke odbačen, zanemari (možda je form u procesu zatvaranja)
                }
            }
            else
            {
                txtInfo.AppendText(text);
            }


        }

        public void loguj(string text)
        {
            string folderPath = AppDomain.CurrentDomain.BaseDirectory + "logs" + Path.DirectorySeparatorChar;
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }
            string filePath = folderPath + DateTime.Now.ToString("yyyy-MM-dd") + "-log.txt";
            text = DateTime.Now.ToString("yyyy-MM-dd HH':'mm':'ss") + "\r\n" + text + "\r\n-----------------------------";
            SetText(text + "\r\n");
            text = text.Replace("\\r\\n", "\r\n");
            text = text.Replace("\\\\\\", "\\");
            text = text.Replace("\\\\", "\\");
            text = text.Replace("\\\"", "\"");

            using (StreamWriter writer = File.AppendText(filePath))
            {
                writer.WriteLine(text);
            }
        }

        // Mutex za jednu instancu
        private bool AmIAlreadyRunning()
        {
            singleInstance = new Mutex(false, "ImRunning247");
            return !singleInstance.WaitOne(1, true);
        }
    } // class frmMain

    public static class ControlExtensions
    {
        public static void InvokeIfRequired(this Control c, Action action)
        {
            // Nema invokacije ako je kontrola disposed!
            if (c.IsDisposed) return;

            if (c.InvokeRequired)
            {
                try
                {
                    c.Invoke(action);
                }
                catch
                {
                    // Optional: ignorišite grešku - form može biti zatvoren
                }
            }
            else
            {
                action();
            }
        }
    }
} // namespace ADResetter
