/* ロガー拡張
 * 
 * 
 */

namespace Real
{
    /// <summary>
    /// ロガー拡張
    /// </summary>
    public class LoggerEx : Logger
    {
        /// <summary>パスの後に付ける文字</summary>
        private readonly string Head;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="pPath">ログフォルダへのパス</param>
        /// <param name="pHead">パスの後に付ける文字</param>
        public LoggerEx(string pPath, string pHead) : base(pPath, 100, CharCodeKind.ShiftJis_CrLf, 100)
        {
            // The prefix is added in Add, so every line from this logger, including those from the
            // AddInfo and AddError helpers, carries it.
            this.Head = pHead;
        }

        /// <summary>
        /// 追加
        /// </summary>
        /// <param name="pLv">エラーレベル</param>
        /// <param name="pFilePath">PathFile</param>
        /// <param name="pLineNumber">行番号</param>
        /// <param name="pStr">テキスト</param>
        public override void Add(LoggerLv pLv, string pFilePath, int pLineNumber, string pStr)
        {
            // Head goes in front of the message text only, after the time, level and source
            // columns.
            base.Add(pLv, pFilePath, pLineNumber, Head + pStr);
        }
    }
}
