using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Real
{
    /// <summary>
    /// logger
    /// </summary>
    public class Logger
    {
        /// <summary>ログフォルダ名書式</summary>
        private const string NameFormat = "yyyyMMdd";
        /// <summary>行数</summary>
        private const int LNoDCnt = 4;
        /// <summary>単語区切り</summary>
        private const String Delimiter = "\t";

        /// <summary>ログフォルダパス</summary>
        private readonly string DirPath;
        /// <summary>キューデータ格納</summary>
        private readonly Queue<string> Queue = new Queue<string>();
        /// <summary>ログデータ掃き出しトータル数</summary>
        private readonly int MaxCnt;
        /// <summary>文字コード</summary>
        private readonly CharCodeKind CharCodeKind;
        /// <summary>ログファイル保存日数</summary>
        private readonly int DelDay;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="pDirPath">ログファイル保存先</param>
        /// <param name="pMaxCnt">ログデータ掃き出しトータル数</param>
        /// <param name="pCharCodeKind">文字コード</param>
        /// <param name="pDelDay">ログファイル保存日数</param>
        public Logger(string pDirPath, int pMaxCnt = 100, CharCodeKind pCharCodeKind = CharCodeKind.ShiftJis_CrLf, int pDelDay = 100)
        {
            // 引数格納
            DirPath = pDirPath;
            // Values are stored as given; a MaxCnt of zero or less makes the trim loop in Add
            // empty the queue on every call, and DelDay is subtracted from today when old files
            // are removed.
            MaxCnt = pMaxCnt;
            CharCodeKind = pCharCodeKind;
            DelDay = pDelDay;

            // 保存先が無い場合、作る
            if (ToolFile.IsDirectory(DirPath, out var _) == false)
            {
                // The result is discarded, so a folder that cannot be created only shows up later,
                // when Flush fails to write into it and returns false.
                ToolFile.MakeDirectory(DirPath, out var _);
            }
        }

        /// <summary>
        /// 追加
        /// </summary>
        /// <param name="pLv">エラーレベル</param>
        /// <param name="pFilePath">PathFile</param>
        /// <param name="pLineNumber">行番号</param>
        /// <param name="pStr">テキスト</param>
        public virtual void Add(LoggerLv pLv, string pFilePath, int pLineNumber, string pStr)
        {
            // キューに格納できる上限まで減らす
            while (Queue.Count >= MaxCnt)
            {
                // Oldest lines are dropped first, so at most MaxCnt lines are held; with the
                // default 100, the 101st Add removes the first line before queuing its own.
                Queue.Dequeue();
            }

            var Str = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");    //時刻            
            Str += Delimiter + GetLvName(pLv);                          //レベル
            Str += Delimiter;
            // The line number is padded to four characters so the columns line up; line 7 becomes
            // "   7" and 12345 keeps all five digits.
            Str += pFilePath + "(" + pLineNumber.ToString().PadLeft(LNoDCnt) + ")";    //ファイル
            Str += Delimiter + pStr;
            // Lines only stay in memory here; nothing reaches disk until Flush runs.
            Queue.Enqueue(Str);  // 追加
        }

        /// <summary>
        /// ログフォルダに出力
        /// </summary>
        /// <returns>成功/失敗</returns>
        public bool Flush(out Exception pEx)
        {
            // 書込に失敗した時の例外
            pEx = null;

            // 古いファイルを削除
            DelOldFile(DelDay);

            // The file is named from the same yyyyMMdd pattern that DelOldFile parses back, so
            // changing NameFormat changes both the file name and which files count as old.
            var FilePath = DirPath + @"\" + DateTime.Now.ToString(NameFormat) + ".log";   // ファイルパス

            using (var FileInOut = new FileInOut(FilePath, CharCodeKind))
            {
                while (Queue.Count > 0)
                {
                    var Str = Queue.Dequeue();
                    if (FileInOut.WriteLine(true, Str, out var ex) != 0)
                    {
                        pEx = ex;
                    }
                }
            }
            // Every queued line is dequeued even if writing it fails, so the queue is always empty
            // afterwards; a failed write makes the result false.
            return pEx == null;
        }

        /// <summary>
        /// ログを追加し、ファイルに掃き出し
        /// </summary>
        /// <param name="pStr"></param>
        /// <param name="pFilePath"></param>
        /// <param name="pLineNumber"></param>
        public void AddError(string pStr, [CallerFilePath] string pFilePath = "", [CallerLineNumber] int pLineNumber = 0)
        {
            // ログを保存
            Add(LoggerLv.Error, pFilePath, pLineNumber, pStr);
            // Every error is written to disk straight away, together with any Info lines queued
            // before it.
            if (Flush(out var ex) == false)
            {
                MessageBox.Show(ex.Message + " : " + pStr);
            }

        }

        /// <summary>
        /// イベント開始時のログを記録
        /// </summary>
        /// <param name="pFilePath"></param>
        /// <param name="pLineNumber"></param>
        /// <param name="pMethod"></param>
        public void AddInfoEventStart(
            [CallerFilePath] string pFilePath = "",
            [CallerLineNumber] int pLineNumber = 0,
            [CallerMemberName] string pMethod = "")
        {
            Add(LoggerLv.InfoEve, pFilePath, pLineNumber, "EventStart " + pMethod);
        }

        /// <summary>
        /// 関数開始時のログを記録
        /// </summary>
        /// <param name="pFilePath"></param>
        /// <param name="pLineNumber"></param>
        /// <param name="pMethod"></param>
        public void AddInfoFncStart(
                [CallerFilePath] string pFilePath = "",
                [CallerLineNumber] int pLineNumber = 0,
                [CallerMemberName] string pMethod = "")
        {
            Add(LoggerLv.InfoFnc, pFilePath, pLineNumber, "FncStart " + pMethod);
        }

        /// <summary>
        /// 関数終了時のログを記録
        /// </summary>
        /// <param name="pFilePath"></param>
        /// <param name="pLineNumber"></param>
        /// <param name="pMethod"></param>
        public void AddInfoFncEnd(
           [CallerFilePath] string pFilePath = "",
           [CallerLineNumber] int pLineNumber = 0,
           [CallerMemberName] string pMethod = "")
        {
            Add(LoggerLv.InfoFnc, pFilePath, pLineNumber, "FncEnd " + pMethod);
        }

        /// <summary>
        /// デバックログを記録
        /// </summary>
        /// <param name="pStr"></param>
        /// <param name="pFilePath"></param>
        /// <param name="pLineNumber"></param>
        public void AddDebug(
            string pStr,
            [CallerFilePath] string pFilePath = "",
            [CallerLineNumber] int pLineNumber = 0)
        {
            Add(LoggerLv.Debug, pFilePath, pLineNumber, pStr);
        }

        /* privateメソッド==========================================================*/

        /// <summary>
        /// ログレベルをテキストだったら格納
        /// </summary>
        /// <param name="pLv">ログレベル</param>
        /// <returns>成功/失敗</returns>
        private string GetLvName(LoggerLv pLv)
        {
            // An unknown level falls through and leaves the label empty, which gives "[]".
            var Str = "";
            switch (pLv)
            {
                case LoggerLv.Error:
                    Str = "Error  ";
                    break;
                case LoggerLv.Warn:
                    Str = "Warn   ";
                    break;
                case LoggerLv.InfoEve:
                    Str = "InfoEve";
                    break;
                case LoggerLv.InfoFnc:
                    Str = "InfoFnc";
                    break;
                case LoggerLv.Debug:
                    Str = "Debug  ";
                    break;
                default:
                    break;
            }
            // Each label is padded to seven characters, so "[Error  ]" is as wide as "[InfoEve]".
            return "[" + Str +"]";
        }

        /// <summary>
        /// ファイル保存先フォーマットから、数値を取得
        /// </summary>
        /// <param name="pStr">取得するフォルダ名/ファイル名</param>
        /// <param name="pChar">パーツフォーマット文字</param>
        /// <returns>数値</returns>
        private int GetFormatPart(string pStr, char pChar)
        {
            // A name shorter than the pattern, such as "a.log", cannot be parsed and returns -1.
            if (pStr.Length < NameFormat.Length)
            {
                return -1;
            }

            // パーツ文字格納
            var n = "";
            for (var ii = 0; ii < NameFormat.Length; ii++)
            {
                if (NameFormat[ii] == pChar)
                {
                    // Characters are taken from the positions where the pattern holds pChar; for
                    // "20240315.log" and 'M' these are positions 4 and 5, giving "03", which is 3.
                    n += pStr[ii].ToString();
                }
            }

            // 数値変換(失敗したら-1とする)
            if (int.TryParse(n, out var Val) == false)
            {
                // -1 makes the DateTime constructor in DelOldFile throw, so that file is skipped.
                Val = -1;
            }
            return Val;
        }

        /// <summary>
        /// ログフォルダ内の古いログを消去
        /// </summary>
        /// <param name="pDay">消去日数</param>
        /// <returns>成功/失敗</returns>
        private bool DelOldFile(int pDay)
        {
            // With the default of 100 days, when run on the 101st day after a file's date, that
            // file is on or before DelDate and is deleted.
            var DelDate = DateTime.Now.Date.AddDays(-pDay); // 消去日
            var Result = true;                              // 成功/失敗

            string[] FilePaths;
            try
            {
                // ログフォルダ内のファイルパス名を取得
                FilePaths = Directory.GetFiles(DirPath);
            }
            catch
            {                
                // If the folder cannot be listed, nothing is deleted and Flush still goes on to
                // write.
                return false;
            }

            // 古いログを消去
            foreach (var FilePath in FilePaths)
            {
                // ファイル名を取得
                var FileName = Path.GetFileName(FilePath);

                var y = GetFormatPart(FileName, 'y');  //年取得
                var M = GetFormatPart(FileName, 'M');  //月取得
                var d = GetFormatPart(FileName, 'd');  //日取得

                DateTime Date;
                try
                {
                    // Any file in the folder whose name does not start with a valid date throws
                    // here and is kept.
                    Date = new DateTime(y, M, d);
                }
                catch
                {
                    continue;
                }

                // The cutoff is inclusive: a file dated exactly DelDate is removed.
                if (Date <= DelDate)
                {
                    try
                    {
                        File.Delete(FilePath);
                    }
                    catch
                    {
                        // One failed delete does not stop the others; it only makes the result
                        // false.
                        Result = false;
                    }
                }
            }
            return Result;
        }        
    }
}
