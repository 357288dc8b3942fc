// Stand-in for the ComponentOne grid (C1.Win.C1FlexGrid), which no registry serves here.
// It holds the cells, rows, columns and styles that ExC1FlexGrid calls for, and paints nothing
// beyond what Control does.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.C1FlexGrid
{
    /// <summary>セルの文字表示位置</summary>
    public enum TextAlignEnum
    {
        /// <summary>
        /// In this stub only CenterCenter exists. The library's TextAlignEnum has the full set of
        /// left, center, right and general alignments.
        /// </summary>
        CenterCenter,
    }

    /// <summary>セルの行・列を渡すイベント</summary>
    public class RowColEventArgs : EventArgs
    {
        public readonly int Row;
        public readonly int Col;

        public RowColEventArgs(int pRow, int pCol)
        {
            Row = pRow;
            Col = pCol;
        }
    }

    /// <summary>グリッド</summary>
    public class C1FlexGrid : Control
    {
        public readonly RowCollection Rows;
        public readonly ColumnCollection Cols;
        public readonly CellStyleCollection Styles = new CellStyleCollection();

        // セルごとのスタイル名
        readonly Dictionary<Tuple<int, int>, string> CellStyleNames = new Dictionary<Tuple<int, int>, string>();

        public C1FlexGrid()
        {
            Rows = new RowCollection(this);
            Cols = new ColumnCollection(this);
        }

        /// <summary>セルの値を取得・設定（設定するとOnCellChangedが起きる）</summary>
        public object this[int pRow, int pCol]
        {
            get => Rows[pRow].Data[pCol];
            set
            {
                Rows[pRow].Data[pCol] = value;
                // Unlike the library, OnCellChanged here is an empty hook, so no CellChanged event
                // is raised. Only a subclass override sees the change.
                OnCellChanged(new RowColEventArgs(pRow, pCol));
            }
        }

        /// <summary>セルの値が変わった</summary>
        protected virtual void OnCellChanged(RowColEventArgs e) { }

        /// <summary>セルの文字の行数が一番多いものに行の高さを合わせる</summary>
        public void AutoSizeRow(int pRow)
        {
            int lines = 1;
            foreach (object cell in Rows[pRow].Data)
            {
                if (cell == null) { continue; }
                lines = Math.Max(lines, cell.ToString().Split('\n').Length);
            }
            // Unlike the library, this stub counts newline-separated lines instead of measuring
            // the text, so width and wrapping are ignored.
            Rows[pRow].Height = lines * Font.Height + Row.Padding;
        }

        /// <summary>セルに定義済みスタイル名を設定する</summary>
        public void SetCellStyle(int pRow, int pCol, string pName)
        {
            // In this stub the name is only recorded and never affects drawing, unlike the
            // library.
            CellStyleNames[new Tuple<int, int>(pRow, pCol)] = pName;
        }
    }

    /// <summary>行</summary>
    public class Row
    {
        internal const int Padding = 4;

        readonly RowCollection Owner;
        internal readonly List<object> Data = new List<object>();

        public int Height;

        internal Row(RowCollection pOwner, int pColCnt, int pHeight)
        {
            Owner = pOwner;
            Height = pHeight;
            for (int i = 0; i < pColCnt; i++) { Data.Add(null); }
        }

        /// <summary>上にある行の高さの合計</summary>
        public int Top
        {
            get
            {
                int top = 0;
                foreach (Row row in Owner.List)
                {
                    if (row == this) { break; }
                    top += row.Height;
                }
                return top;
            }
        }
    }

    /// <summary>行の一覧</summary>
    public class RowCollection
    {
        readonly C1FlexGrid Grid;
        internal readonly List<Row> List = new List<Row>();

        internal RowCollection(C1FlexGrid pGrid) { Grid = pGrid; }

        public Row this[int pRow] => List[pRow];

        public int Count
        {
            get => List.Count;
            set
            {
                while (List.Count < value) { List.Add(NewRow()); }
                if (List.Count > value) { List.RemoveRange(value, List.Count - value); }
                Fixed = Math.Min(Fixed, value);
            }
        }

        public int Fixed { get; set; }

        public void Insert(int pRow) => List.Insert(pRow, NewRow());

        public void Remove(int pRow) => List.RemoveAt(pRow);

        Row NewRow() => new Row(this, Grid.Cols.Count, Grid.Font.Height + Row.Padding);
    }

    /// <summary>列</summary>
    public class Column
    {
        readonly ColumnCollection Owner;

        public string Name = "";
        public int Width;
        public TextAlignEnum TextAlign;
        public TextAlignEnum TextAlignFixed;
        public bool AllowSorting;
        public bool AllowEditing;
        public string ComboList = "";

        internal Column(ColumnCollection pOwner) { Owner = pOwner; }

        /// <summary>列の位置</summary>
        public int DataIndex => Owner.List.IndexOf(this);
    }

    /// <summary>列の一覧（列の増減は各行のセルにも反映する）</summary>
    public class ColumnCollection
    {
        readonly C1FlexGrid Grid;
        internal readonly List<Column> List = new List<Column>();

        internal ColumnCollection(C1FlexGrid pGrid) { Grid = pGrid; }

        public Column this[int pCol] => List[pCol];

        public Column this[string pName] => List.Find(col => col.Name == pName);

        public int Count
        {
            get => List.Count;
            set
            {
                while (List.Count < value) { Insert(List.Count); }
                while (List.Count > value) { Remove(List.Count - 1); }
                Fixed = Math.Min(Fixed, value);
            }
        }

        public int Fixed { get; set; }

        public void Insert(int pCol)
        {
            List.Insert(pCol, new Column(this));
            foreach (Row row in Grid.Rows.List) { row.Data.Insert(pCol, null); }
        }

        public void Remove(int pCol)
        {
            List.RemoveAt(pCol);
            foreach (Row row in Grid.Rows.List) { row.Data.RemoveAt(pCol); }
        }
    }

    /// <summary>セルのスタイル</summary>
    public class CellStyle
    {
        public Color ForeColor;
        public Color BackColor;
    }

    /// <summary>名前付きスタイルの一覧</summary>
    public class CellStyleCollection
    {
        readonly Dictionary<string, CellStyle> List = new Dictionary<string, CellStyle>();

        public CellStyle Add(string pName)
        {
            var style = new CellStyle();
            List[pName] = style;
            return style;
        }
    }
}
