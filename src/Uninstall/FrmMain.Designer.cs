namespace Uninstall
{
public partial class FrmMain
{
    /// <summary>
    /// 必要なデザイナー変数です。
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// 使用中のリソースをすべてクリーンアップします。
    /// </summary>
    /// <param name="disposing">マネージド リソースを破棄する場合は true を、破棄しない場合は false を指定します。</param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Windows フォーム デザイナーで生成されたコード

    /// <summary>
    /// デザイナー サポートに必要なメソッドです。このメソッドの内容を
    /// コード エディターで変更しないでください。
    /// </summary>
    private void InitializeComponent()
    {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmMain));
            LblTitle = new System.Windows.Forms.Label();
            LblDetail = new System.Windows.Forms.Label();
            BtnCancel = new System.Windows.Forms.Button();
            BtnUninstall = new System.Windows.Forms.Button();
            Bar = new Real.Bar();
            ((System.ComponentModel.ISupportInitialize)Bar).BeginInit();
            SuspendLayout();
            // 
            // LblTitle
            // 
            LblTitle.AutoSize = true;
            LblTitle.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 128);
            LblTitle.Location = new System.Drawing.Point(15, 10);
            LblTitle.Name = "LblTitle";
            LblTitle.Size = new System.Drawing.Size(52, 16);
            LblTitle.TabIndex = 1;
            LblTitle.Text = "label1";
            // 
            // LblDetail
            // 
            LblDetail.AutoSize = true;
            LblDetail.Location = new System.Drawing.Point(20, 45);
            LblDetail.Name = "LblDetail";
            LblDetail.Size = new System.Drawing.Size(35, 12);
            LblDetail.TabIndex = 2;
            LblDetail.Text = "label1";
            // 
            // BtnCancel
            // 
            BtnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            BtnCancel.Location = new System.Drawing.Point(572, 324);
            BtnCancel.Name = "BtnCancel";
            BtnCancel.Size = new System.Drawing.Size(100, 25);
            BtnCancel.TabIndex = 3;
            BtnCancel.Text = "キャンセル";
            BtnCancel.UseVisualStyleBackColor = true;
            BtnCancel.Click += BtnCancel_Click;
            // 
            // BtnUninstall
            // 
            BtnUninstall.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            BtnUninstall.Location = new System.Drawing.Point(460, 324);
            BtnUninstall.Name = "BtnUninstall";
            BtnUninstall.Size = new System.Drawing.Size(100, 25);
            BtnUninstall.TabIndex = 4;
            BtnUninstall.Text = "アンインストール";
            BtnUninstall.UseVisualStyleBackColor = true;
            BtnUninstall.Click += BtnUninstall_Click;
            // 
            // Bar
            // 
            Bar.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            Bar.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            Bar.Color = System.Drawing.Color.Lime;
            Bar.DspPercent = true;
            Bar.Image = (System.Drawing.Image)resources.GetObject("Bar.Image");
            Bar.Location = new System.Drawing.Point(20, 285);
            Bar.MaxValue = 1D;
            Bar.Name = "Bar";
            Bar.Size = new System.Drawing.Size(620, 25);
            Bar.TabIndex = 13;
            Bar.TabStop = false;
            Bar.Value = 0D;
            Bar.Visible = false;
            // 
            // FrmMain
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.Color.White;
            ClientSize = new System.Drawing.Size(684, 361);
            Controls.Add(Bar);
            Controls.Add(BtnUninstall);
            Controls.Add(BtnCancel);
            Controls.Add(LblDetail);
            Controls.Add(LblTitle);
            Name = "FrmMain";
            ShowIcon = false;
            Text = "Form1";
            ((System.ComponentModel.ISupportInitialize)Bar).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    private System.Windows.Forms.Label LblTitle;
    private System.Windows.Forms.Label LblDetail;
    private System.Windows.Forms.Button BtnCancel;
    private System.Windows.Forms.Button BtnUninstall;
    private Real.Bar Bar;

    #endregion
}
}
