namespace GraphicsLayoutHelper
{
    partial class ImagePreViewForm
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
            this.pictureBox_ImageBox = new System.Windows.Forms.PictureBox();
            this.panel1 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_ImageBox)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // pictureBox_ImageBox
            // 
            this.pictureBox_ImageBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox_ImageBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.pictureBox_ImageBox.Location = new System.Drawing.Point(19, 19);
            this.pictureBox_ImageBox.Name = "pictureBox_ImageBox";
            this.pictureBox_ImageBox.Size = new System.Drawing.Size(324, 136);
            this.pictureBox_ImageBox.TabIndex = 0;
            this.pictureBox_ImageBox.TabStop = false;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Black;
            this.panel1.Controls.Add(this.pictureBox_ImageBox);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(4, 28);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(362, 171);
            this.panel1.TabIndex = 1;
            // 
            // ImagePreViewForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.CaptionBackColorBottom = System.Drawing.SystemColors.ActiveCaption;
            this.CaptionBackColorTop = System.Drawing.Color.LavenderBlush;
            this.ClientSize = new System.Drawing.Size(370, 203);
            this.CloseBoxSize = new System.Drawing.Size(46, 26);
            this.CloseDownBack = global::GraphicsLayoutHelper.Properties.Resources.software_quit_slip;
            this.CloseMouseBack = global::GraphicsLayoutHelper.Properties.Resources.software_quit_slip;
            this.CloseNormlBack = global::GraphicsLayoutHelper.Properties.Resources.software_quit;
            this.Controls.Add(this.panel1);
            this.MaxDownBack = global::GraphicsLayoutHelper.Properties.Resources.software_maximize_slip;
            this.MaxMouseBack = global::GraphicsLayoutHelper.Properties.Resources.software_maximize_slip;
            this.MaxNormlBack = global::GraphicsLayoutHelper.Properties.Resources.software_maximize;
            this.MaxSize = new System.Drawing.Size(46, 26);
            this.MiniDownBack = global::GraphicsLayoutHelper.Properties.Resources.software_minimize_slip;
            this.MinimizeBox = false;
            this.MiniMouseBack = global::GraphicsLayoutHelper.Properties.Resources.software_minimize_slip;
            this.MinimumSize = new System.Drawing.Size(200, 200);
            this.MiniNormlBack = global::GraphicsLayoutHelper.Properties.Resources.software_minimize;
            this.MiniSize = new System.Drawing.Size(46, 26);
            this.Name = "ImagePreViewForm";
            this.RestoreDownBack = global::GraphicsLayoutHelper.Properties.Resources.software_narrow_slip;
            this.RestoreMouseBack = global::GraphicsLayoutHelper.Properties.Resources.software_narrow_slip;
            this.RestoreNormlBack = global::GraphicsLayoutHelper.Properties.Resources.software_narrow;
            this.ShowDrawIcon = false;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "图片预览";
            this.TopMost = true;
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_ImageBox)).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.PictureBox pictureBox_ImageBox;
        private System.Windows.Forms.Panel panel1;
    }
}
