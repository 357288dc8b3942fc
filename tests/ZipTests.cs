/*
 * Builds a zip with Create, AddStr and AddFile, reads names, lengths, text and bytes back, and
 * decompresses entries into a folder. It also checks that an entry climbing out with ../ is
 * refused, and that a missing entry or archive fails.
 */
using System.IO;
using Xunit;

namespace Real.Tests
{
    public class ZipTests
    {
        [Fact]
        public void CreateAddReadAndDecompress()
        {
            string dir = Helper.NewDir();
            string source = Path.Combine(dir, "source.bin");
            File.WriteAllBytes(source, new byte[] { 1, 2, 3 });
            var zip = new Zip(Path.Combine(dir, "a.zip"));
            Assert.True(zip.Create(out _));
            // A name ending in "/" with empty text adds a folder entry, which is listed with
            // length 0.
            Assert.True(zip.AddStr("top/", "", out _));
            Assert.True(zip.AddFile("top/bin.dat", source, out _));
            Assert.True(zip.AddStr("top/text.txt", "日本語", out _));

            Assert.Equal(new[] { "top/", "top/bin.dat", "top/text.txt" }, zip.GetFullNames(out _));
            Assert.Equal(new long[] { 0, 3, 6 }, zip.GetLengths(out _));
            Assert.True(zip.GetStr("top/text.txt", out string text, out _));
            Assert.Equal("日本語", text);
            Assert.True(zip.GetBytes("top/bin.dat", out byte[] bytes, out _));
            Assert.Equal(new byte[] { 1, 2, 3 }, bytes);

            string outDir = Path.Combine(dir, "out");
            Directory.CreateDirectory(outDir);
            int written = 0;
            // The callback receives counts that must sum to the file's 3 bytes; this form writes
            // the entry straight into outDir without its top folder.
            Assert.True(zip.Decompress("top/bin.dat", outDir, out string outFile, out _, n => { written += n; return true; }, 1));
            Assert.Equal(outDir + "\\bin.dat", outFile);
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(outDir, "bin.dat")));
            Assert.Equal(3, written);
            Assert.True(zip.Decompress("top/text.txt", outDir, out outFile, out _));
            // The other calls keep the entry's top folder, and the text is read back with
            // Helper.ReadSjis.
            Assert.Equal("日本語", Helper.ReadSjis(Path.Combine(outDir, "top", "text.txt")));
            Assert.True(zip.Decompress("top/", outDir, out outFile, out _));
            Assert.True(Directory.Exists(Path.Combine(outDir, "top")));
        }

        [Fact]
        public void EntriesLeadingOutsideTheFolderAndMissingOnesAreRefused()
        {
            string dir = Helper.NewDir();
            var zip = new Zip(Path.Combine(dir, "a.zip"));
            zip.Create(out _);
            zip.AddStr("../evil.txt", "x", out _);
            string outDir = Path.Combine(dir, "out");
            Directory.CreateDirectory(outDir);

            // The climbing entry fails with InvalidDataException, and no file appears in the
            // parent folder.
            Assert.False(zip.Decompress("../evil.txt", outDir, out _, out var ex));
            Assert.IsType<InvalidDataException>(ex);
            Assert.False(File.Exists(Path.Combine(dir, "evil.txt")));
            Assert.False(zip.Decompress("none.txt", outDir, out _, out ex));
            // A missing entry fails without an exception, whereas a missing archive sets one.
            Assert.Null(ex);
            Assert.Null(new Zip(Path.Combine(dir, "none.zip")).GetFullNames(out ex));
            Assert.NotNull(ex);
        }
    }
}
