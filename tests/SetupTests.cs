/*
 * Runs the installer form against a generated package. Source writes a Setup.ini and a zip into a
 * scratch folder and makes it the working folder, and Install calls the form's private Install
 * with a stop guard, as the install button does. The tests then check the extracted files, the
 * Updater.ini path, registry entries, shortcuts and the InstallData record. They also cover the
 * refusals for an empty folder or a missing main exe, dropping the target folder, and cancelling
 * during an install. Per-run names keep registry keys and shortcuts from colliding.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Share;
using Xunit;

namespace Real.Tests
{
    public class SetupTests
    {
        /// <summary>A folder with Setup.ini and Sample.zip (top folder, a subfolder, Updater.ini), set as the working folder.</summary>
        internal class Source
        {
            /// <summary>
            /// Each Source gets its own scratch folder and a random top folder name, so the system
            /// name, registry keys and file extension differ on every run.
            /// </summary>
            public readonly string Dir = Helper.NewDir();
            public readonly string Top = "App" + Guid.NewGuid().ToString("N").Substring(0, 6);
            public readonly string SysName;

            public Source(string pMainExe = "Sample.exe")
            {
                SysName = "Sys" + Top;
                // Setup.ini names the zip, the main and uninstall exes, the Updater.ini to update,
                // the desktop and start menu shortcut targets, and a file extension taken from the
                // top folder name.
                Helper.WriteSjis(Path.Combine(Dir, "Setup.ini"), "[Setup]", "SysName=" + SysName, "ZipFile=Sample.zip",
                    "MainExe=" + pMainExe, "UninstallExe=Uninstall.exe", "UpdaterIni=Updater.ini",
                    "ShortCutDesk00=Sample.exe", "ShortCutStart00=Sample.exe", "RelationExe=Sample.exe", "RelationExt00=" + Top.ToLower());
                var zip = new Zip(Path.Combine(Dir, "Sample.zip"));
                zip.Create(out _);
                // Entries ending in / are folders, and everything sits under one top folder;
                // Updater.ini starts with an empty NowExePath.
                foreach (var entry in new[] { new[] { Top + "/", "" }, new[] { Top + "/Sample.exe", "exe" }, new[] { Top + "/Uninstall.exe", "uninstall" },
                    new[] { Top + "/Updater.ini", "[Updater]\r\nNowExePath=\r\nUpdateExe=1\r\n" }, new[] { Top + "/sub/", "" }, new[] { Top + "/sub/Data.txt", "data" } })
                {
                    zip.AddStr(entry[0], entry[1], out _);
                }
                // The form runs with this folder as the working folder, and the desktop folder is
                // created in case the account has none.
                Environment.CurrentDirectory = Dir;
                Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory));
            }

            /// <summary>The install folder as the path box holds it.</summary>
            public string Target => Dir + "\\" + Top;
        }

        /// <summary>Runs FrmMain's Install into pTarget the way the install button does.</summary>
        internal static bool Install(Setup.FrmMain pForm, string pTarget, out List<string> pFiles, out Exception pEx)
        {
            // The path is entered the way a user types it, and the cancel button serves as the
            // guard's stop button, as during a real install.
            Helper.Field<TextBox>(pForm, "TxtDirectory").Text = pTarget;
            using (var enable = new ToolForm.Enable(pForm, Helper.Field<Button>(pForm, "BtnCancel"), ""))
            {
                // The two nulls are the out slots that reflection fills in: the list of written
                // files and the exception.
                var args = new object[] { enable, null, null };
                bool result = (bool)Helper.Call(pForm, "Install", args);
                pFiles = (List<string>)args[1];
                pEx = (Exception)args[2];
                return result;
            }
        }

        [Fact]
        public void InstallExtractsWritesRegistryShortcutsAndInstallData()
        {
            var src = new Source();
            using (var form = new Setup.FrmMain())
            {
                // If Install fails, ex?.Message becomes the assertion message.
                Assert.True(Install(form, src.Target, out var files, out var ex), ex?.Message);
            }
            string dir = Path.Combine(src.Dir, src.Top);
            string exe = src.Target + "\\Sample.exe";
            Assert.Equal("exe", File.ReadAllText(Path.Combine(dir, "Sample.exe")));
            Assert.Equal("data", File.ReadAllText(Path.Combine(dir, "sub", "Data.txt")));
            // The zip's top folder is not nested again inside a target that already ends with it.
            Assert.False(Directory.Exists(Path.Combine(dir, src.Top)));
            // Installing fills NowExePath in the extracted Updater.ini with the main exe's full
            // path.
            Assert.Equal(exe, new IniFile(Path.Combine(dir, "Updater.ini")).Get("Updater", "NowExePath"));

            var data = new InstallData(src.Target);
            Assert.True(data.Load());
            Assert.Equal(src.SysName, data.SysName);
            Assert.Equal(exe, data.MainExe);
            Assert.Contains(src.Target + "\\sub\\Data.txt", data.Installs);
            Assert.Contains(src.Target, data.Installs);
            string uninstallKey = @"Software\Microsoft\Windows\CurrentVersion\Uninstall\" + src.SysName;
            // The uninstall key is recorded among the per-user keys, and no machine-wide keys are
            // recorded.
            Assert.Contains(uninstallKey, data.RegKeysUsr);
            Assert.Empty(data.RegKeysPC);

            Assert.Equal(src.SysName, RegistryIO.ReadValue(uninstallKey, "DisplayName", ""));
            Assert.Equal(exe, RegistryIO.ReadValue(uninstallKey, "DisplayIcon", ""));
            Assert.Equal("サンプル工房", RegistryIO.ReadValue(uninstallKey, "Publisher", ""));
            Assert.Equal(src.Target + "\\Uninstall.exe", RegistryIO.ReadValue(uninstallKey, "UninstallString", ""));
            // The extension from RelationExt00 maps to a type named after the top folder, whose
            // open command passes the file to the main exe as a quoted %1.
            Assert.Equal(src.Top, RegistryIO.ReadValue(@"Software\Classes\." + src.Top.ToLower(), "", ""));
            Assert.Equal("\"" + exe + "\" \"%1\"", RegistryIO.ReadValue(@"Software\Classes\" + src.Top + @"\shell\open\command", "", ""));

            string desk = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory) + "\\Sample.exe.lnk";
            string start = Environment.GetFolderPath(Environment.SpecialFolder.Programs) + "\\" + src.Top + "\\Sample.exe.lnk";
            Assert.True(ShortCut.GetLink(desk, out string link, out _));
            Assert.Equal(exe, link);
            Assert.True(ShortCut.GetLink(start, out link, out _));
            Assert.Equal(exe, link);
            Assert.Contains(desk, data.Installs);
            // DelFile is given a progress bar and removes what the install recorded.
            data.DelFile(new Bar { Color = System.Drawing.Color.Lime });
        }

        [Fact]
        public void InstallRefusesAnEmptyFolderAndAMainExeMissingFromTheZip()
        {
            var src = new Source("Missing.exe");
            using (var form = new Setup.FrmMain())
            {
                // An empty target is refused with a Japanese message.
                Assert.False(Install(form, "", out _, out var ex));
                Assert.Equal("インストール先フォルダが入力されていません。", ex.Message);

                // A MainExe missing from the zip fails after writing has begun, so the written
                // files come back and DelFiles removes them, leaving no top folder.
                Assert.False(Install(form, src.Target, out var files, out ex));
                Assert.Equal("Missing.exe がZipファイルにありません。", ex.Message);
                Helper.Call(form, "DelFiles", new object[] { files });
            }
            Assert.False(Directory.Exists(Path.Combine(src.Dir, src.Top)));
        }

        [Fact]
        public void DroppingAFolderSetsItWithTheZipsTopFolderAndAFileIsRefused()
        {
            var src = new Source();
            string file = Path.Combine(src.Dir, "Setup.ini");
            using (var form = new Setup.FrmMain())
            {
                // Dropping the source folder sets the target to that folder plus the zip's top
                // folder name; dropping a file is refused.
                Assert.Equal(DragDropEffects.Copy, Drag(form, "TxtDirectory_DragEnter", src.Dir));
                Drag(form, "TxtDirectory_DragDrop", src.Dir);
                Assert.Equal(src.Dir + "\\" + src.Top, Helper.Field<TextBox>(form, "TxtDirectory").Text);
                Assert.Equal(DragDropEffects.None, Drag(form, "TxtDirectory_DragEnter", file));
            }
        }

        [Fact]
        public void CancelAsksDuringAnInstallAStopRemovesWhatWasWrittenAndOtherwiseCloses()
        {
            var src = new Source();
            // The form is shown without a using block, because closing it is part of what is
            // tested.
            var form = new Setup.FrmMain();
            form.Show();
            Helper.Field<TextBox>(form, "TxtDirectory").Text = src.Target;
            var cancel = Helper.Field<Button>(form, "BtnCancel");
            int questions = 0;
            // Answers OK to every message box, so none can block the test.
            var answer = new Timer { Interval = 10 };
            answer.Tick += (s, e) =>
            {
                // Any open form other than the installer is taken to be a message box and answered
                // OK.
                var box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != form);
                if (box == null) { return; }
                questions++;
                box.DialogResult = DialogResult.OK;
            };
            answer.Start();
            // Cancel is clicked once the first file is being written (the percent label moves).
            bool clicked = false;
            // Every control added to the form is watched; the first text other than 0% on one of
            // them, the moving percent label, triggers a single cancel click.
            form.ControlAdded += (s, e) => e.Control.TextChanged += (s2, e2) =>
            {
                if (e.Control.Text == "0%" || clicked) { return; }
                clicked = true;
                cancel.PerformClick();
            };
            // The handler runs the whole install; the cancel click and the answer both arrive from
            // the message loop while it runs.
            Helper.Call(form, "BtnInstall_Click", new object[] { null, EventArgs.Empty });
            answer.Stop();

            // Exactly one confirmation was asked, the stop emptied the top folder, and the form is
            // still open.
            Assert.Equal(1, questions);
            Assert.False(form.IsDisposed);
            Assert.Empty(Directory.GetFileSystemEntries(Path.Combine(src.Dir, src.Top)));
            // With no install running, cancel closes and disposes the form.
            cancel.PerformClick();
            Assert.True(form.IsDisposed);
        }

        /// <summary>
        /// Calls a private handler of the form with a one-path file drop and returns the Effect it
        /// chose.
        /// </summary>
        static DragDropEffects Drag(Form pForm, string pHandler, string pPath)
        {
            var e = new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { pPath }), 0, 0, 0, DragDropEffects.All, DragDropEffects.None);
            Helper.Call(pForm, pHandler, new object[] { null, e });
            return e.Effect;
        }
    }
}
