/*
 * Exercises the extended grid in one pass. Columns are defined by key and applied with
 * ExDefReflect, then cells are written and read by key, searched, shifted by row insertion and
 * removal, coloured, tagged with side data and saved as CSV. Each step works on the rows the
 * previous step left, so reordering them changes the expected values. A second test checks that a
 * cell write sets ExChanged only while layout is not suspended.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using C1.Win.C1FlexGrid;
using RealNoteBook;
using Xunit;

namespace Real.Tests
{
    public class ExC1FlexGridTests
    {
        [Fact]
        public void ColumnsByNameCellsSearchRowsSideDataAndCsv()
        {
            var grid = new ExC1FlexGrid();
            grid.Rows.Count = 1;
            grid.Rows.Fixed = 1;
            grid.ExColDefAdd("Name", 100, "名前", pFix: true);
            grid.ExColDefAdd("Age", 50, "年齢", pEdit: true);
            grid.ExDefReflect();
            Assert.Equal(2, grid.ExColCnt);
            Assert.Equal(1, grid.Cols.Fixed);
            Assert.Equal("名前", grid[0, "Name"]);
            Assert.Equal(50, grid.ExGetWidth("Age"));

            grid.ExRowCnt = 3;
            grid[1, "Name"] = "a";
            grid[1, "Age"] = "30";
            grid[2, "Name"] = "b";
            // Row 9 lies past ExRowCnt of 3, so the write is dropped, and reading that row back by
            // index gives an empty string rather than an exception.
            grid[9, "Name"] = "ignored";
            Assert.Equal("", grid[9, 0]);
            Assert.Equal(2, grid.ExSrhVal("b", "Name"));
            // The third argument acts as the starting row: searching for "a" from row 2 passes
            // over row 1 and yields -1.
            Assert.Equal(-1, grid.ExSrhVal("a", "Name", 2));
            Assert.Equal(30, grid.ExGetVal<int>(1, "Age"));
            // Row 0 is the header row and lies outside the data range; row 1, column 1 lies inside
            // it.
            Assert.True(grid.ExInRngData(1, 1));
            Assert.False(grid.ExInRngData(0, 1));

            grid.ExChanged = false;
            // Inserting at row 1 pushes "a" down to row 2, and removing row 1 brings it back up;
            // each step marks the grid changed.
            grid.ExRowInsert(1);
            Assert.True(grid.ExChanged);
            Assert.Equal("a", grid[2, "Name"]);
            grid.ExChanged = false;
            grid.ExRowRemove(1);
            Assert.True(grid.ExChanged);
            Assert.Equal("a", grid[1, "Name"]);

            grid.ExMakeColor("warn", Color.Red, Color.Yellow);
            grid.ExSetColor("warn", 1, "Name");
            grid.ExSetColor("warn", grid.Rows.Count - 1, grid.Cols.Count - 1);
            // Style names are held in a private dictionary of the base grid, keyed by (row,
            // column), and read here by reflection so the bottom-right cell can be checked too.
            var styles = (Dictionary<Tuple<int, int>, string>)typeof(C1FlexGrid).GetField("CellStyleNames", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(grid);
            Assert.Equal("warn", styles[Tuple.Create(grid.Rows.Count - 1, grid.Cols.Count - 1)]);
            grid.ExClearColorAll();
            // Clearing keeps every key and blanks every name.
            Assert.All(styles.Values, name => Assert.Equal("", name));
            grid.ExSetInData(1, 0, "id", "7");
            Assert.Equal("7", grid.ExGetInData(1, 0, "id"));
            Assert.Equal("", grid.ExGetInData(1, 1, "id"));

            string path = Path.Combine(Helper.NewDir(), "grid.csv");
            Assert.True(grid.ExSaveCsv(path, out _));
            // The CSV is Shift-JIS with CRLF endings and every field quoted: the header row, then
            // two data rows, where row 2's empty Age becomes "".
            Assert.Equal("\"名前\",\"年齢\"\r\n\"a\",\"30\"\r\n\"b\",\"\"\r\n", Helper.ReadSjis(path));
        }

        [Fact]
        public void CellChangesMarkChangedExceptWhileSuspended()
        {
            var grid = new ExC1FlexGrid();
            grid.ExColCnt = 1;
            grid.ExRowCnt = 1;
            grid.ExChanged = false;
            // While layout is suspended the write must leave ExChanged false; after ResumeLayout
            // the same kind of write sets it.
            grid.SuspendLayout();
            grid[0, 0] = "bulk";
            Assert.False(grid.ExChanged);
            grid.ResumeLayout();
            grid[0, 0] = "edit";
            Assert.True(grid.ExChanged);
        }
    }
}
