/*
 * Lets the user pick one of nine ContentAlignment values from a small borderless form holding a
 * three-by-three grid of button-style radio buttons. It also maps each value to and from a
 * Japanese display name. Get builds the form at a given point or at the cursor, then pumps events
 * while Dsp is true. A button click stores that button's Tag in Result and clears Dsp, and focus
 * leaving the form clears Dsp with Result left null. Get then closes the form and returns Result.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Real
{
    /// <summary>
    /// 配置選択
    /// </summary>
    public class SelectAlign
    {
        /// <summary>
        /// ボタン
        /// </summary>
        private class Btn
        {
            /// <summary>横の数</summary>
            public const int CntX = 3;
            /// <summary>縦の数</summary>
            public const int CntY = 3;
            /// <summary>幅1</summary>
            public const int Width1 = 25;
            /// <summary>幅2</summary>
            public const int Width2 = 80;
            /// <summary>高さ</summary>
            public const int Height = 25;
            /// <summary>間隔</summary>
            public const int Sp = 5;
        }

        /// <summary>辞書</summary>
        private readonly Dictionary<ContentAlignment, string>
            Dictionary = new Dictionary<ContentAlignment, string>();
        /// <summary>フォーム</summary>
        private Form Form;
        /// <summary>表示有無</summary>
        private bool Dsp;
        /// <summary>取得結果</summary>
        private ContentAlignment? Result;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SelectAlign()
        {
            // ValToName indexes this dictionary directly, so an alignment without an entry makes
            // it throw KeyNotFoundException.
            Dictionary.Add(ContentAlignment.TopLeft, "上端左寄せ");
            Dictionary.Add(ContentAlignment.TopCenter, "上端中央");
            Dictionary.Add(ContentAlignment.TopRight, "上端右寄");
            Dictionary.Add(ContentAlignment.MiddleLeft, "中段左寄せ");
            Dictionary.Add(ContentAlignment.MiddleCenter, "中段中央");
            Dictionary.Add(ContentAlignment.MiddleRight, "中段右寄");
            Dictionary.Add(ContentAlignment.BottomLeft, "下端左寄せ");
            Dictionary.Add(ContentAlignment.BottomCenter, "下端中央");
            Dictionary.Add(ContentAlignment.BottomRight, "下端右寄");
        }

        /// <summary>
        /// 配置取得
        /// </summary>
        /// <param name="pAlign">配置</param>
        /// <param name="pLeft">Left</param>
        /// <param name="pTop">Top</param>
        /// <returns>取得した配置</returns>
        public ContentAlignment? Get(ContentAlignment? pAlign = null, int? pLeft = null, int? pTop = null)
        {
            // Resetting here makes a dismissal without a click return null rather than the value
            // from an earlier call.
            Result = null;
            int left, top;
            // Only pLeft is tested, so a caller giving pLeft must also give pTop, which is cast to
            // int as well.
            if (pLeft == null)
            {
                left = Cursor.Position.X;
                top = Cursor.Position.Y;
            }
            else
            {
                left = (int)pLeft;
                top = (int)pTop;
            }

            MakeForm(pAlign, left, top);
            // The caller is blocked here while messages keep flowing, which lets the buttons'
            // Click and LostFocus handlers run and clear Dsp.
            while (Dsp)
            {
                // 画面のイベントを処理              
                Application.DoEvents();
            }
            // Closing disposes this form; each call to Get builds a new one in MakeForm.
            Form.Close();
            return Result;
        }

        /// <summary>
        /// 辞書の値をテキストに変換
        /// </summary>
        /// <param name="pContentAlignment">配置</param>
        /// <returns>取得したテキスト</returns>
        public string ValToName(ContentAlignment pContentAlignment)
        {
            return Dictionary[pContentAlignment];
        }

        /// <summary>
        /// 辞書のテキストを値に変換
        /// </summary>
        /// <param name="pName">配置文字列</param>
        /// <returns>取得した配置</returns>
        public ContentAlignment NameToVal(string pName)
        {
            // A name not in the dictionary yields a default pair whose Key is the enum value 0,
            // which matches none of the nine entries, and no exception is thrown.
            return Dictionary
                .FirstOrDefault(x => x.Value == pName)
                .Key;
        }

        /// <summary>
        /// フォーム作成
        /// </summary>
        /// <param name="pAlign">配置</param>
        /// <param name="pLeft">Left</param>
        /// <param name="pTop">Top</param>
        private void MakeForm(ContentAlignment? pAlign, int pLeft, int pTop)
        {
            // フォーム作成
            Form = new Form
            { 
                StartPosition = FormStartPosition.Manual,
                FormBorderStyle = FormBorderStyle.None,
                Left = pLeft,
                Top = pTop,
                Width = 2 * Btn.Width1 + Btn.Width2 + 2 * Btn.Sp,
                Height = Btn.CntY * Btn.Height + (Btn.CntY - 1) * Btn.Sp,
            }; 

            // Rows are iy and columns ix. The outer columns are 25 px wide and the middle one 80,
            // so a row spans 25+5+80+5+25 = 140, the form width. Three 25 px rows with two 5 px
            // gaps give the 85 px form height.
            for (var iy = 0; iy < Btn.CntY; iy++)
            {
                // x restarts at each row and then advances by each button's width plus the 5 px
                // spacing.
                var x = 0;
                for (var ix = 0; ix < Btn.CntX; ix++)
                {
                    // 縦位置で横幅を変える
                    int Width;
                    // Columns 0 and 2 take the narrow width and any other column takes the wide
                    // one.
                    switch (ix)
                    {
                        case 0:
                        case 2:
                            Width = Btn.Width1;
                            break;
                        default:
                            Width = Btn.Width2;
                            break;
                    }

                    // ラジオボタン作成
                    var RdoB = new RadioButton
                    {
                        Left = x,
                        Top = (Btn.Height + Btn.Sp) * iy,
                        Width = Width,
                        Height = Btn.Height,
                        Tag = GetAlign(ix, iy),
                        Appearance = Appearance.Button,
                        Checked = pAlign == GetAlign(ix, iy)
                    };

                    // LostFocus ends the wait only when no control on the form still has focus, so
                    // moving between the grid's own buttons keeps it open.
                    RdoB.LostFocus += RdoBtnLostFocus;
                    RdoB.Click += RdoBtnClick;
                    Form.Controls.Add(RdoB);
                    // For example, the three buttons in a row start at x = 0, 30 and 115.
                    x += RdoB.Width + Btn.Sp;
                }
            }

            // ラジオボタンクリックでTrueにして制御開始する
            Dsp = true;
            // Show is modeless and returns at once, so the loop in Get does the waiting.
            Form.Show();
        }

        /// <summary>
        /// ラジオボタンのフォーカスが外れた時、
        /// </summary>
        /// <param name="sender">ボタンの情報</param>
        /// <param name="e">イベント情報</param>
        private void RdoBtnLostFocus(object sender, EventArgs e)
        {
            // フォーカスが外れてるか確認
            if (ToolControl.ExistFocus(Form) == false)
            {
                // ループを抜ける
                Dsp = false;
            }
        }

        /// <summary>
        /// ラジオボタンがクリックされた時
        /// </summary>
        /// <param name="sender">ボタンの情報</param>
        /// <param name="e">イベント情報</param>
        private void RdoBtnClick(object sender, EventArgs e)
        {
            // Every button's Tag was set from GetAlign in MakeForm, so this cast always finds a
            // ContentAlignment.
            Result = (ContentAlignment)((RadioButton)sender).Tag;

            // ループを抜ける
            Dsp = false;
        }

        /// <summary>
        /// 座標から配置を取得
        /// </summary>
        /// <param name="pX">X座標</param>
        /// <param name="pY">Y座標</param>
        /// <returns>配置</returns>
        private ContentAlignment GetAlign(int pX, int pY)
        {
            // pY picks the row and pX the column. Any index other than 0 or 1 falls to a default
            // branch, so index 2 maps to Bottom for rows and Right for columns.
            switch (pY)
            {
                case 0:
                    switch (pX)
                    {
                        case 0:
                            return ContentAlignment.TopLeft;
                        case 1:
                            return ContentAlignment.TopCenter;
                        default:
                            return ContentAlignment.TopRight;
                    }
                case 1:
                    switch (pX)
                    {
                        case 0:
                            return ContentAlignment.MiddleLeft;
                        case 1:
                            return ContentAlignment.MiddleCenter;
                        default:
                            return ContentAlignment.MiddleRight;
                    }
                default:
                    switch (pX)
                    {
                        case 0:
                            return ContentAlignment.BottomLeft;
                        case 1:
                            return ContentAlignment.BottomCenter;
                        default:
                            return ContentAlignment.BottomRight;
                    }
            }
        }
    }
}
