namespace DralaTorAPP
{
    partial class CloudAfterlogin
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

        #region 组件设计器生成的代码

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CloudAfterlogin));
            this.panel_top = new System.Windows.Forms.Panel();
            this.panel_CloudList = new System.Windows.Forms.Panel();
            this.label_cloudProjectCount = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.panel_NoCurrProject = new System.Windows.Forms.Panel();
            this.panel_loading1 = new System.Windows.Forms.Panel();
            this.panel_LoadingContainer = new System.Windows.Forms.Panel();
            this.label3 = new System.Windows.Forms.Label();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.tv_cloudProject = new CCWin.SkinControl.SkinTreeView();
            this.panel_UserInfo = new System.Windows.Forms.Panel();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.lbl_userEmail = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel_TopBorder = new System.Windows.Forms.Panel();
            this.panel_loading2 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.label4 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.tv_recycle = new CCWin.SkinControl.SkinTreeView();
            this.panel_recycleTop = new System.Windows.Forms.Panel();
            this.lbl_recycleCount = new System.Windows.Forms.Label();
            this.picBox_recycleListClose = new System.Windows.Forms.PictureBox();
            this.label2 = new System.Windows.Forms.Label();
            this.pictureBox4 = new System.Windows.Forms.PictureBox();
            this.panel_top.SuspendLayout();
            this.panel_CloudList.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.panel_NoCurrProject.SuspendLayout();
            this.panel_loading1.SuspendLayout();
            this.panel_LoadingContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.panel_UserInfo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.panel_loading2.SuspendLayout();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panel_recycleTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picBox_recycleListClose)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).BeginInit();
            this.SuspendLayout();
            // 
            // panel_top
            // 
            this.panel_top.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(232)))), ((int)(((byte)(232)))));
            this.panel_top.Controls.Add(this.panel_CloudList);
            this.panel_top.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel_top.Location = new System.Drawing.Point(0, 0);
            this.panel_top.Name = "panel_top";
            this.panel_top.Size = new System.Drawing.Size(200, 30);
            this.panel_top.TabIndex = 5;
            // 
            // panel_CloudList
            // 
            this.panel_CloudList.Controls.Add(this.label_cloudProjectCount);
            this.panel_CloudList.Controls.Add(this.label1);
            this.panel_CloudList.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel_CloudList.Location = new System.Drawing.Point(0, 0);
            this.panel_CloudList.Name = "panel_CloudList";
            this.panel_CloudList.Size = new System.Drawing.Size(200, 30);
            this.panel_CloudList.TabIndex = 11;
            // 
            // label_cloudProjectCount
            // 
            this.label_cloudProjectCount.AutoSize = true;
            this.label_cloudProjectCount.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.label_cloudProjectCount.Location = new System.Drawing.Point(58, 7);
            this.label_cloudProjectCount.Name = "label_cloudProjectCount";
            this.label_cloudProjectCount.Size = new System.Drawing.Size(23, 17);
            this.label_cloudProjectCount.TabIndex = 1;
            this.label_cloudProjectCount.Text = "(0)";
            this.label_cloudProjectCount.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label1.Location = new System.Drawing.Point(4, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(56, 17);
            this.label1.TabIndex = 0;
            this.label1.Text = "云端项目";
            // 
            // splitContainer
            // 
            this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer.Location = new System.Drawing.Point(0, 30);
            this.splitContainer.Name = "splitContainer";
            this.splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.Controls.Add(this.panel_NoCurrProject);
            this.splitContainer.Panel1.Controls.Add(this.panel_UserInfo);
            this.splitContainer.Panel1.Controls.Add(this.panel_TopBorder);
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(247)))), ((int)(((byte)(247)))));
            this.splitContainer.Panel2.Controls.Add(this.panel_loading2);
            this.splitContainer.Panel2.Controls.Add(this.tv_recycle);
            this.splitContainer.Panel2.Controls.Add(this.panel_recycleTop);
            this.splitContainer.Size = new System.Drawing.Size(200, 736);
            this.splitContainer.SplitterDistance = 563;
            this.splitContainer.TabIndex = 6;
            // 
            // panel_NoCurrProject
            // 
            this.panel_NoCurrProject.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(247)))), ((int)(((byte)(247)))));
            this.panel_NoCurrProject.Controls.Add(this.panel_loading1);
            this.panel_NoCurrProject.Controls.Add(this.tv_cloudProject);
            this.panel_NoCurrProject.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel_NoCurrProject.Location = new System.Drawing.Point(0, 1);
            this.panel_NoCurrProject.Name = "panel_NoCurrProject";
            this.panel_NoCurrProject.Size = new System.Drawing.Size(200, 528);
            this.panel_NoCurrProject.TabIndex = 7;
            // 
            // panel_loading1
            // 
            this.panel_loading1.Controls.Add(this.panel_LoadingContainer);
            this.panel_loading1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel_loading1.Location = new System.Drawing.Point(0, 0);
            this.panel_loading1.Name = "panel_loading1";
            this.panel_loading1.Size = new System.Drawing.Size(200, 528);
            this.panel_loading1.TabIndex = 6;
            // 
            // panel_LoadingContainer
            // 
            this.panel_LoadingContainer.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.panel_LoadingContainer.Controls.Add(this.label3);
            this.panel_LoadingContainer.Controls.Add(this.pictureBox3);
            this.panel_LoadingContainer.Location = new System.Drawing.Point(61, 205);
            this.panel_LoadingContainer.Name = "panel_LoadingContainer";
            this.panel_LoadingContainer.Size = new System.Drawing.Size(77, 93);
            this.panel_LoadingContainer.TabIndex = 0;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label3.Location = new System.Drawing.Point(11, 9);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(53, 17);
            this.label3.TabIndex = 3;
            this.label3.Text = "加载中...";
            // 
            // pictureBox3
            // 
            this.pictureBox3.Image = global::DralaTorAPP.Properties.Resources.loading;
            this.pictureBox3.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.pictureBox3.Location = new System.Drawing.Point(15, 34);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new System.Drawing.Size(45, 50);
            this.pictureBox3.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox3.TabIndex = 2;
            this.pictureBox3.TabStop = false;
            // 
            // tv_cloudProject
            // 
            this.tv_cloudProject.BackColor = System.Drawing.SystemColors.Window;
            this.tv_cloudProject.BorderColor = System.Drawing.Color.Transparent;
            this.tv_cloudProject.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tv_cloudProject.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tv_cloudProject.FullRowSelect = true;
            this.tv_cloudProject.HideSelection = false;
            this.tv_cloudProject.ItemHeight = 24;
            this.tv_cloudProject.Location = new System.Drawing.Point(0, 0);
            this.tv_cloudProject.Name = "tv_cloudProject";
            this.tv_cloudProject.ShowLines = false;
            this.tv_cloudProject.Size = new System.Drawing.Size(200, 528);
            this.tv_cloudProject.TabIndex = 0;
            this.tv_cloudProject.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.TreeView_AfterSelect);
            this.tv_cloudProject.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.tv_cloudProject_NodeMouseClick);
            // 
            // panel_UserInfo
            // 
            this.panel_UserInfo.BackColor = System.Drawing.Color.White;
            this.panel_UserInfo.Controls.Add(this.pictureBox2);
            this.panel_UserInfo.Controls.Add(this.lbl_userEmail);
            this.panel_UserInfo.Controls.Add(this.panel1);
            this.panel_UserInfo.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel_UserInfo.Location = new System.Drawing.Point(0, 529);
            this.panel_UserInfo.Name = "panel_UserInfo";
            this.panel_UserInfo.Size = new System.Drawing.Size(200, 34);
            this.panel_UserInfo.TabIndex = 2;
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.Location = new System.Drawing.Point(7, 7);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(20, 20);
            this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox2.TabIndex = 4;
            this.pictureBox2.TabStop = false;
            this.pictureBox2.Click += new System.EventHandler(this.pictureBox2_Click);
            // 
            // lbl_userEmail
            // 
            this.lbl_userEmail.AutoSize = true;
            this.lbl_userEmail.BackColor = System.Drawing.Color.White;
            this.lbl_userEmail.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.lbl_userEmail.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.lbl_userEmail.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lbl_userEmail.Location = new System.Drawing.Point(32, 9);
            this.lbl_userEmail.Margin = new System.Windows.Forms.Padding(0);
            this.lbl_userEmail.Name = "lbl_userEmail";
            this.lbl_userEmail.Size = new System.Drawing.Size(44, 17);
            this.lbl_userEmail.TabIndex = 3;
            this.lbl_userEmail.Text = "未登录";
            this.lbl_userEmail.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.LightGray;
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(200, 1);
            this.panel1.TabIndex = 0;
            // 
            // panel_TopBorder
            // 
            this.panel_TopBorder.BackColor = System.Drawing.Color.LightGray;
            this.panel_TopBorder.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel_TopBorder.Location = new System.Drawing.Point(0, 0);
            this.panel_TopBorder.Name = "panel_TopBorder";
            this.panel_TopBorder.Size = new System.Drawing.Size(200, 1);
            this.panel_TopBorder.TabIndex = 0;
            // 
            // panel_loading2
            // 
            this.panel_loading2.Controls.Add(this.panel3);
            this.panel_loading2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel_loading2.Location = new System.Drawing.Point(0, 36);
            this.panel_loading2.Name = "panel_loading2";
            this.panel_loading2.Size = new System.Drawing.Size(200, 133);
            this.panel_loading2.TabIndex = 6;
            // 
            // panel3
            // 
            this.panel3.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.panel3.Controls.Add(this.label4);
            this.panel3.Controls.Add(this.pictureBox1);
            this.panel3.Location = new System.Drawing.Point(61, 7);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(77, 93);
            this.panel3.TabIndex = 0;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label4.Location = new System.Drawing.Point(11, 9);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(53, 17);
            this.label4.TabIndex = 3;
            this.label4.Text = "加载中...";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::DralaTorAPP.Properties.Resources.loading;
            this.pictureBox1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.pictureBox1.Location = new System.Drawing.Point(15, 34);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(45, 50);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox1.TabIndex = 2;
            this.pictureBox1.TabStop = false;
            // 
            // tv_recycle
            // 
            this.tv_recycle.BackColor = System.Drawing.SystemColors.Window;
            this.tv_recycle.BorderColor = System.Drawing.Color.Transparent;
            this.tv_recycle.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tv_recycle.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tv_recycle.FullRowSelect = true;
            this.tv_recycle.HideSelection = false;
            this.tv_recycle.ItemHeight = 24;
            this.tv_recycle.Location = new System.Drawing.Point(0, 36);
            this.tv_recycle.Name = "tv_recycle";
            this.tv_recycle.ShowLines = false;
            this.tv_recycle.Size = new System.Drawing.Size(200, 133);
            this.tv_recycle.TabIndex = 2;
            this.tv_recycle.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.TreeView_AfterSelect);
            // 
            // panel_recycleTop
            // 
            this.panel_recycleTop.BackColor = System.Drawing.Color.White;
            this.panel_recycleTop.Controls.Add(this.lbl_recycleCount);
            this.panel_recycleTop.Controls.Add(this.picBox_recycleListClose);
            this.panel_recycleTop.Controls.Add(this.label2);
            this.panel_recycleTop.Controls.Add(this.pictureBox4);
            this.panel_recycleTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel_recycleTop.Location = new System.Drawing.Point(0, 0);
            this.panel_recycleTop.Name = "panel_recycleTop";
            this.panel_recycleTop.Size = new System.Drawing.Size(200, 36);
            this.panel_recycleTop.TabIndex = 1;
            // 
            // lbl_recycleCount
            // 
            this.lbl_recycleCount.AutoSize = true;
            this.lbl_recycleCount.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.lbl_recycleCount.Location = new System.Drawing.Point(96, 11);
            this.lbl_recycleCount.Name = "lbl_recycleCount";
            this.lbl_recycleCount.Size = new System.Drawing.Size(23, 17);
            this.lbl_recycleCount.TabIndex = 3;
            this.lbl_recycleCount.Text = "(0)";
            this.lbl_recycleCount.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // picBox_recycleListClose
            // 
            this.picBox_recycleListClose.Image = global::DralaTorAPP.Properties.Resources.wasteList_open;
            this.picBox_recycleListClose.Location = new System.Drawing.Point(170, 8);
            this.picBox_recycleListClose.Name = "picBox_recycleListClose";
            this.picBox_recycleListClose.Size = new System.Drawing.Size(20, 20);
            this.picBox_recycleListClose.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.picBox_recycleListClose.TabIndex = 2;
            this.picBox_recycleListClose.TabStop = false;
            this.picBox_recycleListClose.Click += new System.EventHandler(this.picBox_recycleListClose_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Location = new System.Drawing.Point(29, 11);
            this.label2.Margin = new System.Windows.Forms.Padding(0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(68, 17);
            this.label2.TabIndex = 1;
            this.label2.Text = "云端回收站";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pictureBox4
            // 
            this.pictureBox4.Image = global::DralaTorAPP.Properties.Resources.recycle_icon;
            this.pictureBox4.Location = new System.Drawing.Point(4, 8);
            this.pictureBox4.Name = "pictureBox4";
            this.pictureBox4.Size = new System.Drawing.Size(20, 20);
            this.pictureBox4.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox4.TabIndex = 0;
            this.pictureBox4.TabStop = false;
            // 
            // CloudAfterlogin
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(247)))), ((int)(((byte)(247)))));
            this.Controls.Add(this.splitContainer);
            this.Controls.Add(this.panel_top);
            this.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "CloudAfterlogin";
            this.Size = new System.Drawing.Size(200, 766);
            this.panel_top.ResumeLayout(false);
            this.panel_CloudList.ResumeLayout(false);
            this.panel_CloudList.PerformLayout();
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
            this.splitContainer.ResumeLayout(false);
            this.panel_NoCurrProject.ResumeLayout(false);
            this.panel_loading1.ResumeLayout(false);
            this.panel_LoadingContainer.ResumeLayout(false);
            this.panel_LoadingContainer.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            this.panel_UserInfo.ResumeLayout(false);
            this.panel_UserInfo.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.panel_loading2.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panel_recycleTop.ResumeLayout(false);
            this.panel_recycleTop.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picBox_recycleListClose)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel_top;
        private System.Windows.Forms.Panel panel_CloudList;
        private System.Windows.Forms.Label label_cloudProjectCount;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.SplitContainer splitContainer;
        private System.Windows.Forms.Panel panel_UserInfo;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.Label lbl_userEmail;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel_TopBorder;
        private System.Windows.Forms.Panel panel_recycleTop;
        private System.Windows.Forms.Label lbl_recycleCount;
        private System.Windows.Forms.PictureBox picBox_recycleListClose;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.PictureBox pictureBox4;
        private System.Windows.Forms.Panel panel_NoCurrProject;
        private CCWin.SkinControl.SkinTreeView tv_recycle;
        private CCWin.SkinControl.SkinTreeView tv_cloudProject;
        private System.Windows.Forms.Panel panel_loading1;
        private System.Windows.Forms.Panel panel_LoadingContainer;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.PictureBox pictureBox3;
        private System.Windows.Forms.Panel panel_loading2;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.PictureBox pictureBox1;
    }
}
