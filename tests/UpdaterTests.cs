/*
 * Runs a scratch copy of Updater.exe under mono with an Updater.ini written by Helper.WriteSjis,
 * then checks the exit code, the ini and the app file. Without NowExePath nothing happens. A check
 * run exits 1 only for a newer exe, and runs with NewExePath or NewExeUrl replace the app. Other
 * tests cover a newer ini replacing the old one, the confirm form, HistoryData parsing, and a
 * small HTTP server that ToolWebTests also uses.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Updater;
using Xunit;

namespace Real.Tests
{
    public class UpdaterTests
    {
        /// <summary>A scratch copy of Updater.exe with Real.dll, and an app file to keep current.</summary>
        class Copy
        {
            public readonly string Dir = Helper.NewDir();
            public readonly string App;

            public Copy()
            {
                string from = Path.GetDirectoryName(typeof(HistoryData).Assembly.Location);
                foreach (string name in new[] { "Updater.exe", "Updater.exe.config", "Real.dll" })
                {
                    File.Copy(Path.Combine(from, name), Path.Combine(Dir, name));
                }
                App = Path.Combine(Dir, "App.exe");
                File.WriteAllText(App, "old");
                // The app is dated an hour back, so a new file dated ahead counts as newer.
                File.SetLastWriteTime(App, DateTime.Now.AddHours(-1));
            }

            public string Ini => Path.Combine(Dir, "Updater.ini");

            public void WriteIni(params string[] pLines) => Helper.WriteSjis(Ini, new[] { "[Updater]" }.Concat(pLines).ToArray());

            /// <summary>A file beside the app, written pHours from now.</summary>
            public string NewFile(string pName, string pText, int pHours)
            {
                string path = Path.Combine(Dir, pName);
                File.WriteAllText(path, pText);
                File.SetLastWriteTime(path, DateTime.Now.AddHours(pHours));
                return path;
            }

            public int Run(string pArg = "")
            {
                // The tests pass the ini key that names the source to update from; the exe path is
                // quoted in case it contains spaces.
                var info = new ProcessStartInfo("mono", "\"" + Path.Combine(Dir, "Updater.exe") + "\" " + pArg) { UseShellExecute = false };
                using (var process = Process.Start(info))
                {
                    Assert.True(process.WaitForExit(60000));
                    return process.ExitCode;
                }
            }
        }

        [Fact]
        public void WithoutNowExePathItExitsAtOnceAndChangesNothing()
        {
            var copy = new Copy();
            string newExe = copy.NewFile("New.exe", "new", 1);
            // An empty NowExePath makes the run return 0 and leaves the ini and the app as they
            // were, despite a newer New.exe.
            copy.WriteIni("NowExePath=", "UpdateExe=2", "NewExePath=" + newExe);
            string before = Helper.ReadSjis(copy.Ini);

            Assert.Equal(0, copy.Run());
            Assert.Equal(before, Helper.ReadSjis(copy.Ini));
            Assert.Equal("old", File.ReadAllText(copy.App));
        }

        [Fact]
        public void CheckExitsOneOnlyWhenTheNewExeIsNewerAndReplacesNothing()
        {
            var copy = new Copy();
            string newExe = copy.NewFile("New.exe", "new", 1);
            copy.WriteIni("NowExePath=" + copy.App, "UpdateExe=2", "NewExePath=" + newExe);
            // UpdateExe=2 only checks: it exits 1 while New.exe is newer than the app and 0 once
            // New.exe is dated two hours back, and the app keeps "old" either way.
            Assert.Equal(1, copy.Run());

            File.SetLastWriteTime(newExe, DateTime.Now.AddHours(-2));
            Assert.Equal(0, copy.Run());
            Assert.Equal("old", File.ReadAllText(copy.App));
        }

        [Fact]
        public void UpdateReplacesTheAppFromNewExePath()
        {
            var copy = new Copy();
            string newExe = copy.NewFile("New.exe", "new", 1);
            copy.WriteIni("NowExePath=" + copy.App, "UpdateExe=1", "NewExePath=" + newExe);

            Assert.Equal(0, copy.Run("NewExePath"));
            Assert.Equal("new", File.ReadAllText(copy.App));
        }

        [Fact]
        public void UpdateReplacesTheAppFromNewExeUrl()
        {
            var copy = new Copy();
            using (var server = new Server(Encoding.ASCII.GetBytes("downloaded")))
            {
                copy.WriteIni("NowExePath=" + copy.App, "UpdateExe=1", "NewExeUrl=" + server.Url + "App.exe");
                Assert.Equal(0, copy.Run("NewExeUrl"));
            }
            Assert.Equal("downloaded", File.ReadAllText(copy.App));
        }

        [Fact]
        public void ANewerIniFromNewIniPathReplacesUpdaterIniButKeepsNowExePath()
        {
            var copy = new Copy();
            string newIni = Path.Combine(copy.Dir, "New.ini");
            // New.ini is dated an hour ahead, so it counts as newer than Updater.ini and replaces
            // it.
            Helper.WriteSjis(newIni, "[Updater]", "NowExePath=", "UpdateExe=0", "NewHistoryPath=fromNewIni");
            File.SetLastWriteTime(newIni, DateTime.Now.AddHours(1));
            copy.WriteIni("NowExePath=" + copy.App, "UpdateExe=0", "NewIniPath=" + newIni);

            Assert.Equal(0, copy.Run());
            var ini = new IniFile(copy.Ini);
            Assert.Equal("fromNewIni", ini.Get("Updater", "NewHistoryPath"));
            // After the replacement NewIniPath is empty, because New.ini has none, while
            // NowExePath keeps the old value instead of New.ini's empty one.
            Assert.Equal("", ini.Get("Updater", "NewIniPath"));
            Assert.Equal(copy.App, ini.Get("Updater", "NowExePath"));
        }

        [Fact]
        public void ConfirmShowsTheVersionsAndTheNewerHistoryLines()
        {
            string dir = Helper.NewDir();
            string history = Path.Combine(dir, "History.txt");
            Helper.WriteSjis(history, "更新履歴", "Ver 1.0.0.0", "初版", "Ver 2.1.0.0", "新しい機能", "Ver 2.0.0.0", "修正");
            // Updater.exe's own file version is 1.0.0.0.
            using (var form = new FrmConfirm(new HistoryData(history), typeof(FrmConfirm).Assembly.Location))
            {
                Assert.Equal("バージョン ： 1.0.0.0 -> 2.1.0.0", Helper.Field<Label>(form, "LblVersion").Text);
                var lines = new System.Collections.Generic.List<string>();
                foreach (Control control in Helper.Field<GroupBox>(form, "GrpDetail").Controls)
                {
                    if (control.Name != "LblVersion") { lines.Add(control.Text); }
                }
                Assert.Equal(new[] { "新しい機能", "修正" }, lines);

                form.Show();
                // The form is shown first so the click is handled; clicking BtnUpdate must set
                // DialogResult.OK.
                Helper.Field<Button>(form, "BtnUpdate").PerformClick();
                Assert.Equal(DialogResult.OK, form.DialogResult);
            }
        }

        [Fact]
        public void HistoryDataSkipsLinesBeforeTheFirstVersionAndTakesVersionsInAnyOrder()
        {
            string path = Path.Combine(Helper.NewDir(), "History.txt");
            // A version needs four numbers after "Ver ". The line "before" comes ahead of the
            // first version and is dropped, and the blank line is not kept either.
            Helper.WriteSjis(path, "before", "Ver 1.2.0.0", "b", "", "Ver 1.10.0.0", "c", "Ver 1.2", "d", "Ver 0.9.9.9", "a");
            var data = new HistoryData(path);

            Assert.True(data.GetMaxVersion(out int major, out int minor, out int build, out int priv));
            Assert.Equal(new[] { 1, 10, 0, 0 }, new[] { major, minor, build, priv });
            // "Ver 1.2" has too few numbers to be a version, so it stays a line of 1.10.0.0.
            Assert.Equal(new[] { "b", "c", "Ver 1.2", "d" }, data.GetLines(1, 0, 0, 0));
            Assert.Equal(new[] { "c", "Ver 1.2", "d" }, data.GetLines(1, 2, 0, 0));
            Assert.Empty(data.GetLines(1, 10, 0, 0));
            Assert.False(new HistoryData(Path.Combine(Helper.NewDir(), "none.txt")).GetMaxVersion(out _, out _, out _, out _));
        }

        /// <summary>Serves pBody with a length and a Last-Modified header on 127.0.0.1.</summary>
        internal class Server : IDisposable
        {
            readonly HttpListener Listener = new HttpListener();
            public readonly string Url;

            public Server(byte[] pBody, DateTime? pModified = null)
            {
                // Binding to port 0 lets the system choose a free port, which is released again so
                // that HttpListener can claim it.
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
                probe.Stop();
                Listener.Prefixes.Add(Url);
                Listener.Start();
                // A background thread answers every request with the same body until
                // Listener.Close makes GetContext throw; the empty catch then ends the thread.
                new Thread(() =>
                {
                    try
                    {
                        while (true)
                        {
                            var context = Listener.GetContext();
                            context.Response.ContentLength64 = pBody.Length;
                            // Last-Modified is sent in RFC 1123 form in UTC, and is the current
                            // time when pModified is null.
                            context.Response.Headers[HttpResponseHeader.LastModified] = (pModified ?? DateTime.Now).ToUniversalTime().ToString("R");
                            context.Response.OutputStream.Write(pBody, 0, pBody.Length);
                            context.Response.Close();
                        }
                    }
                    catch { }
                }) { IsBackground = true }.Start();
            }

            public void Dispose() => Listener.Close();
        }
    }
}
