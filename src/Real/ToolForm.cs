/*
 * Windows Forms helpers. SetTabIndex numbers controls in reading order, GetMousePos and SetFormPos
 * handle cursor and form positions, and Enable holds a form in a busy state for the length of a
 * using block. Enable disables every control and leaves only an optional Stop button and its chain
 * of parents clickable. A click on that button becomes a flag that long loops poll through
 * IsClickBtnStop, and Dispose restores the earlier enabled states.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Real
{
    public class ToolForm
    {
        public static void SetTabIndex(Form pForm, int pTopDif = 5, int pSep = 1)
        {
            int tabIndex = 0;
            // One counter runs through the whole tree. Numbers rise by pSep, and a container's
            // children are numbered only after every control at its own level.
            SetTabIndex(pForm, pTopDif, ref tabIndex, pSep);
        }

        static void SetTabIndex(Control pControl, int pTopDif, ref int pTabIndex, int pSep)
        {
            List<Control> lControl = new List<Control>();
            foreach (Control ctrl in pControl.Controls)
            {
                lControl.Add(ctrl);
            }

            // Sorting by Top first lets the loop below group consecutive controls into rows.
            lControl.Sort((Control x, Control y) => { return x.Top - y.Top; });

            for (int i = 0; i < lControl.Count;)
            {
                List<Control> lX = new List<Control>();
                // A control joins the current row while its Top minus pTopDif is at most the
                // previous control's Top, so rows chain. With pTopDif 5, Tops 10, 14 and 18 form
                // one row, and 30 starts the next.
                for (int Top = int.MaxValue; i < lControl.Count && lControl[i].Top - pTopDif <= Top; i++)
                {
                    Top = lControl[i].Top;
                    lX.Add(lControl[i]);
                }

                if (lX.Count < 1)
                {
                    break;
                }

                // Within a row, numbering runs from left to right.
                lX.Sort((Control x, Control y) => { return x.Left - y.Left; });
                foreach(Control ctrl in lX)
                {
                    ctrl.TabIndex = pTabIndex;
                    pTabIndex += pSep;
                }
            }

            foreach(Control ctrl in pControl.Controls)
            {
                SetTabIndex(ctrl, pTopDif, ref pTabIndex, pSep);
            }
        }

        public static Point GetMousePos(Form pForm)
        {
            // Converts the cursor's screen position into pForm's client coordinates.
            return pForm.PointToClient(Cursor.Position);
        }

        public static void SetFormPos(Form pForm, Control pBase)
        {
            if (pBase != null)
            {
                pForm.StartPosition = FormStartPosition.Manual;
                // Centers pForm over pBase using pBase's own Left and Top. A base 800 wide at Left
                // 100 and a form 400 wide give Left 300. A null pBase leaves the position
                // unchanged.
                pForm.Left = pBase.Left + (pBase.Width - pForm.Width) / 2;
                pForm.Top = pBase.Top + (pBase.Height - pForm.Height) / 2;
            }
        }

        //  ボタン押下時の待ち時間（Stop以外の機能が全て使えない）
        public class Enable : IDisposable
        {
            readonly Form Form;
            readonly Button BtnStop;
            readonly string StopMsg;
            //  待ちの前から無効なコントロール
            readonly List<Control> Disabled = new List<Control>();

            public Enable(Form pForm = null, Button pBtnStop = null, string pStopMsg = "")
            {
                Form = pForm;
                BtnStop = pBtnStop;
                StopMsg = pStopMsg;

                // With a null form no handler is attached. IsClickBtnStop then only reflects the
                // button's existing Enabled state.
                if (Form == null)
                {
                    return;
                }
                Form.Cursor = Cursors.WaitCursor;

                Set(Form, false);
                // The form itself is re-enabled so that the Stop button inside it can still
                // receive clicks.
                Form.Enabled = true;
                if (BtnStop != null)
                {
                    //  パネル等の中にあるStopボタンも押せるよう、親コントロールも有効にする
                    for (Control Control = BtnStop; Control != null; Control = Control.Parent) { Control.Enabled = true; }
                    BtnStop.Click += BtnStop_Click;
                }
            }

            public bool IsClickBtnStop()
            {
                if (BtnStop == null)
                {
                    return false;
                }
                //  再描画を実行（強制的に中断するのですが・・・）
                Application.DoEvents();

                // The click handler disables the button, so a disabled button is the stop signal.
                return !BtnStop.Enabled;
            }

            public void Dispose()
            {
                if (Form == null)
                {
                    return;
                }

                if (BtnStop != null)
                {
                    BtnStop.Click -= BtnStop_Click;
                    // Set then re-enables every control not recorded in Disabled. A Stop button
                    // that was disabled before the wait therefore ends disabled, while one that
                    // was enabled ends enabled again.
                    BtnStop.Enabled = false;
                }
                Set(Form, true);
                Form.Cursor = Cursors.Default;
            }

            void Set(Control pControl, bool pEnable)
            {
                foreach (Control Control in pControl.Controls)
                {
                    // Children are handled before their parent, because a control under a disabled
                    // parent already reads Enabled as false.
                    Set(Control, pEnable);
                }
                //  待ちの前から無効なコントロールは、有効に戻さない
                if (!pEnable && !pControl.Enabled) { Disabled.Add(pControl); }
                pControl.Enabled = pEnable && !Disabled.Contains(pControl);
            }

            //  btnStop が押下されたとき
            private void BtnStop_Click(object sender, EventArgs e)
            {
                if (StopMsg != "")
                {
                    if (MessageBox.Show(StopMsg, "", MessageBoxButtons.OKCancel) != DialogResult.OK)
                    {
                        return;
                    }
                }
                // Disabling the button both blocks repeat clicks and raises the flag that
                // IsClickBtnStop reads.
                BtnStop.Enabled = false;
            }
        }
    }
}
