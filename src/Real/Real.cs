using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace Real
{
    /// <summary>
    /// Reads and writes one file in the encoding chosen by CharCodeKind. Methods return 0 on
    /// success or a negative Result code, and they report failures through the out exception rather
    /// than throwing.
    /// </summary>
    public class FileInOut : IDisposable
    {
        public void Dispose() { Close(); }

        private const char DoubleQuotationChar = '"';

        public readonly CharCode CharCode;

        private const string ErrMsgCrLf = "ファイル末尾に改行コードがありません。";
        //==============================================================================
        public class Result
        {
            public const int Exception = -1;
            public const int Eof = -2;
            public const int NoneCrLf = -3;
        }
        //------------------------------------------------------------------------------
        private readonly string Path;
        /// <summary>
        /// Opened lazily by the first read or write when built from a path. It stays open between
        /// calls, so successive reads continue where the last one stopped.
        /// </summary>
        private System.IO.Stream Stream;
        //==============================================================================
        public FileInOut(string pPath, CharCodeKind pCharCodeKind = CharCodeKind.ShiftJis_CrLf)
        {
            Path = pPath;
            CharCode = Real.CharCode.Get(pCharCodeKind);
        }
        //------------------------------------------------------------------------------
        public FileInOut(System.IO.Stream pStream, CharCodeKind pCharCodeKind = CharCodeKind.ShiftJis_CrLf)
        {
            Stream = pStream;
            CharCode = Real.CharCode.Get(pCharCodeKind);
        }
        //------------------------------------------------------------------------------
        ~FileInOut()
        {
            // 呼出し元のストリームは閉じない
            if (Path != null) { Dispose(); }
        }
        //==============================================================================
        public int ReadByte(out byte pResult, out Exception pEx)
        {
            pResult = 0;
            pEx = null;

            try
            {
                if (Stream == null)
                {
                    Stream = new System.IO.FileStream(Path,
                                           System.IO.FileMode.Open,
                                           System.IO.FileAccess.Read);

                }
                int ret = Stream.ReadByte();
                // Stream.ReadByte gives -1 at end of stream. That case is checked before the cast,
                // because (byte)-1 would read as 255.
                if (ret < 0) { return Result.Eof; }
                pResult = (byte)ret;
            }
            catch (Exception ex)
            {
                pEx = ex;
                return Result.Exception;
            }

            return 0;
        }
        //------------------------------------------------------------------------------
        public int ReadLine(out string pResult, out Exception pEx, bool pDoubleQuotation = false, bool pNoneCrLf = false)
        {
            pResult = "";
            int ret;

            byte[] data;
            ret = ReadLine(out data, out pEx, pDoubleQuotation, pNoneCrLf);
            if (ret != 0) { return ret; }

            pResult = CharCode.BytesToStr(data);
            return 0;
        }
        //------------------------------------------------------------------------------
        public int ReadLine(out byte[] pResult, out Exception pEx, bool pDoubleQuotation = false, bool pNoneCrLf = false)
        {

            pResult = null;

            List<byte> bytes = new List<byte>();
            bool inDQ = false;
            bool readEOF = false;

            while (true)
            {

                byte work;
                int ret = ReadByte(out work, out pEx);
                if (ret == Result.Eof)
                {
                    // Reaching end of file on an empty buffer is a normal end of data, not a
                    // missing line break.
                    if (bytes.Count == 0) { return Result.Eof; }
                    // With pNoneCrLf, a last line without a terminator is returned as-is.
                    // Otherwise pResult stays null and the bytes read so far are dropped.
                    if (pNoneCrLf) { readEOF = true; break; }
                    pEx = new Exception(ErrMsgCrLf);
                    return Result.NoneCrLf;
                }
                else
                {
                    if (ret != 0) { return ret; }
                }

                // Every quote byte flips the state, so a doubled quote inside a quoted field flips
                // twice and leaves it unchanged.
                if (work == DoubleQuotationChar) { inDQ = !inDQ; }
                bytes.Add(work);

                if (pDoubleQuotation)
                {
                    if (inDQ) { continue; }
                }

                if (EndIsCrLf(bytes))
                {
                    break;
                }

            }

            // Only a line ended by the terminator has it at the tail. A line cut off by end of
            // file has nothing to strip.
            if (!readEOF)
            {
                bytes.RemoveRange(bytes.Count - CharCode.CrLfB.Length, CharCode.CrLfB.Length);
            }


            pResult = bytes.ToArray();

            return 0;

        }
        //------------------------------------------------------------------------------
        public int WriteLine(bool pAppend, string pLine, out Exception pEx)
        {
            return WriteLine(pAppend, CharCode.StrToBytes(pLine), out pEx);

        }
        //------------------------------------------------------------------------------
        public int WriteLine(bool pAppend, byte[] pData, out Exception pEx)
        {

            return Write(pAppend, pData, true, out pEx);

        }
        //------------------------------------------------------------------------------
        public int Write(bool pAppend, string pLine, bool pCrLf, out Exception pEx)
        {
            return Write(pAppend, CharCode.StrToBytes(pLine), pCrLf, out pEx);

        }
        //------------------------------------------------------------------------------
        public int Write(bool pAppend, byte[] pData, bool pCrLf, out Exception pEx)
        {
            pEx = null;

            try
            {

                // A non-append write on a path closes any open stream and reopens with Create,
                // which truncates the file. Later appends reuse that stream, so write with false
                // first and true after. A caller's stream is kept and written at its position.
                if (!pAppend && Path != null)
                {
                    Close();
                }

                if (Stream == null)
                {
                    Stream = new System.IO.FileStream(Path,
                                           pAppend ? System.IO.FileMode.Append : System.IO.FileMode.Create,
                                           System.IO.FileAccess.Write);

                }


                // Null data is allowed, so WriteLine(..., null) writes just the terminator.
                if (pData != null)
                {
                    Stream.Write(pData, 0, pData.Length);
                }

                if (pCrLf)
                {
                    Stream.Write(CharCode.CrLfB, 0, CharCode.CrLfB.Length);
                }



            }
            catch (Exception ex)
            {
                pEx = ex;
                return Result.Exception;
            }

            return 0;
        }
        //------------------------------------------------------------------------------
        public long GetFileSize(out Exception pEx)
        {
            pEx = null;
            try
            {
                return new System.IO.FileInfo(Path).Length;
            }
            catch (Exception ex)
            {
                pEx = ex;
            }

            // -1 cannot be a real length, so it signals failure.
            return -1;


        }
        //------------------------------------------------------------------------------
        private void Close()
        {

            if (Stream != null)
            {
                Stream.Close();
                Stream = null;
            }
        }
        //------------------------------------------------------------------------------
        private bool EndIsCrLf(List<byte> pBytes)
        {

            byte[] crlf = CharCode.CrLfB;

            // Compares the tail with the terminator byte by byte. For example, with a 2-byte
            // terminator and 5 bytes collected, indices 3 and 4 are checked.
            if (pBytes.Count < crlf.Length) { return false; }

            for (int i = 0; i < crlf.Length; ++i)
            {
                if (crlf[i] != pBytes[pBytes.Count - crlf.Length + i]) { return false; }
            }
            return true;
        }


        //------------------------------------------------------------------------------



    }
    //==============================================================================
    /// <summary>
    /// VBのMsgBoxでハマったので・・
    /// </summary>
    public class MsgBox : Form
    {
        private const int BtnLeft = 25;
        private const int BtnTop = 10;
        private const int BtnSep = 10;

        private readonly Dictionary<Button, DialogResult> Buttons = new Dictionary<Button, DialogResult>();
        //------------------------------------------------------------------------------
        public MsgBox(Control pParent, string pMsg, Label pLblDsp = null, MessageBoxButtons pMessageBoxButtons = MessageBoxButtons.OK)
        {
            InitializeComponent();

            DialogResult = System.Windows.Forms.DialogResult.None;

            // The message sets the form width first. The buttons are centred against that width,
            // and the position is set last, once the size is final.
            SetMsg(pParent, pMsg);

            MakeButton(pMessageBoxButtons);

            ToolForm.SetFormPos(this, pParent);

            if (pLblDsp != null) { pLblDsp.Text = pMsg; }

        }
        //------------------------------------------------------------------------------
        private void SetMsg(Control pParent, string pMsg)
        {

            // With no parent there is no width limit. The whole text is measured once on the
            // hidden label, and the form takes that width.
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
                    if (width > pParent.Width && LblDmy.Text.Length > 1)
                    {
                        LblDmy.Text = "";
                        LblMsg.Text += "\n";
                        Height += LblDmy.Height;
                    }
                    else
                    {
                        // Width only grows, so it ends up fitting the widest line.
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
            // Label width plus the message margin on both sides plus 10. For example, 200 + 10*2 +
            // 10 = 230.
            return LblDmy.Width + LblMsg.Left * 2 + 10;
        }
        //------------------------------------------------------------------------------
        private void MakeButton(MessageBoxButtons pMessageBoxButtons)
        {
            Button prev = null;

            // Buttons are laid out left to right in the order Yes, No, OK, Cancel.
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

            // Right edge of the last button plus one gap plus the left margin. For example, two
            // 75-wide buttons at 25 and 110 give 195 + 25 = 220.
            int neeWidth = GetNextLeft(prev) + BtnLeft;

            if (Width < neeWidth)
            {
                Width = neeWidth;
                return;
            }

            // The spare width is split evenly, which centres the button row. For example, a width
            // of 300 with 220 needed shifts every button by 40.
            int dif = (Width - neeWidth) / 2;

            foreach (KeyValuePair<Button, DialogResult> wk in Buttons)
            {
                wk.Key.Left += dif;
            }


        }
        //------------------------------------------------------------------------------
        private void MakeButtonOne(string pText, DialogResult pDialogResult, ref Button pButtonPrev)
        {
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
            // Setting DialogResult on a modal form closes it with that result.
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
