/*
 * Checks the two loggers. LoggerEx writes its queued lines to a daily log file when an error is
 * added, with level tags, the caller and a head prefix. Logger, when flushed, removes old log
 * files and writes only the newest queued lines. A flush into a folder that cannot be created
 * reports failure through its out exception.
 */
using System;
using System.IO;
using Xunit;

namespace Real.Tests
{
    public class LoggerTests
    {
        /// <summary>
        /// Builds the path of today's log, named from the current date as yyyyMMdd.log.
        /// </summary>
        static string Today(string pDir) => Path.Combine(pDir, DateTime.Now.ToString("yyyyMMdd") + ".log");

        [Fact]
        public void AddErrorFlushesTheQueuedLinesToTodaysFileWithTheHead()
        {
            string dir = Path.Combine(Helper.NewDir(), "log");
            var logger = new LoggerEx(dir, "[head]");
            // The info and debug lines are written together with the error line, so all three
            // appear in the file.
            logger.AddInfoFncStart();
            logger.AddDebug("trace");
            logger.AddError("boom");

            string[] lines = Helper.ReadSjis(Today(dir)).Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(3, lines.Length);
            Assert.Contains("\t[InfoFnc]\t", lines[0]);
            // The FncStart line names the calling method, here this test.
            Assert.EndsWith("\t[head]FncStart AddErrorFlushesTheQueuedLinesToTodaysFileWithTheHead", lines[0]);
            Assert.Contains("\t[Debug  ]\t", lines[1]);
            Assert.EndsWith("\t[head]trace", lines[1]);
            Assert.Contains("\t[Error  ]\t", lines[2]);
            // The error line carries the caller's source file and line.
            Assert.Contains("LoggerTests.cs(", lines[2]);
            Assert.EndsWith("\t[head]boom", lines[2]);
        }

        [Fact]
        public void FlushRemovesLogsOlderThanDelDayAndTheQueueKeepsTheNewestLines()
        {
            string dir = Helper.NewDir();
            string old = Path.Combine(dir, DateTime.Now.AddDays(-10).ToString("yyyyMMdd") + ".log");
            string recent = Path.Combine(dir, DateTime.Now.AddDays(-9).ToString("yyyyMMdd") + ".log");
            string other = Path.Combine(dir, "notes.txt");
            foreach (string path in new[] { old, recent, other }) { File.WriteAllText(path, ""); }

            // From the results, 2 bounds the queue and 10 is the age in days. The file from 10
            // days ago is deleted, the one from 9 days ago and the non-log file are kept, and of
            // three queued lines only the newest two are written.
            var logger = new Logger(dir, 2, CharCodeKind.Utf8_Lf, 10);
            logger.Add(LoggerLv.Warn, "f", 1, "one");
            logger.Add(LoggerLv.Debug, "f", 2, "two");
            logger.Add(LoggerLv.InfoEve, "f", 3, "three");
            Assert.True(logger.Flush(out _));

            Assert.False(File.Exists(old));
            Assert.True(File.Exists(recent));
            Assert.True(File.Exists(other));
            string text = File.ReadAllText(Today(dir));
            Assert.DoesNotContain("one", text);
            // Line numbers are padded to four places in parentheses, and lines end with LF for
            // Utf8_Lf.
            Assert.Contains("[Debug  ]\tf(   2)\ttwo\n", text);
            Assert.Contains("[InfoEve]\tf(   3)\tthree\n", text);

            // The folder path runs through an existing file, so the folder cannot be created and
            // Flush returns false.
            var broken = new Logger(Path.Combine(other, "log"));
            broken.Add(LoggerLv.Error, "f", 4, "lost");
            Assert.False(broken.Flush(out Exception ex));
            Assert.NotNull(ex);
        }
    }
}
