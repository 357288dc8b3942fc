/*
 * A form that starts a download only once it is shown and feeds the progress into its Bar. When
 * the download finishes, or fails to start, it passes the result and exception to the caller's
 * callback and then closes itself. The caller supplies the URL, the save path and the callback
 * through the constructor.
 */
using System;
using System.Windows.Forms;

namespace Real
{
    /// <summary>
    /// ファイルをダウンロードし、進捗をバーに表示する。終わったら結果を渡して閉じる。
    /// </summary>
    public class FrmDownLoadFile : Form
    {
        private readonly string Url;
        private readonly string SavePath;
        /// <summary>
        /// Called once with the success flag and the exception. Its int return value is ignored.
        /// </summary>
        private readonly Func<bool, Exception, int> Completed;

        public FrmDownLoadFile(string pUrl, string pSavePath, Func<bool, Exception, int> pCompleted)
        {
            InitializeComponent();
            Url = pUrl;
            SavePath = pSavePath;
            Completed = pCompleted;
        }

        private void FrmDownLoadFile_Shown(object sender, EventArgs e)
        {
            try
            {
                // 表示してから開始するので、完了と進捗はこのフォームのスレッドで呼ばれる
                new ToolWeb.DownLoadFile(Url, SavePath, DownloadCompleted, DownloadProgressChanged);
            }
            catch (Exception ex)
            {
                // A failure while starting takes the same path as a failed download, so the
                // callback still runs and the form still closes.
                DownloadCompleted(false, ex);
            }
        }

        private int DownloadProgressChanged(long pReceived, long pTotal)
        {
            // サイズが分からない（-1）場合は受信済みの量を最大とする
            Bar.MaxValue = pTotal < 0 ? pReceived : pTotal;
            Bar.Value = pReceived;
            return 0;
        }

        private int DownloadCompleted(bool pResult, Exception pEx)
        {
            Completed?.Invoke(pResult, pEx);
            Close();
            return 0;
        }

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

        private Real.Bar Bar;

        private void InitializeComponent()
        {
            this.Bar = new Real.Bar();
            ((System.ComponentModel.ISupportInitialize)(this.Bar)).BeginInit();
            this.SuspendLayout();
            // 
            // Bar
            // 
            this.Bar.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.Bar.Color = System.Drawing.Color.Lime;
            this.Bar.Location = new System.Drawing.Point(12, 12);
            this.Bar.Name = "Bar";
            this.Bar.Size = new System.Drawing.Size(300, 25);
            this.Bar.TabIndex = 0;
            this.Bar.TabStop = false;
            // 
            // FrmDownLoadFile
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(384, 50);
            this.Controls.Add(this.Bar);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmDownLoadFile";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ダウンロード";
            this.Shown += new System.EventHandler(this.FrmDownLoadFile_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.Bar)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
