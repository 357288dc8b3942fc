/*
 * Exercises CsvFile both in memory and through files: cell access beyond the filled range, row
 * search by column and value pairs, sorting, padding and trimming of columns, and a save and load
 * under each CsvFileFormat. Also covers the error results for forbidden cell content, wrong column
 * counts and broken quotes.
 */
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace Real.Tests
{
    public class CsvFileTests
    {
        [Fact]
        public void CellsRowsSearchSortFillCutSaveAndLoad()
        {
            var csv = new CsvFile();
            Assert.True(csv.AddRow(new List<string> { "b", "2" }));
            Assert.True(csv.AddRow(new List<string> { "a", "10" }));
            // Setting a cell in row 2 with true added that row, so the count becomes 3 and the
            // unset column 0 reads as an empty string. Reading 9,9 also gives an empty string
            // instead of throwing.
            Assert.True(csv.SetCell(2, 1, "x", true));
            Assert.Equal(3, csv.RowCnt);
            Assert.Equal("", csv[2, 0]);
            Assert.Equal("", csv[9, 9]);
            // Every pair must match. Row 1 holds a and 10, so a with 2 finds nothing and returns
            // -1.
            Assert.Equal(1, csv.SrhRow((0, "a"), (1, "10")));
            Assert.Equal(-1, csv.SrhRow((0, "a"), (1, "2")));
            Assert.True(csv.GetCell<int>(1, 1, out int ten, out _));
            Assert.Equal(10, ten);

            // After Sort the row that starts with an empty string comes first, then a, then b.
            csv.Sort();
            Assert.Equal(new[] { "", "x" }, csv[0]);
            Assert.Equal(new[] { "a", "10" }, csv[1]);
            // FillColAll(4) pads the rows to four cells, and CutCol brings row 2 back to its two
            // cells.
            csv.FillColAll(4);
            Assert.Equal(4, csv.GetColCnt(2));
            csv.CutCol();
            Assert.Equal(2, csv.GetColCnt(2));

            string path = Path.Combine(Helper.NewDir(), "a.csv");
            Assert.Equal(0, csv.Save(path, false, out _));
            var loaded = new CsvFile();
            Assert.Equal(0, loaded.Load(path, out _));
            Assert.Equal(csv.Rows, loaded.Rows);
        }

        [Theory]
        [InlineData(CsvFileFormat.Normal, true)]
        [InlineData(CsvFileFormat.DoubleQuotation, true)]
        [InlineData(CsvFileFormat.DQOffTabooErr, false)]
        [InlineData(CsvFileFormat.DQOffTabooRep, true)]
        [InlineData(CsvFileFormat.DQOnTabooRep, true)]
        [InlineData(CsvFileFormat.DQOnTabooDbl, true)]
        public void EachFormatSavesAndLoadsBack(CsvFileFormat pFormat, bool pAllowsTaboo)
        {
            // Only DQOffTabooErr refuses cells containing commas or line breaks, so its row keeps
            // just the quote character and the empty cell.
            var row = pAllowsTaboo ? new List<string> { "plain", "a,b", "q\"q", "l\r\nl", "" } : new List<string> { "plain", "q\"q", "" };
            var csv = new CsvFile(pFormat);
            Assert.True(csv.AddRow(row));
            Assert.True(csv.AddRow(new List<string> { "next", "行" }));
            string path = Path.Combine(Helper.NewDir(), "a.csv");
            Assert.Equal(0, csv.Save(path, false, out _));

            var loaded = new CsvFile(pFormat);
            Assert.Equal(0, loaded.Load(path, out var ex));
            Assert.Equal(csv.Rows, loaded.Rows);
        }

        [Fact]
        public void DoubleQuotationQuotesOnlyTheFieldsThatNeedItAndReadsBoth()
        {
            var csv = new CsvFile(CsvFileFormat.DoubleQuotation);
            csv.AddRow(new List<string> { "plain", "a,b" });
            string path = Path.Combine(Helper.NewDir(), "a.csv");
            csv.Save(path, false, out _);
            // Only the field containing a comma is quoted, and the row ends with CR LF.
            Assert.Equal("plain,\"a,b\"\r\n", Helper.ReadSjis(path));

            // Load also accepts fields that are all quoted and drops the quotes.
            Helper.WriteSjis(path, "\"x\",y");
            Assert.Equal(0, csv.Load(path, out _));
            Assert.Equal(new[] { "x", "y" }, csv[0]);
        }

        [Fact]
        public void TabooCellsWrongColumnCountsAndBrokenQuotesAreRefused()
        {
            var err = new CsvFile(CsvFileFormat.DQOffTabooErr);
            // A refused row is not added at all.
            Assert.False(err.AddRow(new List<string> { "a,b" }));
            Assert.False(err.AddRow(new List<string> { "a\r\nb" }));
            Assert.Equal(0, err.RowCnt);

            string path = Path.Combine(Helper.NewDir(), "a.csv");
            var csv = new CsvFile();
            Helper.WriteSjis(path, "\"a\",\"b\"", "\"c\",\"d\"");
            // The third argument asks for 3 columns. The file has 2, so Load fails with ColCntErr
            // and keeps no rows.
            Assert.Equal(CsvFile.Result.ColCntErr, csv.Load(path, out var ex, 3));
            Assert.Equal("列数が不正です。", ex.Message);
            Assert.Equal(0, csv.RowCnt);

            // Mixing a quoted field with an unquoted one in the same row gives DQFormatErr under
            // the default format.
            Helper.WriteSjis(path, "\"a\",b");
            Assert.Equal(CsvFile.Result.DQFormatErr, new CsvFile().Load(path, out ex));
            Assert.Equal("ダブルクォーテーションのフォーマットが不正です。", ex.Message);
        }
    }
}
