/*
 * Holds a table of string cells in memory, and reads and writes it as delimited text through
 * FileInOut in the format chosen by CsvFileFormat. The format decides whether cells are wrapped in
 * double quotes and how a delimiter, line break or quote inside a cell is escaped.
 * GetTabooRepTuples lists those characters with their replacements, TabooToRep applies them before
 * writing, and Divide and RepToTaboo undo them after reading. When SpcColCnt is above zero, every
 * row added through AddRow is padded or trimmed to that many cells, and loaded lines with another
 * count are rejected.
 */
using System;
using System.Collections.Generic;

namespace Real
{
    /// <summary>
    /// CSVファイル
    /// </summary>
    public class CsvFile
    {
        /// <summary>
        /// CSVファイルの処理結果
        /// </summary>
        public class Result : FileInOut.Result
        {
            /// <summary>
            /// 列数が不正
            /// </summary>
            public const int ColCntErr = -101;
            /// <summary>
            /// ダブルクォーテーションのフォーマットが不正
            /// </summary>
            public const int DQFormatErr = -102;
        }

        /// <summary>
        /// Substitute control characters written in place of a quote, the delimiter and the line
        /// break by the formats that replace such characters instead of quoting them; see
        /// GetTabooRepTuples.
        /// </summary>
        const char RepCharDQ = '\x2';
        const char RepCharDeli = '\x3';
        const char RepCharCrLf = '\x4';
        const string ErrMsgDQFormat = "ダブルクォーテーションのフォーマットが不正です。";
        const string ErrMsgColCnt = "列数が不正です。";
        /// <summary>
        /// CSVファイル形式
        /// </summary>
        public readonly CsvFileFormat CsvFileFormat;
        /// <summary>
        /// 区切り文字
        /// </summary>
        public readonly char Delimiter;
        /// <summary>
        /// 行数
        /// </summary>
        public int RowCnt { get { return LineLst.Count; } }
        /// <summary>
        /// 列数の規定値
        /// </summary>
        public int SpcColCnt { get; private set; }
        /// <summary>
        /// 文字コード
        /// </summary>
        public readonly CharCode CharCode;
        /// <summary>
        /// 行リストを取得する
        /// </summary>
        public List<List<string>> Rows { get { return LineLst; } }
        /// <summary>
        /// 指定した行番号の行を取得する
        /// </summary>
        /// <param name="pRow">行番号</param>
        /// <returns>行</returns>
        public List<string> this[int pRow] { get { return LineLst[pRow]; } }
        /// <summary>
        /// 指定した行番号と列番号のセルを取得する
        /// </summary>
        /// <param name="pRow">行番号</param>
        /// <param name="pCol">列番号</param>
        /// <returns>セル</returns>
        public string this[int pRow, int pCol]
        {
            get
            {
                // Out-of-range coordinates give an empty string instead of throwing, so a missing
                // cell reads the same as an empty one.
                if (!InRng(pRow, pCol))
                {
                    return "";
                }
                return LineLst[pRow][pCol];
            }
        }
        bool DoubleQuotation
        {
            get
            {
                // Only the two DQOff formats work without quotes; every other value, including any
                // not listed here, uses quoted cells.
                switch (CsvFileFormat)
                {
                    case CsvFileFormat.DQOffTabooErr:
                    case CsvFileFormat.DQOffTabooRep:
                        return false;
                }
                return true;
            }
        }
        /// <summary>
        /// ロード時の行
        /// </summary>
        protected readonly List<List<string>> LineLst = new List<List<string>>();
        /// <summary>
        /// CSVファイルを作成する
        /// </summary>
        /// <param name="pCsvFileFormat">CSVファイル形式</param>
        /// <param name="pDelimiter">区切り文字</param>
        /// <param name="pSpcColCnt">列数の規定値</param>
        /// <param name="pCharCodeKind">文字コード</param>
        public CsvFile(CsvFileFormat pCsvFileFormat = CsvFileFormat.Normal, char pDelimiter = ',', int pSpcColCnt = 0, CharCodeKind pCharCodeKind = CharCodeKind.ShiftJis_CrLf)
        {
            CsvFileFormat = pCsvFileFormat;
            Delimiter = pDelimiter;
            SpcColCnt = pSpcColCnt;
            // The CharCode supplies both the file encoding and the line-break string that counts
            // as a taboo sequence inside cells.
            CharCode = Real.CharCode.Get(pCharCodeKind);
        }
        /// <summary>
        /// 指定した行番号の列数を取得する
        /// </summary>
        /// <param name="pRow">行番号</param>
        /// <returns>列数</returns>
        public int GetColCnt(int pRow)
        {
            // Rows at or beyond RowCnt report 0 columns.
            if (pRow < RowCnt)
            {
                return LineLst[pRow].Count;
            }
            return 0;
        }
        /// <summary>
        /// 行を追加する
        /// </summary>
        /// <param name="pLine">行</param>
        /// <returns>true:成功、false:失敗</returns>
        public bool AddRow(List<string>? pLine = null)
        {
            pLine ??= new List<string>();
            // AdjustRow changes the caller's list in place, and that same list object is stored,
            // so later changes to it show up in the table.
            AdjustRow(pLine);
            foreach (var cell in pLine)
            {
                // A rejected cell means the row is not added, though the row was already adjusted;
                // only the DQOffTabooErr format can reject here.
                if (IsErrTaboo(cell))
                {
                    return false;
                }
            }
            LineLst.Add(pLine);
            return true;
        }
        /// <summary>
        /// 複数行を追加する
        /// </summary>
        /// <param name="pLines">行リスト</param>
        /// <returns>true:成功、false:失敗</returns>
        public bool AddRows(List<List<string>> pLines)
        {
            foreach (var item in pLines)
            {
                // Stops at the first rejected row; rows added before it stay in the table.
                if (!AddRow(item))
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// 空の行を追加する
        /// </summary>
        /// <param name="pColCnt">列数</param>
        public void AddEmptyRow(int pColCnt = 0)
        {
            var cells = new List<string>();
            for (int i = 0; i < pColCnt; i++)
            {
                cells.Add("");
            }
            // With SpcColCnt above zero, AddRow resizes the row to SpcColCnt whatever pColCnt was.
            AddRow(cells);
        }
        /// <summary>
        /// 指定した行番号に行を挿入する
        /// </summary>
        /// <param name="pNo">行番号</param>
        /// <param name="pLine">行</param>
        public void InsertRow(int pNo, List<string> pLine)
        {
            // Unlike AddRow, the row is inserted without column adjustment or taboo checks.
            LineLst.Insert(pNo, pLine);
        }
        /// <summary>
        /// 指定した行番号の行を空にする
        /// </summary>
        /// <param name="pRow">行番号</param>
        /// <param name="pFill">必要な行は作る</param>
        public void ClearRow(int pRow, bool pFill = false)
        {
            if (pFill)
            {
                // Creates empty rows up to and including pRow so the index below exists.
                FillRow(pRow + 1);
            }
            LineLst[pRow].Clear();
            // Refills the row with SpcColCnt empty cells when a fixed column count is set.
            AdjustRow(LineLst[pRow]);
        }
        /// <summary>
        /// 行を全解除する
        /// </summary>
        public void DelAll()
        {
            LineLst.Clear();
        }
        /// <summary>
        /// 指定した行番号の行を解除する
        /// </summary>
        /// <param name="pRow">行番号</param>
        public void DelRow(int pRow)
        {
            LineLst.RemoveAt(pRow);
        }
        /// <summary>
        /// セルを追加する
        /// </summary>
        /// <param name="pRow">行番号</param>
        /// <param name="pCell">セル</param>
        /// <param name="pFill">必要な行は作る</param>
        /// <returns>true:成功、false:失敗</returns>
        public bool AddCell(int pRow, string pCell, bool pFill = false)
        {
            // Appending a cell is refused when a fixed column count is set, since it would change
            // the row's length.
            if (SpcColCnt > 0)
            {
                return false;
            }
            if (IsErrTaboo(pCell))
            {
                return false;
            }
            if (pFill)
            {
                FillRow(pRow + 1);
            }
            LineLst[pRow].Add(pCell);
            return true;
        }
        /// <summary>
        /// 指定した行番号と列番号のセルを更新する
        /// </summary>
        /// <param name="pRow">行番号</param>
        /// <param name="pCol">列番号</param>
        /// <param name="pCell">セル</param>
        /// <param name="pFill">必要行必要列は作る</param>
        /// <returns>true:成功、false:失敗</returns>
        public bool SetCell(int pRow, int pCol, string pCell, bool pFill = false)
        {
            if (IsErrTaboo(pCell))
            {
                return false;
            }
            if (pFill)
            {
                // Pads the row, creating it if needed, to pCol + 1 cells so the assignment below
                // has a target; without pFill, an out-of-range position throws.
                FillCol(pRow, pCol + 1);
            }
            LineLst[pRow][pCol] = pCell;
            return true;
        }
        /// <summary>
        /// 指定した行番号と列番号のセルを型変換して取得する
        /// </summary>
        /// <typeparam name="T">型</typeparam>
        /// <param name="pRow">行番号</param>
        /// <param name="pCol">列番号</param>
        /// <param name="pValue">値</param>
        /// <param name="pEx">出力した例外</param>
        /// <returns>true:成功、false:失敗</returns>
        public bool GetCell<T>(int pRow, int pCol, out T? pValue, out Exception? pEx)
        {
            pValue = default;
            pEx = null;
            string str;
            try
            {
                // The indexer returns an empty string for out-of-range positions, so this step
                // converts an empty string rather than failing on the position.
                str = this[pRow, pCol];
            }
            catch (Exception ex)
            {
                pEx = ex;
                return false;
            }
            // The TypeDescriptor converter for T parses the text: with T as int, "12" gives 12.
            // Text the converter cannot parse throws, and the exception is reported through pEx.
            var tc = System.ComponentModel.TypeDescriptor.GetConverter(typeof(T));
            try
            {
                pValue = (T?)tc.ConvertFromString(str);
            }
            catch (Exception ex)
            {
                pEx = ex;
                return false;
            }
            return true;
        }
        /// <summary>
        /// 指定した行番号と列番号のセルを解除する
        /// </summary>
        /// <param name="pRow">行番号</param>
        /// <param name="pCol">列番号</param>
        public void DelCell(int pRow, int pCol)
        {
            LineLst[pRow].RemoveAt(pCol);
        }
        /// <summary>
        /// 指定したパスのCSVファイルの全行をロードする
        /// </summary>
        /// <param name="pPath">ファイルパス</param>
        /// <param name="pEx">出力した例外</param>
        /// <param name="pColCnt">列数</param>
        /// <returns>処理結果、正は行数</returns>
        public int Load(string pPath, out Exception? pEx, int? pColCnt = null)
        {
            // FileInOut is given the table's own char code kind and is disposed once LoadMain has
            // read every line.
            using (var fi = new FileInOut(pPath, CharCode.CharCodeKind))
            {
                return LoadMain(fi, out pEx, pColCnt);
            }
        }
        /// <summary>
        /// 指定したストリームのCSVファイルの全行をロードする
        /// </summary>
        /// <param name="pStream">ストリーム</param>
        /// <param name="pEx">出力した例外</param>
        /// <param name="pColCnt">列数</param>
        /// <returns>処理結果、正は行数</returns>
        public int Load(System.IO.Stream pStream, out Exception? pEx, int? pColCnt = null)
        {
            using (var fi = new FileInOut(pStream, CharCode.CharCodeKind))
            {
                return LoadMain(fi, out pEx, pColCnt);
            }
        }
        /// <summary>
        /// 全行を指定したパスのファイルに保存する
        /// </summary>
        /// <param name="pPath">ファイルパス</param>
        /// <param name="pAppend">true:追加モード、false:上書きモード</param>
        /// <param name="pEx">出力した例外</param>
        /// <returns>処理結果</returns>
        public int Save(string pPath, bool pAppend, out Exception? pEx)
        {
            pEx = null;
            // With no rows, an empty file is created even in append mode, and 0 is returned.
            if (LineLst.Count < 1)
            {
                if (!ToolFile.MakeEmptyFile(pPath, out pEx))
                {
                    return Result.Exception;
                }
                return 0;
            }
            using (var fo = new FileInOut(pPath, CharCode.CharCodeKind))
            {
                foreach (var item in LineLst)
                {
                    var ret = SaveLine(fo, pAppend, item, out pEx);
                    if (ret < 0)
                    {
                        return ret;
                    }
                    // After the first line, every later line is written in append mode, so the
                    // lines follow one another instead of replacing each other.
                    pAppend = true;
                }
            }
            return 0;
        }
        /// <summary>
        /// 行を並べ替える
        /// </summary>
        public void Sort()
        {
            LineLst.Sort(SortFnc);
        }
        int SortFnc(List<string> x, List<string> y)
        {
            // Rows with fewer cells sort first. Rows of equal length compare cell by cell with
            // string.CompareTo, which is culture-sensitive: ["z"] comes before ["a", "b"], and
            // ["a", "b"] comes before ["a", "c"].
            if (x.Count != y.Count)
            {
                return x.Count - y.Count;
            }
            for (int i = 0; i < x.Count; i++)
            {
                if (x[i] != y[i])
                {
                    return x[i].CompareTo(y[i]);
                }
            }
            return 0;
        }
        /// <summary>
        /// 行数を満たす
        /// </summary>
        /// <param name="pRowCnt">行数</param>
        public void FillRow(int pRowCnt)
        {
            while (LineLst.Count < pRowCnt)
            {
                // Each new row goes through AddRow, so it gets SpcColCnt empty cells when a fixed
                // count is set.
                AddRow();
            }
        }
        /// <summary>
        /// 指定した行番号の行の列数を満たす
        /// </summary>
        /// <param name="pRow">行番号</param>
        /// <param name="pColCnt">列数</param>
        public void FillCol(int pRow, int pColCnt)
        {
            FillRow(pRow + 1);
            // Only grows the row; a longer row is left as it is.
            while (LineLst[pRow].Count < pColCnt)
            {
                LineLst[pRow].Add("");
            }
        }
        /// <summary>
        /// 全行の列数を満たす
        /// </summary>
        /// <param name="pColCnt">列数</param>
        public void FillColAll(int pColCnt)
        {
            for (int i = 0; i < RowCnt; i++)
            {
                FillCol(i, pColCnt);
            }
        }
        /// <summary>
        /// 未使用の列を削除する
        /// </summary>
        public void CutCol()
        {
            var colCntMax = 0;
            foreach (var line in LineLst)
            {
                if (colCntMax < line.Count)
                {
                    colCntMax = line.Count;
                }
            }
            // Walks the columns from the last toward the first and stops at the first one that
            // holds a non-empty cell in any row; rows too short for a column are ignored for that
            // column. With rows [a, "", ""] and [b, ""], columns 2 and 1 are removed, leaving [a]
            // and [b].
            for (int iCol = colCntMax - 1; iCol >= 0; iCol--)
            {
                foreach (var line in LineLst)
                {
                    if (line.Count <= iCol)
                    {
                        continue;
                    }
                    if (line[iCol] != "")
                    {
                        return;
                    }
                }
                foreach (var line in LineLst)
                {
                    if (line.Count <= iCol)
                    {
                        continue;
                    }
                    line.RemoveAt(iCol);
                }
            }
        }
        /// <summary>
        /// 同じ形式の空のCSVファイルを作る
        /// </summary>
        /// <returns>CSVファイル</returns>
        public CsvFile Clone()
        {
            // Copies only the settings; the new instance has no rows.
            return new CsvFile(CsvFileFormat, Delimiter, SpcColCnt, CharCode.CharCodeKind);
        }
        /// <summary>
        /// Returns the index of the first row in which every (column, text) pair matches exactly,
        /// or -1. A row too short for a pair does not match, and with no pairs the result is 0 if
        /// any row exists.
        /// </summary>
        public int SrhRow(params (int no, string str)[] pNoStrs)
        {
            for (int iRow = 0; iRow < RowCnt; iRow++)
            {
                int iNoStr = 0;
                for (; iNoStr < pNoStrs.Length; iNoStr++)
                {
                    if (LineLst[iRow].Count <= pNoStrs[iNoStr].no)
                    {
                        break;
                    }
                    if (LineLst[iRow][pNoStrs[iNoStr].no] != pNoStrs[iNoStr].str)
                    {
                        break;
                    }
                }
                if (iNoStr == pNoStrs.Length)
                {
                    return iRow;
                }
            }
            return -1;
        }
        void AdjustRow(List<string> pLine)
        {
            // A count of zero or less means rows keep whatever length they have.
            if (SpcColCnt <= 0)
            {
                return;
            }
            // Pads with empty cells, then trims from the end: with SpcColCnt 3, [a] becomes [a,
            // "", ""] and [a, b, c, d] becomes [a, b, c].
            while (pLine.Count < SpcColCnt)
            {
                pLine.Add("");
            }
            while (pLine.Count > SpcColCnt)
            {
                pLine.RemoveAt(pLine.Count - 1);
            }
        }
        protected int LoadLine(FileInOut pFileInOut, out Exception? pEx)
        {
            // A return of 0 means a line was read; a negative value is Eof or an error from
            // FileInOut.
            var ret = pFileInOut.ReadLine(out string lineStr, out pEx, DoubleQuotation, false);
            List<string>? lineCsv = null;
            if ((ret == 0) && (!Divide(lineStr, out lineCsv)))
            {
                pEx = new Exception(ErrMsgDQFormat);
                ret = Result.DQFormatErr;
            }
            // A line that splits correctly but has a different cell count is an error only when
            // SpcColCnt is above zero.
            if ((ret == 0) && (SpcColCnt > 0) && (lineCsv.Count != SpcColCnt))
            {
                pEx = new Exception(ErrMsgColCnt);
                ret = Result.ColCntErr;
            }
            // Any error other than end of file discards every row loaded so far, so a failed load
            // leaves the table empty.
            if ((ret < 0) && (ret != Result.Eof))
            {
                DelAll();
            }
            if (ret != 0)
            {
                return ret;
            }
            for (int i = 0; i < lineCsv.Count; i++)
            {
                // Restores taboo characters from their escaped or substituted form before the row
                // is stored.
                lineCsv[i] = RepToTaboo(lineCsv[i]);
            }
            AddRow(lineCsv);
            return 0;
        }
        protected int SaveLine(FileInOut pFileInOut, bool pAppend, List<string> pLine, out Exception? pEx)
        {
            var line = "";
            for (int i = 0; i < pLine.Count; i++)
            {
                // Each cell is escaped first and then quoted, so the check in AddDoubleQuotation
                // sees the escaped text: in Normal format with delimiter ',', the cells a and b"c
                // become the line "a","b""c".
                var cell = TabooToRep(pLine[i]);
                line += AddDoubleQuotation(cell);
                if (i < pLine.Count - 1)
                {
                    line += Delimiter.ToString();
                }
            }
            // pAppend is passed through, so the caller decides whether this line starts a new file
            // or follows existing content.
            var ret = pFileInOut.WriteLine(pAppend, line, out pEx);
            if (ret < 0)
            {
                return ret;
            }
            return 0;
        }
        bool InRng(int pRow, int pCol)
        {
            if ((pRow < 0) || (RowCnt <= pRow))
            {
                return false;
            }
            if ((pCol < 0) || (LineLst[pRow].Count <= pCol))
            {
                return false;
            }
            return true;
        }
        int LoadMain(FileInOut pFileInOut, out Exception? pEx, int? pColCnt)
        {
            DelAll();
            // A given column count replaces SpcColCnt for this load and for all later operations.
            if(pColCnt != null)
            {
                SpcColCnt = (int)pColCnt;
            }
            int ret;
            // Reads until LoadLine returns a negative code. Reaching Eof is the normal end and
            // becomes 0; any other code is returned unchanged.
            do
            {
                ret = LoadLine(pFileInOut, out pEx);
            } while (ret >= 0);
            if (ret != Result.Eof)
            {
                return ret;
            }
            return 0;
        }
        /// <summary>
        /// Each inner list is a pair: the text that may not appear raw in a cell, and what is
        /// written in its place.
        /// </summary>
        List<List<string>> GetTabooRepTuples()
        {
            var ret = new List<List<string>>();
            // Without quotes, the delimiter and the line break cannot appear in a cell, so they
            // are swapped for substitute control characters.
            if (!DoubleQuotation)
            {
                ret.Add(new List<string>() { Delimiter.ToString(), RepCharDeli.ToString() });
                ret.Add(new List<string>() { CharCode.CrLf, RepCharCrLf.ToString() });
                return ret;
            }
            switch (CsvFileFormat)
            {
                case CsvFileFormat.DQOnTabooRep:
                    ret.Add(new List<string>() { "\"", RepCharDQ.ToString() });
                    break;
                case CsvFileFormat.DQOnTabooDbl:
                    ret.Add(new List<string>() { "\"", "\"\"" });
                    break;
                case CsvFileFormat.Normal:
                case CsvFileFormat.DoubleQuotation:
                    // The delimiter and the line break map to themselves, so replacing them
                    // changes nothing, but listing them lets ExistTaboo detect cells that need
                    // quotes; only the quote is doubled.
                    ret.Add(new List<string>() { Delimiter.ToString(), Delimiter.ToString() });
                    ret.Add(new List<string>() { CharCode.CrLf, CharCode.CrLf });
                    ret.Add(new List<string>() { "\"", "\"\"" });
                    break;
            }
            return ret;
        }
        bool ExistTaboo(string pStr)
        {
            foreach (var tuple in GetTabooRepTuples())
            {
                if (pStr.Contains(tuple[0]))
                {
                    return true;
                }
            }
            return false;
        }
        bool IsErrTaboo(string pStr)
        {
            // Only DQOffTabooErr treats a taboo character as an error; the other formats escape it
            // instead.
            if (CsvFileFormat != CsvFileFormat.DQOffTabooErr)
            {
                return false;
            }
            return ExistTaboo(pStr);
        }
        string TabooToRep(string pStr)
        {
            foreach (var tuple in GetTabooRepTuples())
            {
                pStr = pStr.Replace(tuple[0], tuple[1]);
            }
            return pStr;
        }
        string RepToTaboo(string pStr)
        {
            // Reverses TabooToRep pair by pair, so a doubled quote read from the file becomes one
            // quote again: b""c becomes b"c.
            foreach (var tuple in GetTabooRepTuples())
            {
                pStr = pStr.Replace(tuple[1], tuple[0]);
            }
            return pStr;
        }
        string AddDoubleQuotation(string pStr)
        {
            // The DoubleQuotation format quotes only cells that contain the delimiter, the line
            // break or a quote, so abc is written as is and a,b is written as "a,b". The other
            // quoted formats always quote, and the DQOff formats never do.
            if (CsvFileFormat == CsvFileFormat.DoubleQuotation)
            {
                if (!ExistTaboo(pStr))
                {
                    return pStr;
                }
            }
            else
            {
                if (!DoubleQuotation)
                {
                    return pStr;
                }
            }
            return "\"" + pStr + "\"";
        }
        bool Divide(string pStr, out List<string> pResult)
        {
            pResult = new List<string>();
            if (!DoubleQuotation)
            {
                // Without quotes, the line is a plain split on the delimiter, so every cell is
                // accepted.
                pResult.AddRange(pStr.Split(Delimiter));
                return true;
            }
            var inDQ = false;
            var line = "";
            var linedQ = new List<string>();
            // Quotes are kept in the cell text and toggle the in-quote state, so a delimiter
            // between quotes stays inside the cell; a doubled quote toggles twice and leaves the
            // state unchanged.
            foreach (var c in pStr)
            {
                if ((!inDQ) && (c == Delimiter))
                {
                    linedQ.Add(line);
                    line = "";
                    continue;
                }
                line += c.ToString();
                if (c == '"')
                {
                    inDQ = !inDQ;
                    continue;
                }
            }
            // An odd number of quotes leaves the state inside a quote, and the whole line is
            // rejected.
            if (inDQ)
            {
                return false;
            }
            linedQ.Add(line);
            foreach (var lineD in linedQ)
            {
                var cnt = 0;
                if ((lineD.Length > 0) && (lineD[0] == '"'))
                {
                    cnt++;
                }
                // The Length > 1 test stops a lone quote from counting as both the opening and the
                // closing quote.
                if ((lineD.Length > 1) && (lineD[lineD.Length - 1] == '"'))
                {
                    cnt++;
                }
                // A cell without surrounding quotes, including an empty one, is accepted only in
                // the DoubleQuotation format; the other quoted formats reject the whole line.
                if (cnt == 0)
                {
                    if (CsvFileFormat == CsvFileFormat.DoubleQuotation)
                    {
                        pResult.Add(lineD);
                        continue;
                    }
                    return false;
                }
                if (cnt == 1)
                {
                    return false;
                }
                // Strips the outer quotes and leaves inner doubled quotes for RepToTaboo: the cell
                // "b""c" becomes b""c.
                pResult.Add(lineD.Substring(1, lineD.Length - 2));
            }
            return true;
        }
    }
}
