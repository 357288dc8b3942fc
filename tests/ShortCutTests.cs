/*
 * Checks that ShortCut.Make creates a link that ShortCut.GetLink resolves back to its target, and
 * that both calls report failure for a deleted target or a file name that is not a shortcut.
 */
using System.IO;
using Xunit;

namespace Real.Tests
{
    public class ShortCutTests
    {
        [Fact]
        public void MakeThenGetLinkAndRefuseMissingTargetsAndOtherFiles()
        {
            string dir = Helper.NewDir();
            string target = Path.Combine(dir, "App.exe");
            File.WriteAllText(target, "");
            string link = dir + "\\App.exe.lnk";

            Assert.True(ShortCut.Make(link, target, out var ex), ex?.Message);
            Assert.True(ShortCut.GetLink(link, out string got, out _));
            Assert.Equal(target, got);

            File.Delete(target);
            // Once the target is deleted, GetLink reports failure but still hands back the stored
            // target path.
            Assert.False(ShortCut.GetLink(link, out got, out _));
            Assert.Equal(target, got);

            // A name without the shortcut extension is refused with the fixed message, and no file
            // is created.
            Assert.False(ShortCut.Make(dir + "\\App.txt", target, out ex));
            Assert.Equal("ショートカットファイルではありません。", ex.Message);
            Assert.False(File.Exists(Path.Combine(dir, "App.txt")));
        }
    }
}
