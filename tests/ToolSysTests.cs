/*
 * Checks ToolSys's administrator test and GetFileVersion, which reads the four version numbers of
 * the running program by default, or of a given path, and fails with an exception when that file
 * is missing.
 */
using System.IO;
using Xunit;

namespace Real.Tests
{
    public class ToolSysTests
    {
        [Fact]
        public void AdministratorAndFileVersions()
        {
            // The tests run as root, which counts as an administrator.
            Assert.True(ToolSys.IsAdministrator());
            Assert.True(ToolSys.GetFileVersion(out int major, out int minor, out int build, out int priv, out _));
            Assert.Equal(new[] { 1, 0, 0, 0 }, new[] { major, minor, build, priv });
            Assert.False(ToolSys.GetFileVersion(out _, out _, out _, out _, out var ex, Path.Combine(Helper.NewDir(), "none.exe")));
            Assert.NotNull(ex);
        }
    }
}
