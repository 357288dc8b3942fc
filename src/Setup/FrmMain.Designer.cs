namespace Setup
{
    partial class FrmMain
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmMain));
            this.LblTitle = new System.Windows.Forms.Label();
            this.LblDetail = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.BtnCancel = new System.Windows.Forms.Button();
            this.BtnInstall = new System.Windows.Forms.Button();
            this.GrpDirectory = new System.Windows.Forms.GroupBox();
            this.BtnRef = new System.Windows.Forms.Button();
            this.TxtDirectory = new System.Windows.Forms.TextBox();
            this.ChkDesktop = new System.Windows.Forms.CheckBox();
            this.ChkStartMenu = new System.Windows.Forms.CheckBox();
            this.ChkRelation = new System.Windows.Forms.CheckBox();
            this.RdoDesktopAll = new System.Windows.Forms.RadioButton();
            this.RdoDesktopOne = new System.Windows.Forms.RadioButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.ChkWindowsReg = new System.Windows.Forms.CheckBox();
            this.LblRelation2 = new System.Windows.Forms.Label();
            this.LblRelation1 = new System.Windows.Forms.Label();
            this.LblMode = new System.Windows.Forms.Label();
            this.PicMode = new System.Windows.Forms.PictureBox();
            this.Bar = new Real.Bar();
            this.GrpDirectory.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PicMode)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Bar)).BeginInit();
            this.SuspendLayout();
            // 
            // LblTitle
            // 
            this.LblTitle.AutoSize = true;
            this.LblTitle.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.LblTitle.Location = new System.Drawing.Point(15, 10);
            this.LblTitle.Name = "LblTitle";
            this.LblTitle.Size = new System.Drawing.Size(52, 16);
            this.LblTitle.TabIndex = 0;
            this.LblTitle.Text = "label1";
            // 
            // LblDetail
            // 
            this.LblDetail.AutoSize = true;
            this.LblDetail.Location = new System.Drawing.Point(20, 45);
            this.LblDetail.Name = "LblDetail";
            this.LblDetail.Size = new System.Drawing.Size(35, 12);
            this.LblDetail.TabIndex = 1;
            this.LblDetail.Text = "label1";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.label1.Location = new System.Drawing.Point(10, 25);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(245, 12);
            this.label1.TabIndex = 2;
            this.label1.Text = "フォルダを選択するには「参照」をクリックしてください。";
            // 
            // BtnCancel
            // 
            this.BtnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.BtnCancel.Location = new System.Drawing.Point(572, 454);
            this.BtnCancel.Name = "BtnCancel";
            this.BtnCancel.Size = new System.Drawing.Size(100, 25);
            this.BtnCancel.TabIndex = 1;
            this.BtnCancel.Text = "キャンセル";
            this.BtnCancel.UseVisualStyleBackColor = true;
            this.BtnCancel.Click += new System.EventHandler(this.BtnCancel_Click);
            // 
            // BtnInstall
            // 
            this.BtnInstall.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.BtnInstall.Location = new System.Drawing.Point(460, 454);
            this.BtnInstall.Name = "BtnInstall";
            this.BtnInstall.Size = new System.Drawing.Size(100, 25);
            this.BtnInstall.TabIndex = 0;
            this.BtnInstall.Text = "インストール";
            this.BtnInstall.UseVisualStyleBackColor = true;
            this.BtnInstall.Click += new System.EventHandler(this.BtnInstall_Click);
            // 
            // GrpDirectory
            // 
            this.GrpDirectory.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.GrpDirectory.Controls.Add(this.BtnRef);
            this.GrpDirectory.Controls.Add(this.TxtDirectory);
            this.GrpDirectory.Controls.Add(this.label1);
            this.GrpDirectory.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.GrpDirectory.Location = new System.Drawing.Point(20, 70);
            this.GrpDirectory.Name = "GrpDirectory";
            this.GrpDirectory.Size = new System.Drawing.Size(650, 75);
            this.GrpDirectory.TabIndex = 3;
            this.GrpDirectory.TabStop = false;
            this.GrpDirectory.Text = "インストール先フォルダ";
            // 
            // BtnRef
            // 
            this.BtnRef.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.BtnRef.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.BtnRef.Location = new System.Drawing.Point(544, 42);
            this.BtnRef.Name = "BtnRef";
            this.BtnRef.Size = new System.Drawing.Size(100, 25);
            this.BtnRef.TabIndex = 10;
            this.BtnRef.Text = "参照";
            this.BtnRef.UseVisualStyleBackColor = true;
            this.BtnRef.Click += new System.EventHandler(this.BtnRef_Click);
            // 
            // TxtDirectory
            // 
            this.TxtDirectory.AllowDrop = true;
            this.TxtDirectory.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.TxtDirectory.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.TxtDirectory.Location = new System.Drawing.Point(10, 45);
            this.TxtDirectory.Name = "TxtDirectory";
            this.TxtDirectory.Size = new System.Drawing.Size(528, 19);
            this.TxtDirectory.TabIndex = 9;
            this.TxtDirectory.DragDrop += new System.Windows.Forms.DragEventHandler(this.TxtDirectory_DragDrop);
            this.TxtDirectory.DragEnter += new System.Windows.Forms.DragEventHandler(this.TxtDirectory_DragEnter);
            // 
            // ChkDesktop
            // 
            this.ChkDesktop.AutoSize = true;
            this.ChkDesktop.Checked = true;
            this.ChkDesktop.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ChkDesktop.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.ChkDesktop.Location = new System.Drawing.Point(30, 50);
            this.ChkDesktop.Name = "ChkDesktop";
            this.ChkDesktop.Size = new System.Drawing.Size(194, 16);
            this.ChkDesktop.TabIndex = 10;
            this.ChkDesktop.Text = "デスクトップにショートカットを作成する";
            this.ChkDesktop.UseVisualStyleBackColor = true;
            // 
            // ChkStartMenu
            // 
            this.ChkStartMenu.AutoSize = true;
            this.ChkStartMenu.Checked = true;
            this.ChkStartMenu.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ChkStartMenu.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.ChkStartMenu.Location = new System.Drawing.Point(30, 75);
            this.ChkStartMenu.Name = "ChkStartMenu";
            this.ChkStartMenu.Size = new System.Drawing.Size(146, 16);
            this.ChkStartMenu.TabIndex = 11;
            this.ChkStartMenu.Text = "スタートメニューに登録する";
            this.ChkStartMenu.UseVisualStyleBackColor = true;
            // 
            // ChkRelation
            // 
            this.ChkRelation.AutoSize = true;
            this.ChkRelation.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.ChkRelation.Location = new System.Drawing.Point(30, 165);
            this.ChkRelation.Name = "ChkRelation";
            this.ChkRelation.Size = new System.Drawing.Size(153, 16);
            this.ChkRelation.TabIndex = 13;
            this.ChkRelation.Text = "プログラムの関連付けを行う";
            this.ChkRelation.UseVisualStyleBackColor = true;
            this.ChkRelation.Visible = false;
            // 
            // RdoDesktopAll
            // 
            this.RdoDesktopAll.AutoSize = true;
            this.RdoDesktopAll.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.RdoDesktopAll.Location = new System.Drawing.Point(10, 25);
            this.RdoDesktopAll.Name = "RdoDesktopAll";
            this.RdoDesktopAll.Size = new System.Drawing.Size(102, 16);
            this.RdoDesktopAll.TabIndex = 15;
            this.RdoDesktopAll.Text = "すべてのユーザー";
            this.RdoDesktopAll.UseVisualStyleBackColor = true;
            // 
            // RdoDesktopOne
            // 
            this.RdoDesktopOne.AutoSize = true;
            this.RdoDesktopOne.Checked = true;
            this.RdoDesktopOne.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.RdoDesktopOne.Location = new System.Drawing.Point(120, 25);
            this.RdoDesktopOne.Name = "RdoDesktopOne";
            this.RdoDesktopOne.Size = new System.Drawing.Size(102, 16);
            this.RdoDesktopOne.TabIndex = 16;
            this.RdoDesktopOne.TabStop = true;
            this.RdoDesktopOne.Text = "このユーザーのみ";
            this.RdoDesktopOne.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.ChkWindowsReg);
            this.groupBox1.Controls.Add(this.LblRelation2);
            this.groupBox1.Controls.Add(this.LblRelation1);
            this.groupBox1.Controls.Add(this.RdoDesktopOne);
            this.groupBox1.Controls.Add(this.ChkRelation);
            this.groupBox1.Controls.Add(this.RdoDesktopAll);
            this.groupBox1.Controls.Add(this.ChkStartMenu);
            this.groupBox1.Controls.Add(this.ChkDesktop);
            this.groupBox1.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.groupBox1.Location = new System.Drawing.Point(20, 160);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(650, 230);
            this.groupBox1.TabIndex = 17;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "インストールオプション";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.label3.Location = new System.Drawing.Point(53, 140);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(121, 12);
            this.label3.TabIndex = 21;
            this.label3.Text = "＊レジストリを使用します";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.label2.Location = new System.Drawing.Point(53, 120);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(261, 12);
            this.label2.TabIndex = 20;
            this.label2.Text = "＊コントロールパネルのプログラムの一覧に表示されます";
            // 
            // ChkWindowsReg
            // 
            this.ChkWindowsReg.AutoSize = true;
            this.ChkWindowsReg.Checked = true;
            this.ChkWindowsReg.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ChkWindowsReg.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.ChkWindowsReg.Location = new System.Drawing.Point(30, 100);
            this.ChkWindowsReg.Name = "ChkWindowsReg";
            this.ChkWindowsReg.Size = new System.Drawing.Size(208, 16);
            this.ChkWindowsReg.TabIndex = 19;
            this.ChkWindowsReg.Text = "インストール情報をWindowsに登録する";
            this.ChkWindowsReg.UseVisualStyleBackColor = true;
            // 
            // LblRelation2
            // 
            this.LblRelation2.AutoSize = true;
            this.LblRelation2.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.LblRelation2.Location = new System.Drawing.Point(53, 205);
            this.LblRelation2.Name = "LblRelation2";
            this.LblRelation2.Size = new System.Drawing.Size(121, 12);
            this.LblRelation2.TabIndex = 18;
            this.LblRelation2.Text = "＊レジストリを使用します";
            // 
            // LblRelation1
            // 
            this.LblRelation1.AutoSize = true;
            this.LblRelation1.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.LblRelation1.Location = new System.Drawing.Point(53, 185);
            this.LblRelation1.Name = "LblRelation1";
            this.LblRelation1.Size = new System.Drawing.Size(298, 12);
            this.LblRelation1.TabIndex = 17;
            this.LblRelation1.Text = "＊ファイルのダブルクリックでプログラムが起動できるようになります";
            // 
            // LblMode
            // 
            this.LblMode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.LblMode.AutoSize = true;
            this.LblMode.Location = new System.Drawing.Point(580, 14);
            this.LblMode.Name = "LblMode";
            this.LblMode.Size = new System.Drawing.Size(35, 12);
            this.LblMode.TabIndex = 18;
            this.LblMode.Text = "label1";
            this.LblMode.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // PicMode
            // 
            this.PicMode.Location = new System.Drawing.Point(565, 11);
            this.PicMode.Name = "PicMode";
            this.PicMode.Size = new System.Drawing.Size(16, 16);
            this.PicMode.TabIndex = 19;
            this.PicMode.TabStop = false;
            // 
            // Bar
            // 
            this.Bar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.Bar.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.Bar.CallDoEvents = false;
            this.Bar.Color = System.Drawing.Color.Lime;
            this.Bar.DspPercent = true;
            this.Bar.Image = ((System.Drawing.Image)(resources.GetObject("Bar.Image")));
            this.Bar.Location = new System.Drawing.Point(20, 410);
            this.Bar.MaxValue = 1D;
            this.Bar.Name = "Bar";
            this.Bar.Size = new System.Drawing.Size(620, 25);
            this.Bar.TabIndex = 14;
            this.Bar.TabStop = false;
            this.Bar.Value = 0D;
            this.Bar.Visible = false;
            // 
            // FrmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(684, 491);
            this.Controls.Add(this.PicMode);
            this.Controls.Add(this.LblMode);
            this.Controls.Add(this.Bar);
            this.Controls.Add(this.GrpDirectory);
            this.Controls.Add(this.BtnInstall);
            this.Controls.Add(this.BtnCancel);
            this.Controls.Add(this.LblDetail);
            this.Controls.Add(this.LblTitle);
            this.Controls.Add(this.groupBox1);
            this.Name = "FrmMain";
            this.Text = "Form1";
            this.GrpDirectory.ResumeLayout(false);
            this.GrpDirectory.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PicMode)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Bar)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Label LblTitle;
        private System.Windows.Forms.Label LblDetail;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button BtnCancel;
        private System.Windows.Forms.Button BtnInstall;
        private System.Windows.Forms.GroupBox GrpDirectory;
        private System.Windows.Forms.TextBox TxtDirectory;
        private System.Windows.Forms.Button BtnRef;
        private System.Windows.Forms.CheckBox ChkDesktop;
        private System.Windows.Forms.CheckBox ChkStartMenu;
        private System.Windows.Forms.CheckBox ChkRelation;
        private Real.Bar Bar;
        private System.Windows.Forms.RadioButton RdoDesktopAll;
        private System.Windows.Forms.RadioButton RdoDesktopOne;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label LblMode;
        private System.Windows.Forms.PictureBox PicMode;
        private System.Windows.Forms.Label LblRelation2;
        private System.Windows.Forms.Label LblRelation1;
        private System.Windows.Forms.CheckBox ChkWindowsReg;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
    }
}
