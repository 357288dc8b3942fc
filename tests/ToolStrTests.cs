/*
 * Checks ToolStr.Compare's natural ordering, in which digit runs compare by value, the bounds
 * check in ToolStr.SubString, and ToolMath's gcd and lcm.
 */
using Xunit;

namespace Real.Tests
{
    public class ToolStrTests
    {
        [Fact]
        public void CompareTakesNumbersAsNumbersAndSubStringChecksTheLength()
        {
            Assert.Equal(-1, ToolStr.Compare("file2", "file10"));
            Assert.Equal(1, ToolStr.Compare("file10", "file2"));
            // Leading zeros are ignored, so 01 and 1 compare equal.
            Assert.Equal(0, ToolStr.Compare("a01b", "a1b"));
            Assert.True(ToolStr.Compare("abc", "abd") < 0);
            Assert.Equal(-1, ToolStr.Compare("a", "a1"));

            Assert.True(ToolStr.SubString("abcdef", 1, 3, out string result));
            Assert.Equal("bcd", result);
            // Start 4 plus length 3 runs past the six characters, so this fails; a zero length
            // succeeds with an empty result, even past the end.
            Assert.False(ToolStr.SubString("abcdef", 4, 3, out result));
            Assert.True(ToolStr.SubString("abc", 9, 0, out result));
            Assert.Equal("", result);
        }

        [Fact]
        public void GcdAndLcm()
        {
            Assert.Equal(6, ToolMath.GetGcd(12, 18));
            Assert.Equal(6, ToolMath.GetGcd(18, 12));
            Assert.Equal(5, ToolMath.GetGcd(0, 5));
            Assert.Equal(12, ToolMath.GetLcm(4, 6));
        }
    }
}
