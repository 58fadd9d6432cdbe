namespace GraphicsLayoutHelper
{
    partial class PrintPreViewForm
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PrintPreViewForm));
            this.pictureBox_PreView = new System.Windows.Forms.PictureBox();
            this.pictureBox_NextPage = new System.Windows.Forms.PictureBox();
            this.pictureBox_PrePage = new System.Windows.Forms.PictureBox();
            this.label_pageNumber = new GraphicsLayoutHelper.MMLable();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_PreView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_NextPage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_PrePage)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox_PreView
            // 
            this.pictureBox_PreView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox_PreView.BackColor = System.Drawing.Color.White;
            this.pictureBox_PreView.Location = new System.Drawing.Point(4, 32);
            this.pictureBox_PreView.Name = "pictureBox_PreView";
            this.pictureBox_PreView.Size = new System.Drawing.Size(1174, 690);
            this.pictureBox_PreView.TabIndex = 0;
            this.pictureBox_PreView.TabStop = false;
            // 
            // pictureBox_NextPage
            // 
            this.pictureBox_NextPage.BackColor = System.Drawing.Color.White;
            this.pictureBox_NextPage.Image = global::GraphicsLayoutHelper.Properties.Resources.tool_map_next_icon;
            this.pictureBox_NextPage.Location = new System.Drawing.Point(58, 41);
            this.pictureBox_NextPage.Name = "pictureBox_NextPage";
            this.pictureBox_NextPage.Size = new System.Drawing.Size(40, 24);
            this.pictureBox_NextPage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox_NextPage.TabIndex = 1;
            this.pictureBox_NextPage.TabStop = false;
            this.pictureBox_NextPage.EnabledChanged += new System.EventHandler(this.pictureBox_NextPage_EnabledChanged);
            this.pictureBox_NextPage.MouseClick += new System.Windows.Forms.MouseEventHandler(this.pictureBox_Next_Click);
            this.pictureBox_NextPage.MouseEnter += new System.EventHandler(this.pictureBox_NextPage_MouseEnter);
            this.pictureBox_NextPage.MouseLeave += new System.EventHandler(this.pictureBox_NextPage_MouseLeave);
            // 
            // pictureBox_PrePage
            // 
            this.pictureBox_PrePage.BackColor = System.Drawing.Color.White;
            this.pictureBox_PrePage.Image = global::GraphicsLayoutHelper.Properties.Resources.tool_map_before_icon;
            this.pictureBox_PrePage.Location = new System.Drawing.Point(12, 41);
            this.pictureBox_PrePage.Name = "pictureBox_PrePage";
            this.pictureBox_PrePage.Size = new System.Drawing.Size(40, 24);
            this.pictureBox_PrePage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox_PrePage.TabIndex = 2;
            this.pictureBox_PrePage.TabStop = false;
            this.pictureBox_PrePage.EnabledChanged += new System.EventHandler(this.pictureBox_PrePage_EnabledChanged);
            this.pictureBox_PrePage.MouseClick += new System.Windows.Forms.MouseEventHandler(this.pictureBox_pre_Click);
            this.pictureBox_PrePage.MouseEnter += new System.EventHandler(this.pictureBox_PrePage_MouseEnter);
            this.pictureBox_PrePage.MouseLeave += new System.EventHandler(this.pictureBox_PrePage_MouseLeave);
            // 
            // label_pageNumber
            // 
            this.label_pageNumber.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label_pageNumber.AutoSize = true;
            this.label_pageNumber.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.label_pageNumber.ForeColor = System.Drawing.Color.White;
            this.label_pageNumber.Location = new System.Drawing.Point(1119, 37);
            this.label_pageNumber.Name = "label_pageNumber";
            this.label_pageNumber.Size = new System.Drawing.Size(43, 17);
            this.label_pageNumber.TabIndex = 3;
            this.label_pageNumber.Text = "页码 1";
            // 
            // PrintPreViewForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(34)))), ((int)(((byte)(34)))), ((int)(((byte)(34)))));
            this.CaptionBackColorBottom = System.Drawing.SystemColors.ActiveCaption;
            this.CaptionBackColorTop = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(1182, 726);
            this.CloseBoxSize = new System.Drawing.Size(46, 26);
            this.CloseDownBack = global::GraphicsLayoutHelper.Properties.Resources.software_quit_slip;
            this.CloseMouseBack = global::GraphicsLayoutHelper.Properties.Resources.software_quit_slip;
            this.CloseNormlBack = global::GraphicsLayoutHelper.Properties.Resources.software_quit;
            this.Controls.Add(this.label_pageNumber);
            this.Controls.Add(this.pictureBox_PrePage);
            this.Controls.Add(this.pictureBox_NextPage);
            this.Controls.Add(this.pictureBox_PreView);
            this.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MaxDownBack = global::GraphicsLayoutHelper.Properties.Resources.software_maximize_slip;
            this.MaxMouseBack = global::GraphicsLayoutHelper.Properties.Resources.software_maximize_slip;
            this.MaxNormlBack = global::GraphicsLayoutHelper.Properties.Resources.software_maximize;
            this.MaxSize = new System.Drawing.Size(46, 26);
            this.MiniDownBack = global::GraphicsLayoutHelper.Properties.Resources.software_minimize_slip;
            this.MiniMouseBack = global::GraphicsLayoutHelper.Properties.Resources.software_minimize_slip;
            this.MiniNormlBack = global::GraphicsLayoutHelper.Properties.Resources.software_minimize;
            this.MiniSize = new System.Drawing.Size(46, 26);
            this.Name = "PrintPreViewForm";
            this.RestoreDownBack = global::GraphicsLayoutHelper.Properties.Resources.software_narrow_slip;
            this.RestoreMouseBack = global::GraphicsLayoutHelper.Properties.Resources.software_narrow_slip;
            this.RestoreNormlBack = global::GraphicsLayoutHelper.Properties.Resources.software_narrow;
            this.RoundStyle = CCWin.SkinClass.RoundStyle.None;
            this.ShowDrawIcon = false;
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "预览";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_PreView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_NextPage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_PrePage)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.PictureBox pictureBox_PreView;
        private System.Windows.Forms.PictureBox pictureBox_NextPage;
        private System.Windows.Forms.PictureBox pictureBox_PrePage;
        private MMLable label_pageNumber;
    }
}
