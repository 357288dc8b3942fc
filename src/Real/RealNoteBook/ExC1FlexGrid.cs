/*
 * Wraps the C1FlexGrid control with string-based cell access, column lookup by name, a change flag
 * and per-cell side data. Columns are first registered with ExColDefAdd and then built in one pass
 * by ExDefReflect, which names each column so the name-based overloads can resolve it through
 * ExGetCNo. ExChanged is set by count changes, inserts, removes and cell edits, and nothing in
 * this class clears it. SuspendLayout and ResumeLayout toggle DspStop, which makes the cell-change
 * and size-change handlers return early until layout resumes; after that, rows are re-sized once.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;

namespace RealNoteBook {
  /// <summary>グリッド拡張クラス</summary>
  public class ExC1FlexGrid : C1FlexGrid {
    /// <summary>セルの値を取得・設定</summary>
    /// <param name="pCol">列名</param>
    public string this[int pRow, string pCol] {
      // Resolves the column name to its data index and then goes through the range-checked integer
      // indexer, so both overloads behave the same.
      get => this[pRow, ExGetCNo(pCol)];
      set => this[pRow, ExGetCNo(pCol)] = value;
    }

    /// <summary>セルの値を取得・設定</summary>
    /// <param name="pCol">列番号</param>
    public new string this[int pRow, int pCol] {
      get {
        // Out-of-range reads return an empty string instead of throwing, and a null cell also
        // reads as empty, so callers cannot tell a blank cell from a missing one.
        if (!ExInRng(pRow, pCol)) return "";
        if (base[pRow, pCol] == null) return "";
        return base[pRow, pCol].ToString();
      }
      set {
        // Out-of-range writes are silently dropped; this setter does not touch ExChanged itself.
        if (!ExInRng(pRow, pCol)) return;
        base[pRow, pCol] = value;
      }
    }

    /// <summary>行数</summary>
    public int ExRowCnt {
      get => Rows.Count;
      set {
        // Assigning the current count is a no-op, so the change flag is only raised by a real
        // resize.
        if (Rows.Count == value) return;
        Rows.Count = value;
        ExChanged = true;
      }
    }

    /// <summary>列数</summary>
    public int ExColCnt {
      get => Cols.Count;
      set {
        if (Cols.Count == value) return;
        Cols.Count = value;
        ExChanged = true;
      }
    }

    /// <summary>内容変更が発生したかどうか</summary>
    [Description("内容変更が発生したかどうか")]
    public bool ExChanged;

    /// <summary>自動行調整を使用する</summary>
    private bool mExAutoSizeRow;
    /// <summary>セル編集後の行の高さの自動変更（改行が影響）</summary>
    [Description("セル編集後の行の高さの自動変更（改行が影響）")]
    public bool ExAutoSizeRow {
      get => mExAutoSizeRow;
      set {
        mExAutoSizeRow = value;
        // Turning the option on re-sizes every existing row at once; turning it off leaves the
        // current heights as they are.
        if (mExAutoSizeRow) {
          for (int i = 0; i < Rows.Count; i++) this.AutoSizeRow(i);
        } }
    }

    /// <summary>表示停止中フラグ（初期化時の多重描画を防止）</summary>
    private bool DspStop;
    /// <summary>データ変更イベント</summary>
    /// <param name="e">イベント</param>
    protected override void OnCellChanged(RowColEventArgs e) {
      // While layout is suspended, this returns before base.OnCellChanged, so ExChanged stays
      // unset and subscribers to the cell-changed event are not notified.
      if (DspStop) return;
      if (ExAutoSizeRow) this.AutoSizeRow(e.Row);
      ExChanged = true;
      base.OnCellChanged(e);
    }

    /// <summary>サイズ変更イベント</summary>
    /// <param name="e">イベント</param>
    protected override void OnSizeChanged(EventArgs e) {
      if (DspStop) return;
      if (ExAutoSizeRow)
        for (int i = 0; i < Rows.Count; i++)
          this.AutoSizeRow(i);

      // ResumeLayout passes null to re-size rows without raising the base size-changed event.
      if (e != null) base.OnSizeChanged(e);
    }

    /// <summary>列定義情報（列定義X）</summary>
    private class ColDef {
      /// <summary>列名</summary>
      public string KeyName { get; }
      /// <summary>最初に表示するカラム幅</summary>
      public int Width { get; }
      /// <summary>カラム名</summary>
      public string HeadName { get; }
      /// <summary>カラムのデータ表示位置</summary>
      public TextAlignEnum TextAlign { get; }
      /// <summary>左側に固定するカラム</summary>
      public bool Fix;
      /// <summary>データ編集可能にする</summary>
      public bool Edit;
      /// <summary>ソートを使用する</summary>
      public bool Sort;
      /// <summary>セル内ボタン表示可能にする</summary>
      public bool DspBtn;
      /// <summary>列定義X</summary>
      /// <param name="pKeyName">キー名（KeyDown用）</param>
      /// <param name="pWidth">最初に表示するカラム幅</param>
      /// <param name="pHeadName">カラム名</param>
      /// <param name="pTextAlign">カラムのデータ表示位置</param>
      /// <param name="pFix">左側に固定するカラム</param>
      /// <param name="pEdit">データ編集可能にする</param>
      /// <param name="pSort">ソートを使用する</param>
      /// <param name="pDspBtn">セル内ボタン表示可能にする</param>
      public ColDef(string pKeyName, int pWidth, string pHeadName, TextAlignEnum pTextAlign, bool pFix, bool pEdit, bool pSort, bool pDspBtn) {
        // KeyName later becomes the grid column's Name, which is the key that ExGetCNo looks up.
        KeyName = pKeyName;
        Width = pWidth;
        HeadName = pHeadName;
        TextAlign = pTextAlign;
        Fix = pFix;
        Edit = pEdit;
        Sort = pSort;
        DspBtn = pDspBtn;
      }
    }

    /// <summary>列定義保存用Dictionary</summary>
    private readonly Dictionary<string, ColDef> ColDefLst = new Dictionary<string, ColDef>();
    /// <summary>列定義データ追加</summary>
    /// <param name="pKeyName">キー名（KeyDown用）</param>
    /// <param name="pWidth">最初に表示するカラム幅</param>
    /// <param name="pHeadName">カラム名</param>
    /// <param name="pTextAlign">カラムのデータ表示位置</param>
    /// <param name="pFix">左側に固定するカラム</param>
    /// <param name="pEdit">データ編集可能にする</param>
    /// <param name="pSort">ソートを使用する</param>
    /// <param name="pBtnDsp">セル内ボタン表示可能にする</param>
    public void ExColDefAdd(string pKeyName, int pWidth = 0, string pHeadName = "", TextAlignEnum pTextAlign  = TextAlignEnum.CenterCenter,
        bool pFix = false, bool pEdit = false, bool pSort = false, bool pBtnDsp = false) {
      var wDef = new ColDef(pKeyName, pWidth, pHeadName, pTextAlign, pFix, pEdit, pSort, pBtnDsp);
      // Dictionary.Add throws ArgumentException on a duplicate key, so each column name can be
      // registered only once until ExColDefClear is called.
      ColDefLst.Add(pKeyName, wDef);
    }

    /// <summary>列定義追加情報クリア</summary>
    public void ExColDefClear() => ColDefLst.Clear();

    /// <summary>列定義情報一括反映</summary>
    public void ExDefReflect() {
      // Every definition is rebuilt from scratch, so calling this again discards any existing
      // columns.
      Cols.Count = 0;                                 // 列数初期化

      foreach (var def in ColDefLst) {
        var ColD = def.Value;
        // w is the index of the column just appended; for example, after two definitions the count
        // is 2, so the third column gets w = 2. Each Fix definition widens the fixed area, which
        // the grid always counts from the left.
        int w = Cols.Count; Cols.Count++;
        if (ColD.Fix) Cols.Fixed++;

        Cols[w].Name = ColD.KeyName;                  // 列名（KeyDown用）
        Cols[w].Width = ColD.Width;                   // 列幅
        Cols[w].TextAlignFixed = TextAlignEnum.CenterCenter;      // 列ヘッダの文字表示位置
        Cols[w].TextAlign = ColD.TextAlign;           // 列の文字表示位置
        Cols[w].AllowSorting = ColD.Sort;             // ソートの利用

        // A button column must be editable for the button to appear, so AllowEditing is forced on
        // here regardless of Edit.
        if (ColD.DspBtn) {
          Cols[w].AllowEditing = true;
          if (ColD.Edit)
            Cols[w].ComboList = "|...";               // 編集可の場合は「...」ボタン表示
          else
            Cols[w].ComboList = "...";                // 「...」ボタン表示
        } else
          Cols[w].AllowEditing = ColD.Edit;           // 編集モード
        
        // The heading goes into the last fixed row; if there are no fixed rows, no heading text is
        // written.
        if (Rows.Fixed > 0) this[Rows.Fixed - 1, w] = ColD.HeadName;   // カラム名
      } }

    /// <summary>カラム名から番号が定義しているグリッドの情報を取得する</summary>
    /// <para>カラム番号は列の移動、固定で順番が変化するが、初期定義した順番を保っているため影響を受けない</para>
    /// <param name="pCol">カラム名</param>
    /// <returns>カラム番号</returns>
    public int ExGetCNo(string pCol) => Cols[pCol].DataIndex;

    /// <summary>指定した行・列が有効か確認する</summary>
    /// <param name="pRow">行番号</param>
    /// <param name="pCol">列番号</param>
    /// <returns>true:有効、false:無効</returns>
    public bool ExInRng(int pRow, int pCol) {
      // Fixed header rows and columns count as in range here; ExInRngData below excludes them.
      if (pRow < 0 || Rows.Count <= pRow) return false;
      if (pCol < 0 || Cols.Count <= pCol) return false;
      return true;
    }

    /// <summary>指定した行・列が有効か確認する（固定行・列を除く）</summary>
    /// <param name="pRow">行番号</param>
    /// <param name="pCol">列番号</param>
    /// <returns>true:有効、false:無効</returns>
    public bool ExInRngData(int pRow, int pCol) {
      if(pRow < Rows.Fixed || Rows.Count <= pRow) return false;
      if(pCol < Cols.Fixed || Cols.Count <= pCol) return false;
      return true;
    }

    /// <summary>指定した行・列の値を指定した型に変換して返す</summary>
    /// <typeparam name="T">戻り型</typeparam>
    /// <param name="pRow">行番号</param>
    /// <param name="pCol">列名</param>
    /// <returns>取得した値</returns>
    public T ExGetVal<T>(int pRow, string pCol)
      => ExGetVal<T>(pRow, ExGetCNo(pCol));

    /// <summary>指定した行・列の値を指定した型に変換して返す</summary>
    /// <typeparam name="T">戻り型</typeparam>
    /// <param name="pRow">行番号</param>
    /// <param name="pCol">列番号</param>
    /// <returns>取得した値</returns>
    public T ExGetVal<T>(int pRow, int pCol) {
      string w = this[pRow, pCol];

      // The conversion goes through the type's TypeConverter, so an empty or unparsable cell fails
      // in whatever way that converter does; for example, an empty cell read as int may throw.
      return (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromString(w);
    }

    /// <summary>指定した値が見つかった行を返す</summary>
    /// <param name="pValue">指定する値</param>
    /// <param name="pCol">列名</param>
    /// <param name="pStartRow">スタートとなる行番号</param>
    /// <returns>見つかった行番号（見つからなければ -1）</returns>
    public int ExSrhVal(string pValue, string pCol, int pStartRow = 0)
      => ExSrhVal(pValue, ExGetCNo(pCol), pStartRow);

    /// <summary>指定した値が見つかった行を返す</summary>
    /// <param name="pValue">指定する値</param>
    /// <param name="pCol">列番号</param>
    /// <param name="pStartRow">スタートとなる行番号</param>
    /// <returns>見つかった行番号（見つからなければ -1）</returns>
    public int ExSrhVal(string pValue, int pCol, int pStartRow = 0) {
      // A linear scan with exact, case-sensitive string equality that starts in the fixed rows
      // when pStartRow is 0. Searching for an empty string matches blank or null cells. To find
      // the next match, call again with the previous result plus 1.
      for(int i = pStartRow; i < Rows.Count; i++)
        if (this[i, pCol] == pValue) return i;

      return -1;
    }

    /// <summary>指定した行の上端位置を返す。指定行が範囲外の場合は、ゼロ（0）を返す</summary>
    /// <param name="pRow">行番号</param>
    /// <returns>指定行の上端位置</returns>
    public int ExGetTop(int pRow) {
      // The row check uses column 0, so a grid with no columns returns 0 even for an existing row.
      if (!ExInRng(pRow, 0)) return 0;
      return Rows[pRow].Top;
    }

    /// <summary>指定した列の幅を返す。範囲外の場合は、ゼロ（0）を返す</summary>
    /// <param name="pCol">列名</param>
    /// <returns>指定列の幅</returns>
    public int ExGetWidth(string pCol) => ExGetWidth(ExGetCNo(pCol));

    /// <summary>指定した列の幅を返す。範囲外の場合は、ゼロ（0）を返す</summary>
    /// <param name="pCol">列番号</param>
    /// <returns>指定列の幅</returns>
    public int ExGetWidth(int pCol) {
      // The column check uses row 0, so a grid with no rows returns 0 even for an existing column.
      if (!ExInRng(0, pCol)) return 0;
      return Cols[pCol].Width;
    }

    /// <summary>フォントカラーを定義する</summary>
    /// <param name="pName">定義名</param>
    /// <param name="pForeColor">フォントカラー</param>
    /// <param name="pBackColor">背景色</param>
    public void ExMakeColor(string pName, Color pForeColor, Color pBackColor) {
      // Registers a named style that ExSetColor later applies by that same name.
      CellStyle wCs = Styles.Add(pName);
      wCs.ForeColor = pForeColor;
      wCs.BackColor = pBackColor;
    }

    /// <summary>指定行・列に定義済みフォントカラーを設定する</summary>
    /// <param name="pName">定義名</param>
    /// <param name="pRow">行番号</param>
    /// <param name="pCol">列名</param>
    public void ExSetColor(string pName, int pRow, string pCol)
      => SetCellStyle(pRow, ExGetCNo(pCol), pName);

    /// <summary>指定行・列に定義済みフォントカラーを設定する</summary>
    /// <param name="pName">定義名</param>
    /// <param name="pRow">行番号</param>
    /// <param name="pCol">列番号</param>
    public void ExSetColor(string pName, int pRow, int pCol)
      => SetCellStyle(pRow, pCol, pName);

    /// <summary>設定した色を既定に戻す</summary>
    public void ExClearColorAll() {
      // Starting at Rows.Fixed leaves header rows untouched; every column, fixed ones included, is
      // reset.
      for (int i = Rows.Fixed; i < Rows.Count; i++)
        for (int j = 0; j < Cols.Count; j++)
          SetCellStyle(i, j, "");
    }

    /// <summary>行を挿入する</summary>
    /// <param name="pRow">行番号</param>
    public void ExRowInsert(int pRow) {
      // Side data in InData is keyed by position and is not shifted here, so after an insert or
      // remove its entries stay on the old row and column numbers.
      Rows.Insert(pRow);
      ExChanged = true;
    }

    /// <summary>行を削除する</summary>
    /// <param name="pRow">行番号</param>
    public void ExRowRemove(int pRow) {
      Rows.Remove(pRow);
      ExChanged = true;
    }

    /// <summary>列を挿入する</summary>
    /// <param name="pCol">列番号</param>
    public void ExColInsert(int pCol) {
      Cols.Insert(pCol);
      ExChanged = true;
    }

    /// <summary>列を削除する</summary>
    /// <param name="pCol">列番号</param>
    public void ExColRemove(int pCol) {
      Cols.Remove(pCol);
      ExChanged = true;
    }

    /// <summary>補助データをクリアする</summary>
    public void ExClearInData() => InData.Clear();

    /// <summary>補助データ保存用Dictionary</summary>
    private readonly Dictionary<Tuple<int, int, string>, string> InData
      = new Dictionary<Tuple<int, int, string>, string>();
    /// <summary>補助データを取得する（行・列別の任意のデータ）</summary>
    /// <param name="pRow">行番号</param>
    /// <param name="pCol">列番号</param>
    /// <param name="pName">データ名</param>
    public string ExGetInData(int pRow, int pCol, string pName) {
      // Keys are compared by value, so a newly built tuple finds an entry stored earlier; a
      // missing entry reads as an empty string.
      var key = new Tuple<int, int, string>(pRow, pCol, pName);
      if (InData.ContainsKey(key)) return InData[key];
      return "";
    }

    /// <summary>補助データを設定する（行・列別の任意のデータ）</summary>
    /// <param name="pRow">行番号</param>
    /// <param name="pCol">列番号</param>
    /// <param name="pName">データ名</param>
    /// <param name="pData">格納データ</param>
    public void ExSetInData(int pRow, int pCol, string pName, string pData) {
      var key = new Tuple<int, int, string>(pRow, pCol, pName);
      // Insert-or-overwrite: setting the same row, column and name again replaces the earlier
      // data.
      if (InData.ContainsKey(key))
        InData[key] = pData;
      else
        InData.Add(key, pData);
    }

    /// <summary>
    /// Exports rows pSRow through pERow inclusive, with every column and any header rows, using
    /// comma separators. Example: with 5 rows and the default end, pERow is clamped to 4 and rows 0
    /// to 4 are written. If pSRow is past pERow, no rows are added but Save is still called.
    /// Returns false when Save reports a negative result, and pEx comes from Save.
    /// </summary>
    public bool ExSaveCsv(string pPath, out Exception pEx
        , int pSRow = 0, int pERow = int.MaxValue) {
      var wCsv = new Real.CsvFile(Real.CsvFileFormat.Normal, ',', 0, Real.CharCodeKind.ShiftJis_CrLf);
      if (pERow > Rows.Count - 1) pERow = Rows.Count - 1;

      for (int i = pSRow; i <= pERow; i++) {
        wCsv.AddRow(null);
        for (int j = 0; j < Cols.Count; j++) {
          // AddRow appends a row, so RowCnt - 1 is the row just added; cells are read through the
          // range-checked indexer, so null cells are written as empty.
          wCsv.AddCell(wCsv.RowCnt - 1, this[i, j], false);
        }
      }

      if (wCsv.Save(pPath, false, out pEx) < 0) return false;
      return true;
    }

    /// <summary>
    /// This hides rather than overrides the base method, so the flag is only set when the call is
    /// made through an ExC1FlexGrid reference.
    /// </summary>
    public new void SuspendLayout() {
      base.SuspendLayout();
      DspStop = true;
    }

    public new void ResumeLayout() {
      base.ResumeLayout();
      DspStop = false;
      // Clears the flag before re-sizing so OnSizeChanged does not return early; cell edits made
      // while suspended do not set ExChanged afterwards.
      OnSizeChanged(null);
    }
  }
}
