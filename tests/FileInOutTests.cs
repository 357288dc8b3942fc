/*
 * Checks FileInOut's line reading and writing: a round trip in every CharCodeKind, with the bytes
 * compared against CharCode's own encoding, then quoted line breaks, a final line without a break,
 * a stream target and a missing file. Calls return 0 on success and a FileInOut.Result code
 * otherwise, with the exception passed out.
 */
using System.IO;
using Xunit;

namespace Real.Tests
{
    public class FileInOutTests
    {
        [Theory]
        [InlineData(CharCodeKind.ShiftJis_CrLf, "\r\n")]
        [InlineData(CharCodeKind.Utf8_CrLf, "\r\n")]
        [InlineData(CharCodeKind.Utf8_Lf, "\n")]
        [InlineData(CharCodeKind.EucJp_Lf, "\n")]
        [InlineData(CharCodeKind.UniCode_CrLf, "\r\n")]
        public void WritesAndReadsLinesInEachKind(CharCodeKind pKind, string pCrLf)
        {
            string path = Path.Combine(Helper.NewDir(), "a.txt");
            using (var file = new FileInOut(path, pKind))
            {
                // The first argument is false for the first line and true for the second; the byte
                // check below shows both lines end up followed by the kind's line break.
                Assert.Equal(0, file.WriteLine(false, "日本語", out _));
                Assert.Equal(0, file.WriteLine(true, "two", out _));
            }
            var code = CharCode.Get(pKind);
            Assert.Equal(pCrLf, code.CrLf);
            // Comparing raw bytes checks both the encoding and the line break of each kind, not
            // just the decoded text.
            Assert.Equal(code.StrToBytes("日本語" + pCrLf + "two" + pCrLf), File.ReadAllBytes(path));

            using (var file = new FileInOut(path, pKind))
            {
                Assert.Equal(0, file.ReadLine(out string line, out _));
                Assert.Equal("日本語", line);
                Assert.Equal(0, file.ReadLine(out line, out _));
                Assert.Equal("two", line);
                // A third read past the last line reports Eof instead of 0.
                Assert.Equal(FileInOut.Result.Eof, file.ReadLine(out line, out _));
            }
        }

        [Fact]
        public void QuotedLineBreaksStayInTheLineAndALastLineWithoutBreakIsReportedOrKept()
        {
            string path = Path.Combine(Helper.NewDir(), "a.txt");
            File.WriteAllText(path, "a,\"b\r\nc\"\r\nlast");
            using (var file = new FileInOut(path))
            {
                // With the third argument true, a CRLF inside double quotes stays in the line, so
                // the first line runs on to the closing quote.
                Assert.Equal(0, file.ReadLine(out string line, out _, true));
                Assert.Equal("a,\"b\r\nc\"", line);
                // The remaining "last" has no line break, so by default it is refused with
                // NoneCrLf and a Japanese message.
                Assert.Equal(FileInOut.Result.NoneCrLf, file.ReadLine(out line, out var ex));
                Assert.Equal("ファイル末尾に改行コードがありません。", ex.Message);
            }
            using (var file = new FileInOut(path))
            {
                Assert.Equal(0, file.ReadLine(out string line, out _));
                Assert.Equal("a,\"b", line);
                file.ReadLine(out line, out _);
                // Without quote handling the first read stops inside the quotes. After c" is
                // skipped, a fourth argument of true accepts the unterminated last line. The size
                // is 4 + 2 + 2 + 2 + 4 = 14 bytes.
                Assert.Equal(0, file.ReadLine(out line, out _, false, true));
                Assert.Equal("last", line);
                Assert.Equal(14, file.GetFileSize(out _));
            }
            using (var stream = new MemoryStream())
            using (var file = new FileInOut(stream))
            {
                Assert.Equal(0, file.WriteLine(false, "a", out _));
                // A FileInOut over a stream, given no kind, writes "a" as the three bytes a, CR,
                // LF.
                Assert.Equal(new byte[] { (byte)'a', 13, 10 }, stream.ToArray());
            }
            // Constructing over a missing file does not fail; the failure surfaces on ReadByte as
            // Exception, carrying a FileNotFoundException.
            Assert.Equal(FileInOut.Result.Exception, new FileInOut(path + ".none").ReadByte(out _, out var missing));
            Assert.IsType<FileNotFoundException>(missing);
        }
    }
}
