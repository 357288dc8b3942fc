/*
 * Covers ToolFile's file and folder helpers with round trips of writing, reading, copying, moving
 * and deleting. It also checks the failure message, which is the not-found exception text followed
 * by the path in square brackets. CmpFile's ordering, the byte mismatch rate and SrhFile's
 * filtered, sorted tree of FInfo nodes are tested too. Each test works in its own folder from
 * Helper.NewDir.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Real.Tests
{
    public class ToolFileTests
    {
        [Fact]
        public void FileAndFolderOperations()
        {
            string dir = Helper.NewDir();
            string a = Path.Combine(dir, "a.txt"), b = Path.Combine(dir, "b.txt");
            Assert.True(ToolFile.WriteFileAll(a, "本文", out _));
            Assert.True(ToolFile.ReadFileAll(a, out string text, out _));
            Assert.Equal("本文", text);
            // The two-character text is expected to take 4 bytes, two per character.
            Assert.Equal(4, ToolFile.GetFileLen(a, out _));
            Assert.NotNull(ToolFile.GetWriteTime(a, out _));
            Assert.True(ToolFile.CopyFile(a, b, out _));
            Assert.Equal(0, ToolFile.CmpFile(a, b, out _));
            Assert.True(ToolFile.MoveFile(b, a, out _));
            Assert.False(File.Exists(b));
            // Moving or copying a file onto itself is called without checking the result; the read
            // below only requires the contents to survive.
            ToolFile.MoveFile(a, a, out _);
            ToolFile.CopyFile(a, a, out _);
            Assert.True(ToolFile.ReadFileAll(a, out text, out _));
            Assert.Equal("本文", text);
            Assert.True(ToolFile.MakeEmptyFile(b, out _));
            Assert.Equal(0, ToolFile.GetFileLen(b, out _));
            Assert.True(ToolFile.DeleteFile(b, out _));

            string sub = Path.Combine(dir, "sub", "deep");
            Assert.True(ToolFile.MakeDirectory(sub, out _));
            Assert.True(ToolFile.CopyDirectory(Path.Combine(dir, "sub"), Path.Combine(dir, "copy"), out _));
            Assert.True(Directory.Exists(Path.Combine(dir, "copy", "deep")));
            Assert.True(ToolFile.MoveDirectory(Path.Combine(dir, "copy"), Path.Combine(dir, "moved"), out _));
            Assert.True(ToolFile.DeleteDirectory(Path.Combine(dir, "moved"), out _));
            Assert.False(Directory.Exists(Path.Combine(dir, "moved")));

            // DivFullPath returns the folder, the base name and the extension without its dot; a
            // bare file name with no folder makes the two-output overload return false.
            Assert.True(ToolFile.DivFullPath(@"C:\a\b.txt", out string path, out string file, out string ext));
            Assert.Equal((@"C:\a", "b", "txt"), (path, file, ext));
            Assert.False(ToolFile.DivFullPath("b.txt", out path, out file));
            // CutExt removes only the last extension, and a name made of a leading dot plus text
            // is kept whole.
            Assert.Equal("archive.tar", ToolFile.CutExt("archive.tar.gz"));
            Assert.Equal(".gitignore", ToolFile.CutExt(".gitignore"));
            Assert.Equal("ab", ToolFile.CutNGFileName("a/b\0"));
        }

        [Fact]
        public void MissingFilesAndFoldersFailWithTheNotFoundMessage()
        {
            string missing = Path.Combine(Helper.NewDir(), "none.txt");
            string notFound = new FileNotFoundException().Message + "[" + missing + "]";
            Assert.False(ToolFile.CopyFile(missing, missing + "2", out var ex));
            Assert.Equal(notFound, ex.Message);
            Assert.False(ToolFile.MoveFile(missing, missing + "2", out ex));
            Assert.Equal(notFound, ex.Message);
            Assert.False(ToolFile.DeleteFile(missing, out ex));
            Assert.Equal(notFound, ex.Message);
            // CmpFile returns null instead of an ordering when a file cannot be read, and still
            // sets the exception.
            Assert.Null(ToolFile.CmpFile(missing, missing, out ex));
            Assert.Equal(notFound, ex.Message);
            Assert.False(ToolFile.DeleteDirectory(missing, out ex));
            Assert.Equal(new DirectoryNotFoundException().Message + "[" + missing + "]", ex.Message);
            Assert.Null(ToolFile.SrhFile(missing));
        }

        [Fact]
        public void CmpFileOrdersByLengthThenBytesAndTheNotMatchRateAveragesTheBytes()
        {
            string dir = Helper.NewDir();
            string Write(string pName, params byte[] pBytes) { string p = Path.Combine(dir, pName); File.WriteAllBytes(p, pBytes); return p; }
            string low = Write("low", 0, 255), high = Write("high", 255, 255), longer = Write("longer", 0, 0, 0);

            Assert.Equal(-1, ToolFile.CmpFile(low, high, out _));
            Assert.Equal(1, ToolFile.CmpFile(high, low, out _));
            // A shorter file orders first whatever its bytes, so the 2-byte high is below the
            // 3-byte longer.
            Assert.Equal(-1, ToolFile.CmpFile(high, longer, out _));
            // One of two byte positions differs, giving 1/2 = 0.5; files of different length count
            // as fully different, 1.0.
            Assert.Equal(0.5, ToolFile.GetNotMatchRateSameFile(low, high, out _));
            Assert.Equal(0.0, ToolFile.GetNotMatchRateSameFile(low, low, out _));
            Assert.Equal(1.0, ToolFile.GetNotMatchRateSameFile(low, longer, out _));
        }

        [Fact]
        public void SrhFileFiltersPrunesEmptyFoldersAndSortsFoldersFirstAndNumbersAsNumbers()
        {
            string dir = Helper.NewDir();
            foreach (string name in new[] { "file10.txt", "file2.txt", "b.csv", "sub/c.txt", "onlycsv/d.csv" })
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(dir, name)));
                File.WriteAllText(Path.Combine(dir, name), "");
            }
            Directory.CreateDirectory(Path.Combine(dir, "empty"));

            // The txt filter drops b.csv and, with pEmptyDir false, prunes empty and onlycsv
            // because no txt file remains in them. Folders come before files, and file2 sorts
            // before file10 by number.
            FInfo tree = ToolFile.SrhFile(dir, "txt", pDelimiter: '/', pEmptyDir: false);
            Assert.Equal(new[] { "sub", "file2.txt", "file10.txt" }, tree.LowInfos.Select(f => f.Name));
            Assert.True(tree.LowInfos[0].IsDirectory);
            Assert.Equal(("", "txt"), (tree.LowInfos[0].Ext, tree.LowInfos[1].Ext));
            // FullPathWithoutTop is relative to the searched folder and joined with pDelimiter,
            // here '/'.
            Assert.Equal("sub/c.txt", tree.LowInfos[0].LowInfos[0].FullPathWithoutTop);
            Assert.Equal(Path.Combine(dir, "file2.txt"), tree.LowInfos[1].FullPath);

            // With the third argument false, folders are listed, empty ones included, but their
            // contents are not, so onlycsv has no children even though it holds d.csv.
            FInfo all = ToolFile.SrhFile(dir, "", false, pDelimiter: '/');
            Assert.Equal(new[] { "empty", "onlycsv", "sub", "b.csv", "file2.txt", "file10.txt" }, all.LowInfos.Select(f => f.Name));
            Assert.Empty(all.LowInfos[1].LowInfos);
        }
    }
}
