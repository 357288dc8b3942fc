/*
 * Checks writing, reading and deleting values and keys under a registry key path with RegistryIO.
 */
using Xunit;

namespace Real.Tests
{
    public class RegistryIOTests
    {
        [Fact]
        public void WriteReadAndDeleteKeys()
        {
            const string key = @"Software\RealTests\Sub";
            Assert.True(RegistryIO.WriteValue(key, "Count", 5, out _));
            Assert.True(RegistryIO.WriteValue(key, "Name", "名前", out _));
            Assert.Equal(5, RegistryIO.ReadValue(key, "Count", 0));
            Assert.Equal("名前", RegistryIO.ReadValue(key, "Name", ""));
            Assert.Equal("none", RegistryIO.ReadValue(key, "Missing", "none"));
            // Reading a stored int with a string default gives back the default, so the default's
            // type must match the stored value's type.
            Assert.Equal("none", RegistryIO.ReadValue(key, "Count", "none"));

            // Deleting RealTests fails while it still has the Sub subkey. An empty name means the
            // given key itself, which fails once that key is already gone.
            Assert.False(RegistryIO.DelKey(@"Software", "RealTests"));
            Assert.True(RegistryIO.DelKey(@"Software\RealTests", "Sub"));
            Assert.Equal(0, RegistryIO.ReadValue(key, "Count", 0));
            Assert.False(RegistryIO.DelKey(key, ""));
            Assert.True(RegistryIO.DelKey(@"Software\RealTests", ""));
        }
    }
}
