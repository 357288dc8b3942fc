/*
 * Installs a sample system with the Setup form, then copies its InstallData.dat beside Real.dll,
 * where Uninstall reads it. It then runs the uninstall form's private ExecUninstall. Afterwards
 * every installed path, the top folder, the copied data file and each per-user registry key must
 * be gone.
 */
using System.IO;
using Microsoft.Win32;
using Share;
using Xunit;

namespace Real.Tests
{
    public class UninstallTests
    {
        [Fact]
        public void UninstallDeletesTheInstalledFilesAndRegistryKeys()
        {
            var src = new SetupTests.Source();
            using (var setup = new Setup.FrmMain())
            {
                Assert.True(SetupTests.Install(setup, src.Target, out _, out var ex), ex?.Message);
            }
            // The install record is loaded before uninstalling, because its lists of paths and
            // keys are needed afterwards to check that they were removed.
            var data = new InstallData(src.Target);
            data.Load();
            // Uninstall reads InstallData.dat beside Real.dll.
            string besideReal = Path.Combine(Path.GetDirectoryName(typeof(InstallData).Assembly.Location), "InstallData.dat");
            File.Copy(Path.Combine(src.Dir, src.Top, "InstallData.dat"), besideReal, true);

            using (var form = new Uninstall.FrmMain())
            {
                Assert.Equal(src.SysName + "のアンインストール", form.Text);
                Assert.Equal(0, (int)Helper.Call(form, "ExecUninstall", new object[0]));
            }
            foreach (string path in data.Installs)
            {
                Assert.False(File.Exists(path) || Directory.Exists(path), path);
            }
            Assert.False(Directory.Exists(Path.Combine(src.Dir, src.Top)));
            Assert.False(File.Exists(besideReal));
            Assert.NotEmpty(data.RegKeysUsr);
            foreach (string key in data.RegKeysUsr)
            {
                Assert.Null(Registry.CurrentUser.OpenSubKey(key));
            }
            // Software\Classes must survive, which shows that removal stops at the listed keys.
            Assert.NotNull(Registry.CurrentUser.OpenSubKey(@"Software\Classes"));
        }
    }
}
