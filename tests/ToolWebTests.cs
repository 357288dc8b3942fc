/*
 * Uses UpdaterTests.Server to check that ToolWeb.GetWriteTime returns the Last-Modified time and
 * that ToolWeb.DownLoadFile saves the body and reports its total length. It also checks that
 * GetWriteTime returns null with an error for an address that fails.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Real.Tests
{
    public class ToolWebTests
    {
        [Fact]
        public void GetWriteTimeAndDownLoadFileFromALocalServer()
        {
            var modified = new DateTime(2024, 5, 6, 7, 8, 9, DateTimeKind.Local);
            byte[] body = Encoding.ASCII.GetBytes("0123456789");
            using (var server = new UpdaterTests.Server(body, modified))
            {
                Assert.Equal(modified, ToolWeb.GetWriteTime(server.Url + "file", out _));

                string path = Path.Combine(Helper.NewDir(), "file");
                bool? result = null;
                long total = 0;
                // Started on a form's thread, as FrmDownLoadFile does, so progress comes before completion.
                var previous = SynchronizationContext.Current;
                // Callbacks are expected on this thread, so FormsTests.Pump runs the message loop
                // until the completion callback sets result. The previous context is restored in
                // finally so later tests are not affected.
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                try
                {
                    new ToolWeb.DownLoadFile(server.Url + "file", path, (ok, ex) => { result = ok; return 0; }, (received, all) => { total = all; return 0; });
                    FormsTests.Pump(() => result != null);
                }
                finally { SynchronizationContext.SetSynchronizationContext(previous); }
                Assert.True(result);
                Assert.Equal(body, File.ReadAllBytes(path));
                Assert.Equal(body.Length, total);
            }
            Assert.Null(ToolWeb.GetWriteTime("http://127.0.0.1:1/none", out var error));
            Assert.NotNull(error);
        }
    }
}
