using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace ADResetter
{
    class AnyDeskHelper
    {
        // Helper za dohvatanje putanje do AnyDesk AppData konfiguracionog foldera
        private static readonly string AnyDeskAppDataPath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "AnyDesk");

        public static string GetAnyDeskIdFromConf(string confPath)
        {
            if (!File.Exists(confPath))
                return null;
            try
            {
                string txt = File.ReadAllText(confPath);
                Match m = Regex.Match(txt, @"ad\.anynet\.id=(\d+)");
                if (m.Success)
                    return m.Groups[1].Value;
            }
            catch (Exception) { }
            return null;
        }

        public static async Task<(bool success, string message)> HandleAnyDeskSetParams(frmMain form, string exeName, ProgressBar progressBar)
        {
            string errorMessage = "";
            form.loguj("Započinjem reset AD parametara.");

            // --- Progress: 0% kad kreće
            progressBar.InvokeIfRequired(() => { progressBar.Value = 0; });

            // Zaustavi AnyDesk ako radi (ne blokira backup ako nije uspelo - samo upozorenje)
            bool stopped = form.StopApp(exeName);
            progressBar.InvokeIfRequired(() => { progressBar.Value = 16; });

            if (!stopped)
            {
               form.loguj("Upozorenje: Neuspelo stopiranje AD. Nastavljam sa backupom.");
                // Ne exit-uj! Možda je zatvoren ali proces još visi.
                // Ostavi nastavak backup i reset!
            }

            // Backup AppData foldera
            string ts = DateTime.Now.ToString("yyyyMMdd_HHmmss");
            string backupRoot = Path.Combine(Application.StartupPath, "backups", "ad", DateTime.Now.ToString("yyyy-MM-dd"), ts);

            try
            {
                if (!Directory.Exists(AnyDeskAppDataPath))
                {
                    Directory.CreateDirectory(backupRoot);
                    if (!Directory.Exists(backupRoot))
                    {
                        errorMessage = $"Neuspelo kreiranje backup direktorijuma: {backupRoot}";
                        form.loguj(errorMessage);
                        progressBar.InvokeIfRequired(() => { progressBar.Value = 0; });
                        return (false, errorMessage);
                    }
                    
                    form.loguj($"Kreiran backup folder AD parametara: {backupRoot}");
                }
                progressBar.InvokeIfRequired(() => { progressBar.Value = 32; });
                
                if (Directory.Exists(AnyDeskAppDataPath))
                {
                    DirectoryCopy(AnyDeskAppDataPath, backupRoot, true);
                    form.loguj("AnyDesk parametri backupovani na putanji: " + backupRoot);
                    // --- Provera uspešnosti backup-a
                    if (Directory.GetFiles(backupRoot).Length == 0)
                    {
                        errorMessage = "Backup nije uspeo - direktorijum je prazan.";
                        form.loguj(errorMessage);
                        progressBar.InvokeIfRequired(() => { progressBar.Value = 0; });
                        return (false, errorMessage);
                    }
                    form.loguj($"Backup uspešno potvrđen.");
                    
                }
                else
                {
                    errorMessage = "AnyDesk AppData nije pronađen. Prekidam sa radom.";
                    form.loguj(errorMessage);
                    progressBar.InvokeIfRequired(() => { progressBar.Value = 0; });

                    return (false, errorMessage);
                }
            }
            catch (Exception ex)
            {
                errorMessage = "Neuspešan backup AD parametara: " + ex.Message;
                form.loguj(errorMessage);
                progressBar.InvokeIfRequired(() => { progressBar.Value = 0; });
                return (false, errorMessage);
            }

            progressBar.InvokeIfRequired(() => { progressBar.Value = 64; });

            // Brisanje AnyDesk AppData foldera (resetuje sve parametre)
            try
            {
                if (Directory.Exists(AnyDeskAppDataPath))
                {
                    Directory.Delete(AnyDeskAppDataPath, true);
                    
                    form.loguj("Obrisan AnyDesk AppData folder.");
                }

            }
            catch (Exception ex)
            {
                errorMessage = "Neuspešno brisanje AnyDesk AppData foldera: " + ex.Message;
                form.loguj(errorMessage);
                progressBar.InvokeIfRequired(() => { progressBar.Value = 0; });
                return (false, errorMessage);
            }

            // Restart AnyDesk-a (ili hard restart ako nije prirodno)
            if (!form.StartProcessIfNotRunning(exeName))
            {
                errorMessage = "Neuspelo pokretanje AnyDeska nakon reseta parametara";
                form.loguj(errorMessage);
                progressBar.InvokeIfRequired(() => { progressBar.Value = 0; });
                return (false, errorMessage);
            }
            progressBar.InvokeIfRequired(() => { progressBar.Value = 100; });
            form.loguj("AnyDesk restartovan.");
            // Sačekaj da se processd pokrene 
            await Task.Delay(500);


            return (true, "AnyDesk restartovan");
        }

        // Pomoćna metoda za rekurzivno kopiranje foldera
        private static void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs)
        {
            var dir = new DirectoryInfo(sourceDirName);
            var dirs = dir.GetDirectories();
            if (!dir.Exists)
                throw new DirectoryNotFoundException("Folder nije nađen: " + sourceDirName);
            if (!Directory.Exists(destDirName))
                Directory.CreateDirectory(destDirName);

            // File-ovi
            foreach (FileInfo file in dir.GetFiles())
            {
                string temppath = Path.Combine(destDirName, file.Name);
                file.CopyTo(temppath, false);
            }
            // Subfolderi
            if (copySubDirs)
            {
                foreach (DirectoryInfo subdir in dirs)
                {
                    string temppath = Path.Combine(destDirName, subdir.Name);
                    DirectoryCopy(subdir.FullName, temppath, copySubDirs);
                }
            }
        }
        

        public static string GetSystemConfPath() =>
    Path.Combine(AnyDeskAppDataPath, "system.conf");
    } // class AnyDeskHelper
} // namespace ADResetter
