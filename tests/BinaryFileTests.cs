/*
 * Checks that BinaryFile reads values back in the order they were added, including an int through
 * GetNext<int> and an empty string. Also checks that Load returns false, with an exception, for a
 * two-byte file it cannot read and for a missing path.
 */
using System.IO;
using Xunit;

namespace Real.Tests
{
    public class BinaryFileTests
    {
        [Fact]
        public void AddSaveLoadAndReadBackInOrder()
        {
            string path = Path.Combine(Helper.NewDir(), "a.dat");
            var file = new BinaryFile();
            file.Add("日本語");
            file.Add(42);
            file.Add("");
            Assert.True(file.Save(path, out _));

            var loaded = new BinaryFile();
            Assert.True(loaded.Load(path, out _));
            Assert.Equal("日本語", loaded.GetNext());
            Assert.Equal(42, loaded.GetNext<int>());
            Assert.Equal("", loaded.GetNext());

            File.WriteAllBytes(path, new byte[] { 1, 0 });
            Assert.False(loaded.Load(path, out var ex));
            Assert.NotNull(ex);
            Assert.False(loaded.Load(path + ".none", out _));
        }
    }
}
