/*
 * Checks IniFile reading and writing: typed Set and Get with defaults, and GetAll in file order.
 * It also checks editing an existing file in place, where comments, blank and stray lines, quoting
 * and a last line without a break must survive. Reads use a fresh IniFile on the same path, so the
 * values come from the file.
 */
using System.IO;
using Xunit;

namespace Real.Tests
{
    public class IniFileTests
    {
        [Fact]
        public void SetThenGetTypedValuesAndListThemAll()
        {
            string path = Path.Combine(Helper.NewDir(), "a.ini");
            var ini = new IniFile(path);
            // Set returns 0 on success, even though the file does not exist beforehand.
            Assert.Equal(0, ini.Set("Main", "Name", "値", out _));
            Assert.Equal(0, ini.Set<int>("Main", "Count", 3, out _));
            Assert.Equal(0, ini.Set("Sub", "Flag", "True", out _));

            var again = new IniFile(path);
            Assert.Equal("値", again.Get("Main", "Name"));
            Assert.Equal(3, again.Get<int>("Main", "Count"));
            Assert.True(again.Get<bool>("Sub", "Flag"));
            Assert.Equal("none", again.Get("Main", "Missing", "none"));
            // GetAll lists (section, key, value) in the order written, with values as text, so 3
            // comes back as "3".
            Assert.Equal(new[] { ("Main", "Name", "値"), ("Main", "Count", "3"), ("Sub", "Flag", "True") },
                again.GetAll().ConvertAll(t => (t.Item1, t.Item2, t.Item3)));
        }

        [Fact]
        public void SetKeepsCommentsAndLayoutQuotesSpacesAndBadValuesFallBack()
        {
            string path = Path.Combine(Helper.NewDir(), "a.ini");
            // The file mixes a header comment, a section with a trailing comment, an unparsable
            // number, a blank line, a line without an equals sign and a quoted value.
            Helper.WriteSjis(path, "; head", "[Main] ;section note", "Count=x ;bad", "", "other line", "Path=\"a b\" ;quoted");
            var ini = new IniFile(path);
            // Count=x does not parse as an int, so the default 7 is returned.
            Assert.Equal(7, ini.Get<int>("Main", "Count", 7));
            Assert.Equal("a b", ini.Get("Main", "Path"));

            // Each Set replaces only the value: Path keeps its quotes and comment, Count keeps
            // ;bad, and an unknown section is appended at the end with its key.
            ini.Set("Main", "Path", "c d", out _);
            ini.Set("Main", "Count", "5", out _);
            ini.Set("New", "Key", "v", out _);
            Assert.Equal("; head\r\n[Main] ;section note\r\nCount=5 ;bad\r\n\r\nother line\r\nPath=\"c d\" ;quoted\r\n[New]\r\nKey=v\r\n",
                Helper.ReadSjis(path));
            Assert.Equal("c d", new IniFile(path).Get("Main", "Path"));
        }

        [Fact]
        public void SetKeepsALastLineWithoutBreakAndCommentMarksInAValueAndRereadsAFileThatWasLocked()
        {
            string path = Path.Combine(Helper.NewDir(), "a.ini");
            File.WriteAllText(path, "[Main]\r\nLast=1");
            var ini = new IniFile(path);
            // While another handle holds the file with no sharing, Get returns an empty string
            // instead of throwing, and later calls work once that handle is closed.
            using (new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            {
                Assert.Equal("", ini.Get("Main", "Last"));
            }
            // A value containing ; or # is written in double quotes so it is not read as a
            // comment, and the unterminated Last=1 gains a CRLF before the new key.
            Assert.Equal(0, ini.Set("Main", "Note", "a;b#c", out _));
            Assert.Equal("[Main]\r\nLast=1\r\nNote=\"a;b#c\"\r\n", Helper.ReadSjis(path));
            Assert.Equal("a;b#c", new IniFile(path).Get("Main", "Note"));
        }
    }
}
