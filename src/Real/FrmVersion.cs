using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;

namespace Real
{
    public class FrmVersion : Form
    {
        public FrmVersion(Form pForm, string pTitle, string pImgResource, int pYear)
        {
            // Must run first, since the lines below set properties on controls it creates.
            InitializeComponent();
            // pForm supplies the icon here and the position below, so it must be a live form.
            this.Icon = pForm.Icon;
            // The image comes from a resource embedded in the executing assembly, so pImgResource
            // must be its full manifest name.
            PicIcon.Image = new System.Drawing.Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(pImgResource));
            Text = pTitle;

            LblVersion.Text = pTitle;
            int major, minor, buildNo, privateNo;
            Exception ex;
            // If the file version can't be read, the label shows only the title.
            if (ToolSys.GetFileVersion(out major, out minor, out buildNo, out privateNo, out ex))
            {
                LblVersion.Text += " Version " + (major.ToString() + "." + minor.ToString() + "." + buildNo.ToString() + "." + privateNo.ToString());
            }

            LblCopyright.Text = "Copyright (C) " + pYear.ToString() + " Sample Corp.";

            // Centres on the owner. For example, an owner at Left 100 with Width 800 and this
            // form's Width 400 gives Left 100 + 200 = 300.
            Left = pForm.Left + (pForm.Width - Width) / 2;
            // Setting Left and Top places the form only because InitializeComponent sets
            // StartPosition to Manual.
            Top = pForm.Top + (pForm.Height - Height) / 2;
        }

        private void BtnOK_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void LblUrl_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Marked visited before opening, so the colour changes even if the browser fails to
            // start.
            LblUrl.LinkVisited = true;

            //市販のwebブラウザに対してテキストのリンクを開く
            Process.Start(LblUrl.Text);

        }

        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, so it stays null here and only the
            // base disposal runs.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 

        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.PictureBox PicIcon;
        private System.Windows.Forms.Label LblVersion;
        private System.Windows.Forms.Label LblCopyright;
        private System.Windows.Forms.Button BtnOK;
        private System.Windows.Forms.LinkLabel LblUrl;

        private void InitializeComponent()
        {
            this.PicIcon = new System.Windows.Forms.PictureBox();
            this.LblVersion = new System.Windows.Forms.Label();
            this.LblCopyright = new System.Windows.Forms.Label();
            this.LblUrl = new System.Windows.Forms.LinkLabel();
            this.BtnOK = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.PicIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // PicIcon
            // 
            this.PicIcon.Location = new System.Drawing.Point(12, 12);
            this.PicIcon.Name = "PicIcon";
            this.PicIcon.Size = new System.Drawing.Size(50, 50);
            this.PicIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.PicIcon.TabIndex = 0;
            this.PicIcon.TabStop = false;
            // 
            // LblVersion
            // 
            this.LblVersion.AutoSize = true;
            this.LblVersion.Location = new System.Drawing.Point(70, 20);
            this.LblVersion.Name = "LblVersion";
            this.LblVersion.Size = new System.Drawing.Size(59, 12);
            this.LblVersion.TabIndex = 1;
            this.LblVersion.Text = "LblVersion";
            // 
            // LblCopyright
            // 
            this.LblCopyright.AutoSize = true;
            this.LblCopyright.Location = new System.Drawing.Point(70, 50);
            this.LblCopyright.Name = "LblCopyright";
            this.LblCopyright.Size = new System.Drawing.Size(69, 12);
            this.LblCopyright.TabIndex = 2;
            this.LblCopyright.Text = "LblCopyright";
            // 
            // LblUrl
            // 
            this.LblUrl.AutoSize = true;
            this.LblUrl.Location = new System.Drawing.Point(70, 80);
            this.LblUrl.Name = "LblUrl";
            this.LblUrl.Size = new System.Drawing.Size(128, 12);
            this.LblUrl.TabIndex = 3;
            this.LblUrl.TabStop = true;
            this.LblUrl.Text = "https://www.vendor.example/";
            this.LblUrl.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LblUrl_LinkClicked);
            // 
            // BtnOK
            // 
            this.BtnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.BtnOK.Location = new System.Drawing.Point(300, 20);
            this.BtnOK.Name = "BtnOK";
            this.BtnOK.Size = new System.Drawing.Size(60, 23);
            this.BtnOK.TabIndex = 4;
            this.BtnOK.Text = "OK";
            this.BtnOK.UseVisualStyleBackColor = true;
            this.BtnOK.Click += new System.EventHandler(this.BtnOK_Click);
            // 
            // FrmVersion
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(384, 121);
            this.Controls.Add(this.BtnOK);
            this.Controls.Add(this.LblUrl);
            this.Controls.Add(this.LblCopyright);
            this.Controls.Add(this.LblVersion);
            this.Controls.Add(this.PicIcon);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmVersion";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Version";
            ((System.ComponentModel.ISupportInitialize)(this.PicIcon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
