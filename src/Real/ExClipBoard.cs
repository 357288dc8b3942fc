/*
 * Wraps Windows Forms clipboard calls so that each one is retried a set number of times before
 * giving up. Every public method creates a new private helper, stores its argument in a field, and
 * calls Base.Exec, which invokes the helper's Fnc until it returns true or the attempts run out. A
 * thrown exception counts as a failed attempt and is kept in pEx. Like the Clipboard class itself,
 * these calls need a single-threaded apartment thread, or every attempt throws.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace Real
{
    /// <summary>
    /// 拡張クリップボード
    /// </summary>
    public class ExClipBoard
    {
        public class Msg
        {
            public const string Copy = "クリップボードにコピーしました。";
        }
        /// <summary>
        /// クリップボードから文字列を取得する
        /// </summary>
        /// <param name="pEx">出力した例外</param>
        /// <param name="pTryCnt">再実行回数</param>
        /// <param name="pRetryDelay">再実行するまでの時間</param>
        public static string GetText(out Exception? pEx, int pTryCnt = 10, int pRetryDelay = 10)
        {
            // Returns an empty string when every attempt fails, which looks the same as a
            // clipboard holding no text.
            return new ClsGetText().Get(out pEx, pTryCnt, pRetryDelay);
        }
        /// <summary>
        /// クリップボードに文字列をセットする
        /// </summary>
        /// <param name="pText">文字列</param>
        /// <param name="pEx">出力した例外</param>
        /// <param name="pTryCnt">再実行回数</param>
        /// <param name="pRetryDelay">再実行するまでの時間</param>
        public static bool SetText(string pText, out Exception? pEx, int pTryCnt = 10, int pRetryDelay = 10)
        {
            return new ClsSetText().Set(pText, out pEx, pTryCnt, pRetryDelay);
        }
        /// <summary>
        /// クリップボードに文字列が含まれているか
        /// </summary>
        /// <param name="pEx">出力した例外</param>
        /// <param name="pTryCnt">再実行回数</param>
        /// <param name="pRetryDelay">再実行するまでの時間</param>
        public static bool ContainText(out Exception? pEx, int pTryCnt = 10, int pRetryDelay = 10)
        {
            // Fnc returns false when the clipboard holds no text, and Exec treats that as a failed
            // attempt. A clipboard without text therefore uses every retry and delay before false
            // comes back, with pEx null unless some attempt threw.
            return new ClsContainText().Contain(out pEx, pTryCnt, pRetryDelay);
        }
        /// <summary>
        /// クリップボードに画像をセットする
        /// </summary>
        /// <param name="pImage">画像</param>
        /// <param name="pEx">出力した例外</param>
        /// <param name="pTryCnt">再実行回数</param>
        /// <param name="pRetryDelay">再実行するまでの時間</param>
        public static bool SetImg(Image pImage, out Exception? pEx, int pTryCnt = 10, int pRetryDelay = 10)
        {
            return new ClsSetImg().Set(pImage, out pEx, pTryCnt, pRetryDelay);
        }
        private abstract class Base
        {
            protected abstract bool Fnc();
            protected bool Exec(out Exception? pEx, int pTryCnt, int pRetryDelay)
            {
                pEx = null;
                // A negative count is clamped to 0, and one is added for the first attempt: the
                // default 10 gives 11 attempts, and a negative value gives 1.
                if (pTryCnt < 0)
                {
                    pTryCnt = 0;
                }
                pTryCnt++;
                for (int i = 0; i < pTryCnt; i++)
                {
                    try
                    {
                        if (Fnc())
                        {
                            return true;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Only the latest exception is kept, and the loop goes on to the next
                        // attempt.
                        pEx = ex;
                    }
                    // The pause follows every failed attempt, including the last, so a full
                    // failure with the defaults sleeps 11 times for 10 ms each.
                    Thread.Sleep(pRetryDelay);
                }
                return false;
            }
        }
        private class ClsGetText : Base
        {
            string Text = "";
            protected override bool Fnc()
            {
                // The text is stored in a field because Fnc can only report success; Get reads the
                // field after Exec succeeds.
                Text = Clipboard.GetText();
                return true;
            }
            public string Get(out Exception? pEx, int pTryCnt, int pRetryDelay)
            {
                if (!Exec(out pEx, pTryCnt, pRetryDelay))
                {
                    return "";
                }
                return Text;
            }
        }
        private class ClsSetText : Base
        {
            string Text = "";
            protected override bool Fnc()
            {
                Clipboard.SetText(Text);
                return true;
            }
            public bool Set(string pText, out Exception? pEx, int pTryCnt, int pRetryDelay)
            {
                // The text must be in the field before Exec runs, since Fnc takes no arguments.
                Text = pText;
                return Exec(out pEx, pTryCnt, pRetryDelay);
            }
        }
        private class ClsContainText : Base
        {
            protected override bool Fnc()
            {
                return Clipboard.ContainsText();
            }
            public bool Contain(out Exception? pEx, int pTryCnt, int pRetryDelay)
            {
                return Exec(out pEx, pTryCnt, pRetryDelay);
            }
        }
        private class ClsSetImg : Base
        {
            Image? Image;
            protected override bool Fnc()
            {
                Clipboard.SetImage(Image);
                return true;
            }
            public bool Set(Image pImage, out Exception? pEx, int pTryCnt, int pRetryDelay)
            {
                // As in ClsSetText, the image is held in a field for Fnc to use on each attempt.
                Image = pImage;
                return Exec(out pEx, pTryCnt, pRetryDelay);
            }
        }
    }
}
