/*
 * A dialog that asks whether to update. It shows the version of the file at the given path, then
 * one label for each line the history data returns for that version, then the newest version from
 * the history data. The result is OK only when the update button is pressed. Each history line
 * makes the form 17 pixels taller, and the group box, which is anchored on all four sides, and the
 * bottom-anchored buttons follow that growth.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Updater
{
    public class FrmConfirm : Form
    {
        private GroupBox GrpDetail;
        private Label LblVersion;
        private Label label1;
        private Button BtnCancel;
        private Button BtnUpdate;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FrmConfirm(HistoryData pHistoryData, string pPath)
        {
            InitializeComponent();
            // The detail group stays hidden unless both the newest version and the file's own
            // version are read, so a failed read leaves only the question and the buttons.
            GrpDetail.Visible = false;

            if (pHistoryData.GetMaxVersion(out int maxMajor, out int maxMinor, out int maxBuildNo, out int maxPrivateNo)) {
                string verMax = maxMajor.ToString() + "." + maxMinor.ToString() + "." + maxBuildNo.ToString() + "." + maxPrivateNo.ToString();
                if (Real.ToolSys.GetFileVersion(out int nowMajor, out int nowMinor, out int nowBuildNo, out int nowPrivateNo, out Exception ex, pPath)) {
                    LblVersion.Text += nowMajor.ToString() + "." + nowMinor.ToString() + "." + nowBuildNo.ToString() + "." + nowPrivateNo.ToString();
                    // The added labels start at 40, below LblVersion at 20 inside the group. With
                    // three history lines they sit at 40, 57 and 74, and the form grows by 51.
                    int y = 40;
                    foreach (string s in pHistoryData.GetLines(nowMajor, nowMinor, nowBuildNo, nowPrivateNo)) {
                        var label = new Label() {
                            Text = s,
                            Left = 10,
                            Top = y,
                            AutoSize = true
                        };
                        y += 17;
                        this.Height += 17;

                        GrpDetail.Controls.Add(label);
                    }
                    // LblVersion already ends with the current version at this point, so this
                    // append gives "current -> newest".
                    LblVersion.Text += " -> " + verMax;
                    GrpDetail.Visible = true;
                }
            }
        }
        /// <summary>
        /// 更新ボタンが押された。
        /// </summary>
        private void BtnUpdate_Click(object sender, EventArgs e) => this.DialogResult = DialogResult.OK;
        /// <summary>
        /// キャンセルボタンが押された。
        /// </summary>
        private void BtnCancel_Click(object sender, EventArgs e) => this.Close();
        /// <summary>
        /// 使用しているリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージリソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Windows フォーム デザイナで生成されたコード
        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent() {
            this.GrpDetail = new System.Windows.Forms.GroupBox();
            this.LblVersion = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.BtnCancel = new System.Windows.Forms.Button();
            this.BtnUpdate = new System.Windows.Forms.Button();
            this.GrpDetail.SuspendLayout();
            this.SuspendLayout();
            // 
            // GrpDetail
            // 
            this.GrpDetail.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.GrpDetail.Controls.Add(this.LblVersion);
            this.GrpDetail.Location = new System.Drawing.Point(14, 39);
            this.GrpDetail.Name = "GrpDetail";
            this.GrpDetail.Size = new System.Drawing.Size(357, 45);
            this.GrpDetail.TabIndex = 5;
            this.GrpDetail.TabStop = false;
            this.GrpDetail.Text = "更新内容";
            // 
            // LblVersion
            // 
            this.LblVersion.AutoSize = true;
            this.LblVersion.Location = new System.Drawing.Point(10, 20);
            this.LblVersion.Name = "LblVersion";
            this.LblVersion.Size = new System.Drawing.Size(64, 12);
            this.LblVersion.TabIndex = 1;
            this.LblVersion.Text = "バージョン ： ";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(14, 14);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(226, 12);
            this.label1.TabIndex = 4;
            this.label1.Text = "最新の実行ファイルがあります。更新しますか？";
            // 
            // BtnCancel
            // 
            this.BtnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.BtnCancel.Location = new System.Drawing.Point(296, 100);
            this.BtnCancel.Name = "BtnCancel";
            this.BtnCancel.Size = new System.Drawing.Size(75, 27);
            this.BtnCancel.TabIndex = 7;
            this.BtnCancel.Text = "キャンセル";
            this.BtnCancel.UseVisualStyleBackColor = true;
            this.BtnCancel.Click += new System.EventHandler(this.BtnCancel_Click);
            // 
            // BtnUpdate
            // 
            this.BtnUpdate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.BtnUpdate.Location = new System.Drawing.Point(14, 100);
            this.BtnUpdate.Name = "BtnUpdate";
            this.BtnUpdate.Size = new System.Drawing.Size(75, 27);
            this.BtnUpdate.TabIndex = 6;
            this.BtnUpdate.Text = "更新";
            this.BtnUpdate.UseVisualStyleBackColor = true;
            this.BtnUpdate.Click += new System.EventHandler(this.BtnUpdate_Click);
            // 
            // FrmConfirm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(384, 140);
            this.Controls.Add(this.GrpDetail);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.BtnCancel);
            this.Controls.Add(this.BtnUpdate);
            this.Name = "FrmConfirm";
            this.Text = "更新確認";
            this.GrpDetail.ResumeLayout(false);
            this.GrpDetail.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
