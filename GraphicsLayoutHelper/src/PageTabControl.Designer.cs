namespace GraphicsLayoutHelper
{
    partial class PageTabControl
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel panel_RightBorder;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel_BottomBorder;
        public System.Windows.Forms.Label ContentLable;
        public System.Windows.Forms.PictureBox PictureBox_DeleteBtn;
        private System.Windows.Forms.Panel panel_LeftBorder;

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

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.panel_RightBorder = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel_BottomBorder = new System.Windows.Forms.Panel();
            this.ContentLable = new System.Windows.Forms.Label();
            this.PictureBox_DeleteBtn = new System.Windows.Forms.PictureBox();
            this.panel_LeftBorder = new System.Windows.Forms.Panel();
            this.panel_RightBorder.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PictureBox_DeleteBtn)).BeginInit();
            this.SuspendLayout();
            // 
            // panel_RightBorder
            // 
            this.panel_RightBorder.BackColor = System.Drawing.Color.LightGray;
            this.panel_RightBorder.Controls.Add(this.panel1);
            this.panel_RightBorder.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel_RightBorder.Location = new System.Drawing.Point(131, 0);
            this.panel_RightBorder.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panel_RightBorder.Name = "panel_RightBorder";
            this.panel_RightBorder.Size = new System.Drawing.Size(1, 29);
            this.panel_RightBorder.TabIndex = 1;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.LightGray;
            this.panel1.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1, 29);
            this.panel1.TabIndex = 2;
            // 
            // panel_BottomBorder
            // 
            this.panel_BottomBorder.BackColor = System.Drawing.Color.LightGray;
            this.panel_BottomBorder.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel_BottomBorder.Location = new System.Drawing.Point(0, 28);
            this.panel_BottomBorder.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panel_BottomBorder.Name = "panel_BottomBorder";
            this.panel_BottomBorder.Size = new System.Drawing.Size(131, 1);
            this.panel_BottomBorder.TabIndex = 1;
            // 
            // ContentLable
            // 
            this.ContentLable.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.ContentLable.Location = new System.Drawing.Point(3, 6);
            this.ContentLable.Name = "ContentLable";
            this.ContentLable.Size = new System.Drawing.Size(104, 19);
            this.ContentLable.TabIndex = 2;
            this.ContentLable.Text = "label1asd";
            this.ContentLable.MouseClick += new System.Windows.Forms.MouseEventHandler(this.PageTabControl_MouseClick);
            // 
            // PictureBox_DeleteBtn
            // 
            this.PictureBox_DeleteBtn.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.PictureBox_DeleteBtn.BackgroundImage = global::GraphicsLayoutHelper.Properties.Resources.tag_close_mouse_off;
            this.PictureBox_DeleteBtn.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.PictureBox_DeleteBtn.Location = new System.Drawing.Point(108, 3);
            this.PictureBox_DeleteBtn.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.PictureBox_DeleteBtn.Name = "PictureBox_DeleteBtn";
            this.PictureBox_DeleteBtn.Size = new System.Drawing.Size(22, 25);
            this.PictureBox_DeleteBtn.TabIndex = 3;
            this.PictureBox_DeleteBtn.TabStop = false;
            this.PictureBox_DeleteBtn.Click += new System.EventHandler(this.PictureBox_DeleteBtn_Click);
            this.PictureBox_DeleteBtn.MouseLeave += new System.EventHandler(this.pictureBox_DeleteBtn_MouseLeave);
            this.PictureBox_DeleteBtn.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBox_DeleteBtn_MouseMove);
            // 
            // panel_LeftBorder
            // 
            this.panel_LeftBorder.BackColor = System.Drawing.Color.LightGray;
            this.panel_LeftBorder.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel_LeftBorder.Location = new System.Drawing.Point(0, 0);
            this.panel_LeftBorder.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panel_LeftBorder.Name = "panel_LeftBorder";
            this.panel_LeftBorder.Size = new System.Drawing.Size(1, 28);
            this.panel_LeftBorder.TabIndex = 4;
            // 
            // PageTabControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(228)))), ((int)(((byte)(226)))), ((int)(((byte)(229)))));
            this.Controls.Add(this.panel_LeftBorder);
            this.Controls.Add(this.PictureBox_DeleteBtn);
            this.Controls.Add(this.panel_BottomBorder);
            this.Controls.Add(this.panel_RightBorder);
            this.Controls.Add(this.ContentLable);
            this.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "PageTabControl";
            this.Size = new System.Drawing.Size(132, 29);
            this.panel_RightBorder.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.PictureBox_DeleteBtn)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
