namespace SHARP.Advance.Win.UserInterface
{
    partial class S0602
    {
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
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
        private void InitializeComponent()
        {
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab1 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(S0602));
            this.ultraTabPageControl1 = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.ckbAutoSetting = new System.Windows.Forms.CheckBox();
            this.lblPageOutLine = new System.Windows.Forms.Label();
            this.txbPageOutLine = new System.Windows.Forms.TextBox();
            this.lblKeyword10 = new System.Windows.Forms.Label();
            this.lblKeyword9 = new System.Windows.Forms.Label();
            this.lblKeyword8 = new System.Windows.Forms.Label();
            this.lblKeyword7 = new System.Windows.Forms.Label();
            this.lblKeyword6 = new System.Windows.Forms.Label();
            this.lblKeyword5 = new System.Windows.Forms.Label();
            this.lblKeyword4 = new System.Windows.Forms.Label();
            this.lblKeyword3 = new System.Windows.Forms.Label();
            this.lblKeyword2 = new System.Windows.Forms.Label();
            this.lblKeyword1 = new System.Windows.Forms.Label();
            this.txbKeyword10 = new System.Windows.Forms.TextBox();
            this.txbKeyword9 = new System.Windows.Forms.TextBox();
            this.txbKeyword8 = new System.Windows.Forms.TextBox();
            this.txbKeyword7 = new System.Windows.Forms.TextBox();
            this.txbKeyword6 = new System.Windows.Forms.TextBox();
            this.txbKeyword5 = new System.Windows.Forms.TextBox();
            this.txbKeyword4 = new System.Windows.Forms.TextBox();
            this.txbKeyword3 = new System.Windows.Forms.TextBox();
            this.txbKeyword2 = new System.Windows.Forms.TextBox();
            this.txbKeyword1 = new System.Windows.Forms.TextBox();
            this.lblPageMetaInfo = new System.Windows.Forms.Label();
            this.lblTitle = new System.Windows.Forms.Label();
            this.txbTitle = new System.Windows.Forms.TextBox();
            this.btnSettingSave = new System.Windows.Forms.Button();
            this.ultraTabControl1 = new Infragistics.Win.UltraWinTabControl.UltraTabControl();
            this.ultraTabSharedControlsPage1 = new Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage();
            this.simpleComment1 = new SHARP.Advance.Win.UserControls.SimpleComment();
            this.ultraTabPageControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraTabControl1)).BeginInit();
            this.ultraTabControl1.SuspendLayout();
            this.SuspendLayout();
            // 
            // ultraTabPageControl1
            // 
            this.ultraTabPageControl1.Controls.Add(this.ckbAutoSetting);
            this.ultraTabPageControl1.Controls.Add(this.lblPageOutLine);
            this.ultraTabPageControl1.Controls.Add(this.txbPageOutLine);
            this.ultraTabPageControl1.Controls.Add(this.lblKeyword10);
            this.ultraTabPageControl1.Controls.Add(this.lblKeyword9);
            this.ultraTabPageControl1.Controls.Add(this.lblKeyword8);
            this.ultraTabPageControl1.Controls.Add(this.lblKeyword7);
            this.ultraTabPageControl1.Controls.Add(this.lblKeyword6);
            this.ultraTabPageControl1.Controls.Add(this.lblKeyword5);
            this.ultraTabPageControl1.Controls.Add(this.lblKeyword4);
            this.ultraTabPageControl1.Controls.Add(this.lblKeyword3);
            this.ultraTabPageControl1.Controls.Add(this.lblKeyword2);
            this.ultraTabPageControl1.Controls.Add(this.lblKeyword1);
            this.ultraTabPageControl1.Controls.Add(this.txbKeyword10);
            this.ultraTabPageControl1.Controls.Add(this.txbKeyword9);
            this.ultraTabPageControl1.Controls.Add(this.txbKeyword8);
            this.ultraTabPageControl1.Controls.Add(this.txbKeyword7);
            this.ultraTabPageControl1.Controls.Add(this.txbKeyword6);
            this.ultraTabPageControl1.Controls.Add(this.txbKeyword5);
            this.ultraTabPageControl1.Controls.Add(this.txbKeyword4);
            this.ultraTabPageControl1.Controls.Add(this.txbKeyword3);
            this.ultraTabPageControl1.Controls.Add(this.txbKeyword2);
            this.ultraTabPageControl1.Controls.Add(this.txbKeyword1);
            this.ultraTabPageControl1.Controls.Add(this.lblPageMetaInfo);
            this.ultraTabPageControl1.Controls.Add(this.lblTitle);
            this.ultraTabPageControl1.Controls.Add(this.txbTitle);
            this.ultraTabPageControl1.Location = new System.Drawing.Point(1, 23);
            this.ultraTabPageControl1.Name = "ultraTabPageControl1";
            this.ultraTabPageControl1.Size = new System.Drawing.Size(539, 480);
            // 
            // ckbAutoSetting
            // 
            this.ckbAutoSetting.AutoSize = true;
            this.ckbAutoSetting.BackColor = System.Drawing.Color.Transparent;
            this.ckbAutoSetting.Location = new System.Drawing.Point(133, 18);
            this.ckbAutoSetting.Name = "ckbAutoSetting";
            this.ckbAutoSetting.Size = new System.Drawing.Size(222, 18);
            this.ckbAutoSetting.TabIndex = 1;
            this.ckbAutoSetting.Text = "自動設定する（サイトの情報と同じ）";
            this.ckbAutoSetting.UseVisualStyleBackColor = false;
            this.ckbAutoSetting.CheckedChanged += new System.EventHandler(this.ckbAutoSetting_CheckedChanged);
            // 
            // lblPageOutLine
            // 
            this.lblPageOutLine.AutoSize = true;
            this.lblPageOutLine.BackColor = System.Drawing.Color.Transparent;
            this.lblPageOutLine.Location = new System.Drawing.Point(28, 74);
            this.lblPageOutLine.Name = "lblPageOutLine";
            this.lblPageOutLine.Size = new System.Drawing.Size(80, 14);
            this.lblPageOutLine.TabIndex = 4;
            this.lblPageOutLine.Text = "ページの概要";
            // 
            // txbPageOutLine
            // 
            this.txbPageOutLine.Location = new System.Drawing.Point(133, 71);
            this.txbPageOutLine.MaxLength = 512;
            this.txbPageOutLine.Multiline = true;
            this.txbPageOutLine.Name = "txbPageOutLine";
            this.txbPageOutLine.Size = new System.Drawing.Size(381, 119);
            this.txbPageOutLine.TabIndex = 5;
            this.txbPageOutLine.TextChanged += new System.EventHandler(this.SettingValueChanged);
            // 
            // lblKeyword10
            // 
            this.lblKeyword10.AutoSize = true;
            this.lblKeyword10.BackColor = System.Drawing.Color.Transparent;
            this.lblKeyword10.Location = new System.Drawing.Point(28, 442);
            this.lblKeyword10.Name = "lblKeyword10";
            this.lblKeyword10.Size = new System.Drawing.Size(81, 14);
            this.lblKeyword10.TabIndex = 24;
            this.lblKeyword10.Text = "キーワード１０";
            // 
            // lblKeyword9
            // 
            this.lblKeyword9.AutoSize = true;
            this.lblKeyword9.BackColor = System.Drawing.Color.Transparent;
            this.lblKeyword9.Location = new System.Drawing.Point(28, 415);
            this.lblKeyword9.Name = "lblKeyword9";
            this.lblKeyword9.Size = new System.Drawing.Size(71, 14);
            this.lblKeyword9.TabIndex = 22;
            this.lblKeyword9.Text = "キーワード９";
            // 
            // lblKeyword8
            // 
            this.lblKeyword8.AutoSize = true;
            this.lblKeyword8.BackColor = System.Drawing.Color.Transparent;
            this.lblKeyword8.Location = new System.Drawing.Point(28, 388);
            this.lblKeyword8.Name = "lblKeyword8";
            this.lblKeyword8.Size = new System.Drawing.Size(71, 14);
            this.lblKeyword8.TabIndex = 20;
            this.lblKeyword8.Text = "キーワード８";
            // 
            // lblKeyword7
            // 
            this.lblKeyword7.AutoSize = true;
            this.lblKeyword7.BackColor = System.Drawing.Color.Transparent;
            this.lblKeyword7.Location = new System.Drawing.Point(28, 361);
            this.lblKeyword7.Name = "lblKeyword7";
            this.lblKeyword7.Size = new System.Drawing.Size(71, 14);
            this.lblKeyword7.TabIndex = 18;
            this.lblKeyword7.Text = "キーワード７";
            // 
            // lblKeyword6
            // 
            this.lblKeyword6.AutoSize = true;
            this.lblKeyword6.BackColor = System.Drawing.Color.Transparent;
            this.lblKeyword6.Location = new System.Drawing.Point(28, 334);
            this.lblKeyword6.Name = "lblKeyword6";
            this.lblKeyword6.Size = new System.Drawing.Size(71, 14);
            this.lblKeyword6.TabIndex = 16;
            this.lblKeyword6.Text = "キーワード６";
            // 
            // lblKeyword5
            // 
            this.lblKeyword5.AutoSize = true;
            this.lblKeyword5.BackColor = System.Drawing.Color.Transparent;
            this.lblKeyword5.Location = new System.Drawing.Point(28, 307);
            this.lblKeyword5.Name = "lblKeyword5";
            this.lblKeyword5.Size = new System.Drawing.Size(71, 14);
            this.lblKeyword5.TabIndex = 14;
            this.lblKeyword5.Text = "キーワード５";
            // 
            // lblKeyword4
            // 
            this.lblKeyword4.AutoSize = true;
            this.lblKeyword4.BackColor = System.Drawing.Color.Transparent;
            this.lblKeyword4.Location = new System.Drawing.Point(28, 280);
            this.lblKeyword4.Name = "lblKeyword4";
            this.lblKeyword4.Size = new System.Drawing.Size(71, 14);
            this.lblKeyword4.TabIndex = 12;
            this.lblKeyword4.Text = "キーワード４";
            // 
            // lblKeyword3
            // 
            this.lblKeyword3.AutoSize = true;
            this.lblKeyword3.BackColor = System.Drawing.Color.Transparent;
            this.lblKeyword3.Location = new System.Drawing.Point(28, 253);
            this.lblKeyword3.Name = "lblKeyword3";
            this.lblKeyword3.Size = new System.Drawing.Size(71, 14);
            this.lblKeyword3.TabIndex = 10;
            this.lblKeyword3.Text = "キーワード３";
            // 
            // lblKeyword2
            // 
            this.lblKeyword2.AutoSize = true;
            this.lblKeyword2.BackColor = System.Drawing.Color.Transparent;
            this.lblKeyword2.Location = new System.Drawing.Point(28, 226);
            this.lblKeyword2.Name = "lblKeyword2";
            this.lblKeyword2.Size = new System.Drawing.Size(71, 14);
            this.lblKeyword2.TabIndex = 8;
            this.lblKeyword2.Text = "キーワード２";
            // 
            // lblKeyword1
            // 
            this.lblKeyword1.AutoSize = true;
            this.lblKeyword1.BackColor = System.Drawing.Color.Transparent;
            this.lblKeyword1.Location = new System.Drawing.Point(28, 199);
            this.lblKeyword1.Name = "lblKeyword1";
            this.lblKeyword1.Size = new System.Drawing.Size(71, 14);
            this.lblKeyword1.TabIndex = 6;
            this.lblKeyword1.Text = "キーワード１";
            // 
            // txbKeyword10
            // 
            this.txbKeyword10.Location = new System.Drawing.Point(133, 439);
            this.txbKeyword10.MaxLength = 64;
            this.txbKeyword10.Name = "txbKeyword10";
            this.txbKeyword10.Size = new System.Drawing.Size(381, 21);
            this.txbKeyword10.TabIndex = 25;
            this.txbKeyword10.TextChanged += new System.EventHandler(this.SettingValueChanged);
            // 
            // txbKeyword9
            // 
            this.txbKeyword9.Location = new System.Drawing.Point(133, 412);
            this.txbKeyword9.MaxLength = 64;
            this.txbKeyword9.Name = "txbKeyword9";
            this.txbKeyword9.Size = new System.Drawing.Size(381, 21);
            this.txbKeyword9.TabIndex = 23;
            this.txbKeyword9.TextChanged += new System.EventHandler(this.SettingValueChanged);
            // 
            // txbKeyword8
            // 
            this.txbKeyword8.Location = new System.Drawing.Point(133, 385);
            this.txbKeyword8.MaxLength = 64;
            this.txbKeyword8.Name = "txbKeyword8";
            this.txbKeyword8.Size = new System.Drawing.Size(381, 21);
            this.txbKeyword8.TabIndex = 21;
            this.txbKeyword8.TextChanged += new System.EventHandler(this.SettingValueChanged);
            // 
            // txbKeyword7
            // 
            this.txbKeyword7.Location = new System.Drawing.Point(133, 358);
            this.txbKeyword7.MaxLength = 64;
            this.txbKeyword7.Name = "txbKeyword7";
            this.txbKeyword7.Size = new System.Drawing.Size(381, 21);
            this.txbKeyword7.TabIndex = 19;
            this.txbKeyword7.TextChanged += new System.EventHandler(this.SettingValueChanged);
            // 
            // txbKeyword6
            // 
            this.txbKeyword6.Location = new System.Drawing.Point(133, 331);
            this.txbKeyword6.MaxLength = 64;
            this.txbKeyword6.Name = "txbKeyword6";
            this.txbKeyword6.Size = new System.Drawing.Size(381, 21);
            this.txbKeyword6.TabIndex = 17;
            this.txbKeyword6.TextChanged += new System.EventHandler(this.SettingValueChanged);
            // 
            // txbKeyword5
            // 
            this.txbKeyword5.Location = new System.Drawing.Point(133, 304);
            this.txbKeyword5.MaxLength = 64;
            this.txbKeyword5.Name = "txbKeyword5";
            this.txbKeyword5.Size = new System.Drawing.Size(381, 21);
            this.txbKeyword5.TabIndex = 15;
            this.txbKeyword5.TextChanged += new System.EventHandler(this.SettingValueChanged);
            // 
            // txbKeyword4
            // 
            this.txbKeyword4.Location = new System.Drawing.Point(133, 277);
            this.txbKeyword4.MaxLength = 64;
            this.txbKeyword4.Name = "txbKeyword4";
            this.txbKeyword4.Size = new System.Drawing.Size(381, 21);
            this.txbKeyword4.TabIndex = 13;
            this.txbKeyword4.TextChanged += new System.EventHandler(this.SettingValueChanged);
            // 
            // txbKeyword3
            // 
            this.txbKeyword3.Location = new System.Drawing.Point(133, 250);
            this.txbKeyword3.MaxLength = 64;
            this.txbKeyword3.Name = "txbKeyword3";
            this.txbKeyword3.Size = new System.Drawing.Size(381, 21);
            this.txbKeyword3.TabIndex = 11;
            this.txbKeyword3.TextChanged += new System.EventHandler(this.SettingValueChanged);
            // 
            // txbKeyword2
            // 
            this.txbKeyword2.Location = new System.Drawing.Point(133, 223);
            this.txbKeyword2.MaxLength = 64;
            this.txbKeyword2.Name = "txbKeyword2";
            this.txbKeyword2.Size = new System.Drawing.Size(381, 21);
            this.txbKeyword2.TabIndex = 9;
            this.txbKeyword2.TextChanged += new System.EventHandler(this.SettingValueChanged);
            // 
            // txbKeyword1
            // 
            this.txbKeyword1.Location = new System.Drawing.Point(133, 196);
            this.txbKeyword1.MaxLength = 64;
            this.txbKeyword1.Name = "txbKeyword1";
            this.txbKeyword1.Size = new System.Drawing.Size(381, 21);
            this.txbKeyword1.TabIndex = 7;
            this.txbKeyword1.TextChanged += new System.EventHandler(this.SettingValueChanged);
            // 
            // lblPageMetaInfo
            // 
            this.lblPageMetaInfo.AutoSize = true;
            this.lblPageMetaInfo.BackColor = System.Drawing.Color.Transparent;
            this.lblPageMetaInfo.Location = new System.Drawing.Point(28, 20);
            this.lblPageMetaInfo.Name = "lblPageMetaInfo";
            this.lblPageMetaInfo.Size = new System.Drawing.Size(100, 14);
            this.lblPageMetaInfo.TabIndex = 0;
            this.lblPageMetaInfo.Text = "ページのメタ情報";
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.BackColor = System.Drawing.Color.Transparent;
            this.lblTitle.Location = new System.Drawing.Point(28, 47);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(48, 14);
            this.lblTitle.TabIndex = 2;
            this.lblTitle.Text = "タイトル";
            // 
            // txbTitle
            // 
            this.txbTitle.Location = new System.Drawing.Point(133, 44);
            this.txbTitle.MaxLength = 128;
            this.txbTitle.Name = "txbTitle";
            this.txbTitle.Size = new System.Drawing.Size(381, 21);
            this.txbTitle.TabIndex = 3;
            this.txbTitle.TextChanged += new System.EventHandler(this.SettingValueChanged);
            // 
            // btnSettingSave
            // 
            this.btnSettingSave.Location = new System.Drawing.Point(475, 526);
            this.btnSettingSave.Name = "btnSettingSave";
            this.btnSettingSave.Size = new System.Drawing.Size(80, 27);
            this.btnSettingSave.TabIndex = 1;
            this.btnSettingSave.Text = "設定保存";
            this.btnSettingSave.UseVisualStyleBackColor = true;
            this.btnSettingSave.Click += new System.EventHandler(this.btnSettingSave_Click);
            // 
            // ultraTabControl1
            // 
            this.ultraTabControl1.Controls.Add(this.ultraTabSharedControlsPage1);
            this.ultraTabControl1.Controls.Add(this.ultraTabPageControl1);
            this.ultraTabControl1.Location = new System.Drawing.Point(12, 12);
            this.ultraTabControl1.Name = "ultraTabControl1";
            this.ultraTabControl1.SharedControlsPage = this.ultraTabSharedControlsPage1;
            this.ultraTabControl1.Size = new System.Drawing.Size(543, 506);
            this.ultraTabControl1.TabIndex = 0;
            ultraTab1.TabPage = this.ultraTabPageControl1;
            ultraTab1.Text = "設定";
            this.ultraTabControl1.Tabs.AddRange(new Infragistics.Win.UltraWinTabControl.UltraTab[] {
            ultraTab1});
            // 
            // ultraTabSharedControlsPage1
            // 
            this.ultraTabSharedControlsPage1.Location = new System.Drawing.Point(-10000, -10000);
            this.ultraTabSharedControlsPage1.Name = "ultraTabSharedControlsPage1";
            this.ultraTabSharedControlsPage1.Size = new System.Drawing.Size(539, 480);
            // 
            // simpleComment1
            // 
            this.simpleComment1.AutoSize = true;
            this.simpleComment1.BackColor = System.Drawing.Color.Transparent;
            this.simpleComment1.Comment = "ページごとの基本情報（メタ情報）を編集できます。\r\nメニューのサイトマップからページを選択し、必要な情報を入力してください。";
            this.simpleComment1.CommentFont = new System.Drawing.Font("MS UI Gothic", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.simpleComment1.CommentForeColor = System.Drawing.SystemColors.ControlText;
            this.simpleComment1.IconAlign = SHARP.Advance.Win.UserControls.SimpleComment.IMAGE_ALIGN.Top;
            this.simpleComment1.IconImage = ((System.Drawing.Image)(resources.GetObject("simpleComment1.IconImage")));
            this.simpleComment1.Location = new System.Drawing.Point(12, 521);
            this.simpleComment1.Name = "simpleComment1";
            this.simpleComment1.Size = new System.Drawing.Size(437, 36);
            this.simpleComment1.TabIndex = 2;
            // 
            // S0602
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.ClientSize = new System.Drawing.Size(776, 634);
            this.Controls.Add(this.simpleComment1);
            this.Controls.Add(this.ultraTabControl1);
            this.Controls.Add(this.btnSettingSave);
            this.Font = new System.Drawing.Font("MS UI Gothic", 10F);
            this.Name = "S0602";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.S0602_FormClosing);
            this.Load += new System.EventHandler(this.S0602_Load);
            this.ultraTabPageControl1.ResumeLayout(false);
            this.ultraTabPageControl1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraTabControl1)).EndInit();
            this.ultraTabControl1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Infragistics.Win.UltraWinTabControl.UltraTabControl ultraTabControl1;
        private Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage ultraTabSharedControlsPage1;
        private Infragistics.Win.UltraWinTabControl.UltraTabPageControl ultraTabPageControl1;
        private System.Windows.Forms.CheckBox ckbAutoSetting;
        private System.Windows.Forms.Button btnSettingSave;
        private System.Windows.Forms.Label lblPageOutLine;
        private System.Windows.Forms.TextBox txbPageOutLine;
        private System.Windows.Forms.Label lblKeyword10;
        private System.Windows.Forms.Label lblKeyword9;
        private System.Windows.Forms.Label lblKeyword8;
        private System.Windows.Forms.Label lblKeyword7;
        private System.Windows.Forms.Label lblKeyword6;
        private System.Windows.Forms.Label lblKeyword5;
        private System.Windows.Forms.Label lblKeyword4;
        private System.Windows.Forms.Label lblKeyword3;
        private System.Windows.Forms.Label lblKeyword2;
        private System.Windows.Forms.Label lblKeyword1;
        private System.Windows.Forms.TextBox txbKeyword10;
        private System.Windows.Forms.TextBox txbKeyword9;
        private System.Windows.Forms.TextBox txbKeyword8;
        private System.Windows.Forms.TextBox txbKeyword7;
        private System.Windows.Forms.TextBox txbKeyword6;
        private System.Windows.Forms.TextBox txbKeyword5;
        private System.Windows.Forms.TextBox txbKeyword4;
        private System.Windows.Forms.TextBox txbKeyword3;
        private System.Windows.Forms.TextBox txbKeyword2;
        private System.Windows.Forms.TextBox txbKeyword1;
        private System.Windows.Forms.Label lblPageMetaInfo;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.TextBox txbTitle;
        private SHARP.Advance.Win.UserControls.SimpleComment simpleComment1;
    }
}
