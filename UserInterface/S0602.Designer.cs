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
            this.label2 = new System.Windows.Forms.Label();
            this.txbPageOutLine = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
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
            this.label13 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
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
            this.ultraTabPageControl1.Controls.Add(this.label2);
            this.ultraTabPageControl1.Controls.Add(this.txbPageOutLine);
            this.ultraTabPageControl1.Controls.Add(this.label12);
            this.ultraTabPageControl1.Controls.Add(this.label11);
            this.ultraTabPageControl1.Controls.Add(this.label10);
            this.ultraTabPageControl1.Controls.Add(this.label9);
            this.ultraTabPageControl1.Controls.Add(this.label8);
            this.ultraTabPageControl1.Controls.Add(this.label7);
            this.ultraTabPageControl1.Controls.Add(this.label6);
            this.ultraTabPageControl1.Controls.Add(this.label5);
            this.ultraTabPageControl1.Controls.Add(this.label4);
            this.ultraTabPageControl1.Controls.Add(this.label3);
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
            this.ultraTabPageControl1.Controls.Add(this.label13);
            this.ultraTabPageControl1.Controls.Add(this.label1);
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
            this.ckbAutoSetting.CheckedChanged += new System.EventHandler(this.chbAutoSetting_CheckedChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Location = new System.Drawing.Point(28, 74);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(80, 14);
            this.label2.TabIndex = 4;
            this.label2.Text = "ページの概要";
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
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.BackColor = System.Drawing.Color.Transparent;
            this.label12.Location = new System.Drawing.Point(28, 442);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(81, 14);
            this.label12.TabIndex = 24;
            this.label12.Text = "キーワード１０";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.BackColor = System.Drawing.Color.Transparent;
            this.label11.Location = new System.Drawing.Point(28, 415);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(71, 14);
            this.label11.TabIndex = 22;
            this.label11.Text = "キーワード９";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.BackColor = System.Drawing.Color.Transparent;
            this.label10.Location = new System.Drawing.Point(28, 388);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(71, 14);
            this.label10.TabIndex = 20;
            this.label10.Text = "キーワード８";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.BackColor = System.Drawing.Color.Transparent;
            this.label9.Location = new System.Drawing.Point(28, 361);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(71, 14);
            this.label9.TabIndex = 18;
            this.label9.Text = "キーワード７";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.BackColor = System.Drawing.Color.Transparent;
            this.label8.Location = new System.Drawing.Point(28, 334);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(71, 14);
            this.label8.TabIndex = 16;
            this.label8.Text = "キーワード６";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.BackColor = System.Drawing.Color.Transparent;
            this.label7.Location = new System.Drawing.Point(28, 307);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(71, 14);
            this.label7.TabIndex = 14;
            this.label7.Text = "キーワード５";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.BackColor = System.Drawing.Color.Transparent;
            this.label6.Location = new System.Drawing.Point(28, 280);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(71, 14);
            this.label6.TabIndex = 12;
            this.label6.Text = "キーワード４";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.Location = new System.Drawing.Point(28, 253);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(71, 14);
            this.label5.TabIndex = 10;
            this.label5.Text = "キーワード３";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Location = new System.Drawing.Point(28, 226);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(71, 14);
            this.label4.TabIndex = 8;
            this.label4.Text = "キーワード２";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Location = new System.Drawing.Point(28, 199);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(71, 14);
            this.label3.TabIndex = 6;
            this.label3.Text = "キーワード１";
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
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.BackColor = System.Drawing.Color.Transparent;
            this.label13.Location = new System.Drawing.Point(28, 20);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(100, 14);
            this.label13.TabIndex = 0;
            this.label13.Text = "ページのメタ情報";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Location = new System.Drawing.Point(28, 47);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(48, 14);
            this.label1.TabIndex = 2;
            this.label1.Text = "タイトル";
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
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txbPageOutLine;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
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
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txbTitle;
        private SHARP.Advance.Win.UserControls.SimpleComment simpleComment1;
    }
}
