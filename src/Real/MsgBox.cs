/*
 * Shows a message dialog that sizes itself to its text and lays out a row of buttons, each tied to
 * a DialogResult. The constructor must run SetMsg before MakeButton, because MakeButton centres
 * the buttons within the Width that SetMsg has already set. ToolForm.SetFormPos then places the
 * form against the parent, and the message is also copied to an optional label. A button click
 * sets DialogResult from the Buttons map, which closes the form when it is shown with ShowDialog.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Real
{
    /// <summary>
    /// VBのMsgBoxでハマったので・・
    /// </summary>
    public class MsgBox : Form
    {
        /// <summary>
        /// Pixel offsets for button layout: the left margin of the first button, the top within
        /// PnlButton, and the gap between buttons.
        /// </summary>
        private const int BtnLeft = 25;
        private const int BtnTop = 10;
        private const int BtnSep = 10;

        /// <summary>
        /// Maps each created button to the result it returns; BtnClick looks the clicked button up
        /// here.
        /// </summary>
        private readonly Dictionary<Button, DialogResult> Buttons = new Dictionary<Button, DialogResult>();
        //------------------------------------------------------------------------------
        public MsgBox(Control pParent, string pMsg, Label pLblDsp = null, MessageBoxButtons pMessageBoxButtons = MessageBoxButtons.OK)
        {
            InitializeComponent();

            // Starts with None so that closing the form without a button click does not report a
            // button's result.
            DialogResult = System.Windows.Forms.DialogResult.None;

            SetMsg(pParent, pMsg);

            MakeButton(pMessageBoxButtons);

            ToolForm.SetFormPos(this, pParent);

            if (pLblDsp != null) { pLblDsp.Text = pMsg; }

        }
        //------------------------------------------------------------------------------
        private void SetMsg(Control pParent, string pMsg)
        {

            // With no parent there is no width limit: the whole message is measured once in the
            // hidden label and shown unwrapped.
            if (pParent == null)
            {
                LblDmy.Text = pMsg;
                Width = GetWidth();
                LblDmy.Text = "";
                LblMsg.Text = pMsg;
                return;
            }

            LblDmy.Text = "";
            LblMsg.Text = "";
            foreach (char ch in pMsg)
            {
                // Adds the character to the hidden AutoSize label to measure the current line. If
                // that makes a line of several characters wider than the parent, it starts a new
                // line, adds one line height, and measures the same character again.
                while (true)
                {

                    LblDmy.Text += ch.ToString();

                    int width = GetWidth();
                    // A lone character is never wrapped, even if it is wider than the parent, so
                    // the loop always ends. Example: the parent is 200 wide and "ab" measures 210,
                    // so "b" starts a new line.
                    if (width > pParent.Width && LblDmy.Text.Length > 1)
                    {
                        LblDmy.Text = "";
                        LblMsg.Text += "\n";
                        Height += LblDmy.Height;
                    }
                    else
                    {
                        if (Width < width) { Width = width; }
                        break;
                    }

                }
                LblMsg.Text += ch.ToString();
            }
        }
        //------------------------------------------------------------------------------
        private int GetWidth()
        {
            // Text width plus the label's left margin on both sides plus 10. Example: LblMsg.Left
            // 10 and a text width of 100 give 130.
            return LblDmy.Width + LblMsg.Left * 2 + 10;
        }
        //------------------------------------------------------------------------------
        private void MakeButton(MessageBoxButtons pMessageBoxButtons)
        {
            Button prev = null;

            // Buttons are added in the order Yes, No, OK, Cancel. Any value other than these four
            // combinations adds no buttons.
            if (pMessageBoxButtons == MessageBoxButtons.YesNo || pMessageBoxButtons == MessageBoxButtons.YesNoCancel)
            {
                MakeButtonOne("はい", DialogResult.Yes, ref prev);
                MakeButtonOne("いいえ", DialogResult.No, ref prev);
            }

            if (pMessageBoxButtons == MessageBoxButtons.OK || pMessageBoxButtons == MessageBoxButtons.OKCancel)
            {
                MakeButtonOne("OK", System.Windows.Forms.DialogResult.OK, ref prev);
            }

            if (pMessageBoxButtons == MessageBoxButtons.OKCancel || pMessageBoxButtons == MessageBoxButtons.YesNoCancel)
            {
                MakeButtonOne("キャンセル", DialogResult.Cancel, ref prev);
            }

            // The right edge of the last button, plus one gap and the left margin. Example: two
            // buttons 75 wide sit at 25 and 110, so this gives 110 + 75 + 10 + 25 = 220.
            int needWidth = GetNextLeft(prev) + BtnLeft;

            if (Width < needWidth)
            {
                Width = needWidth;
                return;
            }

            // Shifts every button by half the spare width. Example: Width 300 and needWidth 220
            // give a shift of 40.
            int dif = (Width - needWidth) / 2;

            foreach (KeyValuePair<Button, DialogResult> wk in Buttons)
            {
                wk.Key.Left += dif;
            }


        }
        //------------------------------------------------------------------------------
        private void MakeButtonOne(string pText, DialogResult pDialogResult, ref Button pButtonPrev)
        {
            // Each new button is placed after the previous one, and the ref parameter is advanced
            // so the next call continues the row.
            Button button = new Button() { Text = pText, Left = GetNextLeft(pButtonPrev), Top = BtnTop };
            PnlButton.Controls.Add(button);
            button.Click += BtnClick;
            Buttons.Add(button, pDialogResult);
            pButtonPrev = button;
        }
        //------------------------------------------------------------------------------
        private int GetNextLeft(Button pButtonPrev)
        {

            if (pButtonPrev != null)
            {
                return pButtonPrev.Left + pButtonPrev.Width + BtnSep;
            }
            else
            {
                return BtnLeft;
            }

        }
        //------------------------------------------------------------------------------
        private void BtnClick(object sender, EventArgs e)
        {
            DialogResult = Buttons[sender as Button];
        }
        //------------------------------------------------------------------------------
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 

        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Panel PnlButton;
        private System.Windows.Forms.Label LblMsg;
        /// <summary>
        /// Hidden AutoSize label used only to measure text width. SetMsg clears it after use.
        /// </summary>
        private System.Windows.Forms.Label LblDmy;

        private void InitializeComponent()
        {
            this.PnlButton = new System.Windows.Forms.Panel();
            this.LblMsg = new System.Windows.Forms.Label();
            this.LblDmy = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // PnlButton
            // 
            this.PnlButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.PnlButton.BackColor = System.Drawing.SystemColors.Control;
            this.PnlButton.Location = new System.Drawing.Point(0, 60);
            this.PnlButton.Name = "PnlButton";
            this.PnlButton.Size = new System.Drawing.Size(124, 42);
            this.PnlButton.TabIndex = 0;
            // 
            // LblMsg
            // 
            this.LblMsg.AutoSize = true;
            this.LblMsg.Location = new System.Drawing.Point(10, 25);
            this.LblMsg.Name = "LblMsg";
            this.LblMsg.Size = new System.Drawing.Size(35, 12);
            this.LblMsg.TabIndex = 0;
            this.LblMsg.Text = "label1";
            // 
            // LblDmy
            // 
            this.LblDmy.AutoSize = true;
            this.LblDmy.Location = new System.Drawing.Point(10, 10);
            this.LblDmy.Name = "LblDmy";
            this.LblDmy.Size = new System.Drawing.Size(26, 12);
            this.LblDmy.TabIndex = 1;
            this.LblDmy.Text = "dmy";
            this.LblDmy.Visible = false;
            // 
            // MsgBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(124, 101);
            this.Controls.Add(this.LblDmy);
            this.Controls.Add(this.LblMsg);
            this.Controls.Add(this.PnlButton);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MsgBox";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
