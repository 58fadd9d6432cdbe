namespace GraphicsLayoutHelper
{
    partial class MutiPrintForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MutiPrintForm));
            this.label_Title = new System.Windows.Forms.Label();
            this.pictureBox_Q = new System.Windows.Forms.PictureBox();
            this.panel_Main = new System.Windows.Forms.Panel();
            this.Lable_Wait = new MMLable();
            this.pictureBox_Helper = new System.Windows.Forms.PictureBox();
            this.panel_Bottom = new System.Windows.Forms.Panel();
            this.Button_Print = new CCWin.SkinControl.SkinButton();
            this.label_PageCount = new System.Windows.Forms.Label();
            this.Border_bottom = new System.Windows.Forms.Panel();
            this.Border_top = new System.Windows.Forms.Panel();
            this.button_PrintSetting = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_Q)).BeginInit();
            this.panel_Main.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_Helper)).BeginInit();
            this.panel_Bottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // label_Title
            // 
            this.label_Title.AutoSize = true;
            this.label_Title.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label_Title.Location = new System.Drawing.Point(20, 16);
            this.label_Title.Name = "label_Title";
            this.label_Title.Size = new System.Drawing.Size(106, 21);
            this.label_Title.TabIndex = 0;
            this.label_Title.Text = "智能打印预览";
            // 
            // pictureBox_Q
            // 
            this.pictureBox_Q.Image = global::GraphicsLayoutHelper.Properties.Resources.notice_icon;
            this.pictureBox_Q.Location = new System.Drawing.Point(132, 20);
            this.pictureBox_Q.Name = "pictureBox_Q";
            this.pictureBox_Q.Size = new System.Drawing.Size(14, 14);
            this.pictureBox_Q.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox_Q.TabIndex = 1;
            this.pictureBox_Q.TabStop = false;
            this.pictureBox_Q.MouseClick += new System.Windows.Forms.MouseEventHandler(this.pictureBox_Q_MouseClick);
            // 
            // panel_Main
            // 
            this.panel_Main.AutoScroll = true;
            this.panel_Main.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(245)))), ((int)(((byte)(246)))), ((int)(((byte)(247)))));
            this.panel_Main.Controls.Add(this.Lable_Wait);
            this.panel_Main.Controls.Add(this.pictureBox_Helper);
            this.panel_Main.Location = new System.Drawing.Point(1, 52);
            this.panel_Main.Name = "panel_Main";
            this.panel_Main.Size = new System.Drawing.Size(698, 455);
            this.panel_Main.TabIndex = 3;
            this.panel_Main.MouseClick += new System.Windows.Forms.MouseEventHandler(this.panel_Main_MouseClick);
            // 
            // Lable_Wait
            // 
            this.Lable_Wait.AutoSize = true;
            this.Lable_Wait.Location = new System.Drawing.Point(293, 210);
            this.Lable_Wait.Name = "Lable_Wait";
            this.Lable_Wait.Size = new System.Drawing.Size(125, 17);
            this.Lable_Wait.TabIndex = 5;
            this.Lable_Wait.Text = "智能分页中，请稍等...";
            // 
            // pictureBox_Helper
            // 
            this.pictureBox_Helper.Location = new System.Drawing.Point(685, 428);
            this.pictureBox_Helper.Name = "pictureBox_Helper";
            this.pictureBox_Helper.Size = new System.Drawing.Size(10, 20);
            this.pictureBox_Helper.TabIndex = 4;
            this.pictureBox_Helper.TabStop = false;
            // 
            // panel_Bottom
            // 
            this.panel_Bottom.BackColor = System.Drawing.Color.White;
            this.panel_Bottom.Controls.Add(this.button_PrintSetting);
            this.panel_Bottom.Controls.Add(this.Button_Print);
            this.panel_Bottom.Controls.Add(this.label_PageCount);
            this.panel_Bottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel_Bottom.Location = new System.Drawing.Point(4, 508);
            this.panel_Bottom.Name = "panel_Bottom";
            this.panel_Bottom.Size = new System.Drawing.Size(692, 48);
            this.panel_Bottom.TabIndex = 4;
            this.panel_Bottom.MouseClick += new System.Windows.Forms.MouseEventHandler(this.panel_Bottom_MouseClick);
            // 
            // Button_Print
            // 
            this.Button_Print.BackColor = System.Drawing.Color.Transparent;
            this.Button_Print.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(169)))), ((int)(((byte)(255)))));
            this.Button_Print.ControlState = CCWin.SkinClass.ControlState.Normal;
            this.Button_Print.DownBack = null;
            this.Button_Print.FadeGlow = false;
            this.Button_Print.Font = new System.Drawing.Font("微软雅黑", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Button_Print.ForeColor = System.Drawing.Color.White;
            this.Button_Print.IsDrawBorder = false;
            this.Button_Print.IsDrawGlass = false;
            this.Button_Print.Location = new System.Drawing.Point(592, 9);
            this.Button_Print.MouseBack = null;
            this.Button_Print.Name = "Button_Print";
            this.Button_Print.NormlBack = null;
            this.Button_Print.Radius = 4;
            this.Button_Print.RoundStyle = CCWin.SkinClass.RoundStyle.All;
            this.Button_Print.Size = new System.Drawing.Size(88, 30);
            this.Button_Print.TabIndex = 1;
            this.Button_Print.Text = "开始打印";
            this.Button_Print.UseVisualStyleBackColor = false;
            this.Button_Print.MouseClick += new System.Windows.Forms.MouseEventHandler(this.Button_Print_MouseClick);
            // 
            // label_PageCount
            // 
            this.label_PageCount.AutoSize = true;
            this.label_PageCount.Location = new System.Drawing.Point(20, 17);
            this.label_PageCount.Name = "label_PageCount";
            this.label_PageCount.Size = new System.Drawing.Size(66, 17);
            this.label_PageCount.TabIndex = 0;
            this.label_PageCount.Text = "共打印N页";
            // 
            // Border_bottom
            // 
            this.Border_bottom.BackColor = System.Drawing.Color.LightGray;
            this.Border_bottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.Border_bottom.Location = new System.Drawing.Point(4, 507);
            this.Border_bottom.Name = "Border_bottom";
            this.Border_bottom.Size = new System.Drawing.Size(692, 1);
            this.Border_bottom.TabIndex = 5;
            // 
            // Border_top
            // 
            this.Border_top.BackColor = System.Drawing.Color.LightGray;
            this.Border_top.Dock = System.Windows.Forms.DockStyle.Top;
            this.Border_top.Location = new System.Drawing.Point(4, 52);
            this.Border_top.Name = "Border_top";
            this.Border_top.Size = new System.Drawing.Size(692, 1);
            this.Border_top.TabIndex = 6;
            // 
            // button_PrintSetting
            // 
            this.button_PrintSetting.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.button_PrintSetting.Location = new System.Drawing.Point(482, 9);
            this.button_PrintSetting.Name = "button_PrintSetting";
            this.button_PrintSetting.Size = new System.Drawing.Size(91, 30);
            this.button_PrintSetting.TabIndex = 2;
            this.button_PrintSetting.Text = "打印机设置";
            this.button_PrintSetting.UseVisualStyleBackColor = true;
            this.button_PrintSetting.MouseClick += new System.Windows.Forms.MouseEventHandler(this.button_PrintSetting_MouseClick);
            // 
            // MutiPrintForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.CanResize = false;
            this.CaptionHeight = 48;
            this.ClientSize = new System.Drawing.Size(700, 560);
            this.CloseBoxSize = new System.Drawing.Size(46, 26);
            this.CloseDownBack = global::GraphicsLayoutHelper.Properties.Resources.software_quit_slip;
            this.CloseMouseBack = global::GraphicsLayoutHelper.Properties.Resources.software_quit_slip;
            this.CloseNormlBack = global::GraphicsLayoutHelper.Properties.Resources.software_quit;
            this.Controls.Add(this.Border_top);
            this.Controls.Add(this.Border_bottom);
            this.Controls.Add(this.panel_Bottom);
            this.Controls.Add(this.panel_Main);
            this.Controls.Add(this.pictureBox_Q);
            this.Controls.Add(this.label_Title);
            this.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MutiPrintForm";
            this.Radius = 0;
            this.RoundStyle = CCWin.SkinClass.RoundStyle.None;
            this.ShowDrawIcon = false;
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "";
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.MutiPrintForm_MouseClick);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_Q)).EndInit();
            this.panel_Main.ResumeLayout(false);
            this.panel_Main.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_Helper)).EndInit();
            this.panel_Bottom.ResumeLayout(false);
            this.panel_Bottom.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label_Title;
        private System.Windows.Forms.PictureBox pictureBox_Q;
        private System.Windows.Forms.Panel panel_Main;
        private System.Windows.Forms.PictureBox pictureBox_Helper;
        private System.Windows.Forms.Panel panel_Bottom;
        private CCWin.SkinControl.SkinButton Button_Print;
        private System.Windows.Forms.Label label_PageCount;
        private System.Windows.Forms.Panel Border_bottom;
        private System.Windows.Forms.Panel Border_top;
        private MMLable Lable_Wait;
        private System.Windows.Forms.Button button_PrintSetting;
    }
}
