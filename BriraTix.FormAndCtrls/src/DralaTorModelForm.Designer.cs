namespace BriraTix.FormAndCtrls
{
    partial class DralaTorModelForm
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panel_Main = new System.Windows.Forms.Panel();
            this.pictureBox10 = new System.Windows.Forms.PictureBox();
            this.LayoutStyle2 = new System.Windows.Forms.PictureBox();
            this.LayoutStyle3 = new System.Windows.Forms.PictureBox();
            this.LayoutStyle4 = new System.Windows.Forms.PictureBox();
            this.LayoutStyle7 = new System.Windows.Forms.PictureBox();
            this.LayoutStyle8 = new System.Windows.Forms.PictureBox();
            this.LayoutStyle6 = new System.Windows.Forms.PictureBox();
            this.LayoutStyle5 = new System.Windows.Forms.PictureBox();
            this.LayoutStyle1 = new System.Windows.Forms.PictureBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.panel3 = new System.Windows.Forms.Panel();
            this.skinButton1 = new CCWin.SkinControl.SkinButton();
            this.panel_Main.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox10)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LayoutStyle2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LayoutStyle3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LayoutStyle4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LayoutStyle7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LayoutStyle8)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LayoutStyle6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LayoutStyle5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LayoutStyle1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel_Main
            // 
            this.panel_Main.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel_Main.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(245)))), ((int)(((byte)(246)))), ((int)(((byte)(247)))));
            this.panel_Main.Controls.Add(this.pictureBox10);
            this.panel_Main.Controls.Add(this.LayoutStyle2);
            this.panel_Main.Controls.Add(this.LayoutStyle3);
            this.panel_Main.Controls.Add(this.LayoutStyle4);
            this.panel_Main.Controls.Add(this.LayoutStyle7);
            this.panel_Main.Controls.Add(this.LayoutStyle8);
            this.panel_Main.Controls.Add(this.LayoutStyle6);
            this.panel_Main.Controls.Add(this.LayoutStyle5);
            this.panel_Main.Controls.Add(this.LayoutStyle1);
            this.panel_Main.Controls.Add(this.panel2);
            this.panel_Main.Location = new System.Drawing.Point(1, 30);
            this.panel_Main.Name = "panel_Main";
            this.panel_Main.Size = new System.Drawing.Size(718, 525);
            this.panel_Main.TabIndex = 0;
            // 
            // pictureBox10
            // 
            this.pictureBox10.Location = new System.Drawing.Point(488, 346);
            this.pictureBox10.Name = "pictureBox10";
            this.pictureBox10.Size = new System.Drawing.Size(208, 126);
            this.pictureBox10.TabIndex = 9;
            this.pictureBox10.TabStop = false;
            // 
            // LayoutStyle2
            // 
            this.LayoutStyle2.BackgroundImage = global::BriraTix.Properties.Resources.layout_style_2;
            this.LayoutStyle2.Location = new System.Drawing.Point(256, 46);
            this.LayoutStyle2.Name = "LayoutStyle2";
            this.LayoutStyle2.Size = new System.Drawing.Size(208, 126);
            this.LayoutStyle2.TabIndex = 8;
            this.LayoutStyle2.TabStop = false;
            this.LayoutStyle2.Click += new System.EventHandler(this.LayoutStyle_Click);
            this.LayoutStyle2.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.LayoutStyle_MouseDoubleClick);
            // 
            // LayoutStyle3
            // 
            this.LayoutStyle3.BackgroundImage = global::BriraTix.Properties.Resources.layout_style_3;
            this.LayoutStyle3.Location = new System.Drawing.Point(488, 46);
            this.LayoutStyle3.Name = "LayoutStyle3";
            this.LayoutStyle3.Size = new System.Drawing.Size(208, 126);
            this.LayoutStyle3.TabIndex = 7;
            this.LayoutStyle3.TabStop = false;
            this.LayoutStyle3.Click += new System.EventHandler(this.LayoutStyle_Click);
            this.LayoutStyle3.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.LayoutStyle_MouseDoubleClick);
            // 
            // LayoutStyle4
            // 
            this.LayoutStyle4.BackgroundImage = global::BriraTix.Properties.Resources.layout_style_4;
            this.LayoutStyle4.Location = new System.Drawing.Point(24, 196);
            this.LayoutStyle4.Name = "LayoutStyle4";
            this.LayoutStyle4.Size = new System.Drawing.Size(208, 126);
            this.LayoutStyle4.TabIndex = 6;
            this.LayoutStyle4.TabStop = false;
            this.LayoutStyle4.Click += new System.EventHandler(this.LayoutStyle_Click);
            this.LayoutStyle4.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.LayoutStyle_MouseDoubleClick);
            // 
            // LayoutStyle7
            // 
            this.LayoutStyle7.BackgroundImage = global::BriraTix.Properties.Resources.layout_style_7;
            this.LayoutStyle7.Location = new System.Drawing.Point(24, 346);
            this.LayoutStyle7.Name = "LayoutStyle7";
            this.LayoutStyle7.Size = new System.Drawing.Size(208, 126);
            this.LayoutStyle7.TabIndex = 5;
            this.LayoutStyle7.TabStop = false;
            this.LayoutStyle7.Click += new System.EventHandler(this.LayoutStyle_Click);
            this.LayoutStyle7.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.LayoutStyle_MouseDoubleClick);
            // 
            // LayoutStyle8
            // 
            this.LayoutStyle8.BackgroundImage = global::BriraTix.Properties.Resources.layout_style_8;
            this.LayoutStyle8.Location = new System.Drawing.Point(256, 346);
            this.LayoutStyle8.Name = "LayoutStyle8";
            this.LayoutStyle8.Size = new System.Drawing.Size(208, 126);
            this.LayoutStyle8.TabIndex = 4;
            this.LayoutStyle8.TabStop = false;
            this.LayoutStyle8.Click += new System.EventHandler(this.LayoutStyle_Click);
            this.LayoutStyle8.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.LayoutStyle_MouseDoubleClick);
            // 
            // LayoutStyle6
            // 
            this.LayoutStyle6.BackgroundImage = global::BriraTix.Properties.Resources.layout_style_6;
            this.LayoutStyle6.Location = new System.Drawing.Point(488, 196);
            this.LayoutStyle6.Name = "LayoutStyle6";
            this.LayoutStyle6.Size = new System.Drawing.Size(208, 126);
            this.LayoutStyle6.TabIndex = 3;
            this.LayoutStyle6.TabStop = false;
            this.LayoutStyle6.Click += new System.EventHandler(this.LayoutStyle_Click);
            this.LayoutStyle6.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.LayoutStyle_MouseDoubleClick);
            // 
            // LayoutStyle5
            // 
            this.LayoutStyle5.BackgroundImage = global::BriraTix.Properties.Resources.layout_style_5;
            this.LayoutStyle5.Location = new System.Drawing.Point(256, 196);
            this.LayoutStyle5.Name = "LayoutStyle5";
            this.LayoutStyle5.Size = new System.Drawing.Size(208, 126);
            this.LayoutStyle5.TabIndex = 2;
            this.LayoutStyle5.TabStop = false;
            this.LayoutStyle5.Click += new System.EventHandler(this.LayoutStyle_Click);
            this.LayoutStyle5.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.LayoutStyle_MouseDoubleClick);
            // 
            // LayoutStyle1
            // 
            this.LayoutStyle1.BackgroundImage = global::BriraTix.Properties.Resources.layout_style_1;
            this.LayoutStyle1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.LayoutStyle1.Location = new System.Drawing.Point(24, 46);
            this.LayoutStyle1.Name = "LayoutStyle1";
            this.LayoutStyle1.Size = new System.Drawing.Size(208, 126);
            this.LayoutStyle1.TabIndex = 1;
            this.LayoutStyle1.TabStop = false;
            this.LayoutStyle1.Click += new System.EventHandler(this.LayoutStyle_Click);
            this.LayoutStyle1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.LayoutStyle_MouseDoubleClick);
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.LightGray;
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(718, 1);
            this.panel2.TabIndex = 0;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox1.BackgroundImage = global::BriraTix.Properties.Resources.logo;
            this.pictureBox1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.pictureBox1.Location = new System.Drawing.Point(310, 6);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(100, 19);
            this.pictureBox1.TabIndex = 1;
            this.pictureBox1.TabStop = false;
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(234)))), ((int)(((byte)(234)))));
            this.panel3.Controls.Add(this.skinButton1);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel3.Location = new System.Drawing.Point(4, 556);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(712, 40);
            this.panel3.TabIndex = 2;
            // 
            // skinButton1
            // 
            this.skinButton1.BackColor = System.Drawing.Color.Transparent;
            this.skinButton1.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(150)))), ((int)(((byte)(249)))));
            this.skinButton1.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(150)))), ((int)(((byte)(249)))));
            this.skinButton1.ControlState = CCWin.SkinClass.ControlState.Normal;
            this.skinButton1.DownBack = null;
            this.skinButton1.DownBaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(150)))), ((int)(((byte)(249)))));
            this.skinButton1.ForeColor = System.Drawing.Color.White;
            this.skinButton1.IsDrawBorder = false;
            this.skinButton1.IsDrawGlass = false;
            this.skinButton1.Location = new System.Drawing.Point(306, 8);
            this.skinButton1.MouseBack = null;
            this.skinButton1.MouseBaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(150)))), ((int)(((byte)(249)))));
            this.skinButton1.Name = "skinButton1";
            this.skinButton1.NormlBack = null;
            this.skinButton1.RoundStyle = CCWin.SkinClass.RoundStyle.All;
            this.skinButton1.Size = new System.Drawing.Size(100, 24);
            this.skinButton1.TabIndex = 0;
            this.skinButton1.Text = "新建项目";
            this.skinButton1.UseVisualStyleBackColor = false;
            this.skinButton1.Click += new System.EventHandler(this.skinButton1_Click);
            // 
            // DralaTorModelForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(234)))), ((int)(((byte)(234)))));
            this.CanResize = false;
            this.CaptionBackColorBottom = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(234)))), ((int)(((byte)(234)))));
            this.CaptionBackColorTop = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(234)))), ((int)(((byte)(234)))));
            this.CaptionHeight = 26;
            this.ClientSize = new System.Drawing.Size(720, 600);
            this.CloseBoxSize = new System.Drawing.Size(46, 26);
            this.CloseDownBack = global::BriraTix.Properties.Resources.software_quit_slip;
            this.CloseMouseBack = global::BriraTix.Properties.Resources.software_quit_slip;
            this.CloseNormlBack = global::BriraTix.Properties.Resources.software_quit;
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.panel_Main);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaxDownBack = global::BriraTix.Properties.Resources.software_maximize_slip;
            this.MaximizeBox = false;
            this.MaxMouseBack = global::BriraTix.Properties.Resources.software_maximize_slip;
            this.MaxNormlBack = global::BriraTix.Properties.Resources.software_maximize;
            this.MaxSize = new System.Drawing.Size(46, 26);
            this.MiniDownBack = global::BriraTix.Properties.Resources.software_minimize_slip;
            this.MinimizeBox = false;
            this.MiniMouseBack = global::BriraTix.Properties.Resources.software_minimize_slip;
            this.MiniNormlBack = global::BriraTix.Properties.Resources.software_minimize;
            this.MiniSize = new System.Drawing.Size(46, 26);
            this.Name = "DralaTorModelForm";
            this.RestoreDownBack = global::BriraTix.Properties.Resources.software_narrow_slip;
            this.RestoreMouseBack = global::BriraTix.Properties.Resources.software_narrow_slip;
            this.RestoreNormlBack = global::BriraTix.Properties.Resources.software_narrow;
            this.RoundStyle = CCWin.SkinClass.RoundStyle.None;
            this.ShowDrawIcon = false;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "";
            this.TopMost = true;
            this.panel_Main.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox10)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LayoutStyle2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LayoutStyle3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LayoutStyle4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LayoutStyle7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LayoutStyle8)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LayoutStyle6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LayoutStyle5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LayoutStyle1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panel3.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel_Main;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.PictureBox pictureBox10;
        private System.Windows.Forms.PictureBox LayoutStyle2;
        private System.Windows.Forms.PictureBox LayoutStyle3;
        private System.Windows.Forms.PictureBox LayoutStyle4;
        private System.Windows.Forms.PictureBox LayoutStyle7;
        private System.Windows.Forms.PictureBox LayoutStyle8;
        private System.Windows.Forms.PictureBox LayoutStyle6;
        private System.Windows.Forms.PictureBox LayoutStyle5;
        private System.Windows.Forms.Panel panel3;
        private CCWin.SkinControl.SkinButton skinButton1;
        private System.Windows.Forms.PictureBox LayoutStyle1;
    }
}
