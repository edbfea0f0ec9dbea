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
        static readonly frmMain Form;

        static ADResetterTests()
        {
            // Mono čita ApplicationData iz XDG_CONFIG_HOME
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Temp, "config"));
            WindowsFormsSynchronizationContext.AutoInstall = false;
            Form = new frmMain();
        }

        [Fact]
        public void Helpers_read_id_and_extension()
        {
            string conf = Path.Combine(Temp, "system.conf");
            Directory.CreateDirectory(Temp);
            File.WriteAllText(conf, "ad.anynet.alias=x\nad.anynet.id=987654321\n");
            Assert.Equal("987654321", AnyDeskHelper.GetAnyDeskIdFromConf(conf));
            File.WriteAllText(conf, "ad.anynet.alias=x\n");
            Assert.Null(AnyDeskHelper.GetAnyDeskIdFromConf(conf));
            Assert.Null(AnyDeskHelper.GetAnyDeskIdFromConf(Path.Combine(Temp, "nema.conf")));

            Assert.Equal("gz", Form.vratiEkstenziju("arhiva.backup.tar.gz"));
        }
    }
}
