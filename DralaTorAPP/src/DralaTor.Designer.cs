namespace DralaTorAPP
{
    partial class DralaTor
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
            if (disposing)
            {
                // The window's Notify/Infrastucture subscriptions are dropped with it, so a
                // disposed window is no longer called by the shared event aggregator.
                this.UnsubscribeEvents();
                if (components != null)
                {
                    components.Dispose();
                }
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
            this.toolStrip_Menu = new System.Windows.Forms.ToolStrip();
            this.toolStripDropDownButton_Project = new System.Windows.Forms.ToolStripDropDownButton();
            this.toolStripMenuItem_NewProject = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_NewMap = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_NewFolder = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem_OpenProject = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_DeleteProject = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem_Import = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_Export = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripDropDownButton_View = new System.Windows.Forms.ToolStripDropDownButton();
            this.toolStripMenuItem_Enlarge = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_Narrow = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem_ExpandAll = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_CollapseAll = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripButton_Help = new System.Windows.Forms.ToolStripButton();
            this.panel_shortcut = new System.Windows.Forms.Panel();
            this.picLeftFold = new System.Windows.Forms.PictureBox();
            this.pictureBtn_AddVertiMnt = new System.Windows.Forms.PictureBox();
            this.pictureBtn_AddFolder = new System.Windows.Forms.PictureBox();
            this.pictureBtn_Pre = new System.Windows.Forms.PictureBox();
            this.pictureBtn_Next = new System.Windows.Forms.PictureBox();
            this.pictureBtn_Back = new System.Windows.Forms.PictureBox();
            this.pictureBtn_Forward = new System.Windows.Forms.PictureBox();
            this.pictureBtn_Enlarge = new System.Windows.Forms.PictureBox();
            this.pictureBtn_Narrow = new System.Windows.Forms.PictureBox();
            this.pictureBtn_ScreenShot = new System.Windows.Forms.PictureBox();
            this.pictureBtn_Print = new System.Windows.Forms.PictureBox();
            this.pictureBtn_Share = new System.Windows.Forms.PictureBox();
            this.pictureBox_ShareToFriend = new System.Windows.Forms.PictureBox();
            this.pictureBox_TwoBarCode = new System.Windows.Forms.PictureBox();
            this.pictureBoxBtn_Q = new System.Windows.Forms.PictureBox();
            this.pictureBtn_feed = new System.Windows.Forms.PictureBox();
            this.UserIconBox = new System.Windows.Forms.PictureBox();
            this.uploadBtn = new System.Windows.Forms.PictureBox();
            this.DownloadBtn = new System.Windows.Forms.PictureBox();
            this.ToolButton_Font = new System.Windows.Forms.PictureBox();
            this.ToolButton_Skin = new System.Windows.Forms.PictureBox();
            this.ToolButton_Search = new System.Windows.Forms.PictureBox();
            this.ToolButton_Cloud = new System.Windows.Forms.PictureBox();
            this.Panel_Treeview = new System.Windows.Forms.Panel();
            this.splitContainer_left = new System.Windows.Forms.SplitContainer();
            this.FileTreeView = new CCWin.SkinControl.SkinTreeView();
            this.imageList_FileTree = new System.Windows.Forms.ImageList(this.components);
            this.panel_ProjectTitle = new System.Windows.Forms.Panel();
            this.lbl_projectCount = new System.Windows.Forms.Label();
            this.label_project = new System.Windows.Forms.Label();
            this.pictureBox_ProjectMenu = new System.Windows.Forms.PictureBox();
            this.panel_LoadingContainer = new System.Windows.Forms.Panel();
            this.panel_loading = new System.Windows.Forms.Panel();
            this.label_loading = new System.Windows.Forms.Label();
            this.pictureBox_loading = new System.Windows.Forms.PictureBox();
            this.tv_localRecycle = new CCWin.SkinControl.SkinTreeView();
            this.imageList_Recycle = new System.Windows.Forms.ImageList(this.components);
            this.panel_RecycleTitle = new System.Windows.Forms.Panel();
            this.label_recycleCount = new System.Windows.Forms.Label();
            this.label_recycle = new System.Windows.Forms.Label();
            this.pictureBox_recycleIcon = new System.Windows.Forms.PictureBox();
            this.pictureBox_recycleListClose = new System.Windows.Forms.PictureBox();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.panel_Right = new System.Windows.Forms.Panel();
            this.FontTool = new BriraTix.FormAndCtrls.FontTool();
            this.SkinTool = new BriraTix.FormAndCtrls.SkinTool();
            this.SearchTool = new BriraTix.FormAndCtrls.SearchTool();
            this.CloudToolBeforeLogin = new System.Windows.Forms.Panel();
            this.button_CloudLogin = new System.Windows.Forms.Button();
            this.label_CloudLoginTip = new System.Windows.Forms.Label();
            this.CloudToolAfterLogin = new DralaTorAPP.CloudAfterlogin(this);
            this.panel_Center = new System.Windows.Forms.Panel();
            this.panel_Main = new System.Windows.Forms.Panel();
            this.panel_ManPanelCaption = new System.Windows.Forms.Panel();
            this.label5 = new System.Windows.Forms.Label();
            this.pictureBox_Expend = new System.Windows.Forms.PictureBox();
            this._toolPaneTimer = new System.Windows.Forms.Timer(this.components);
            this._projectPaneTimer = new System.Windows.Forms.Timer(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.toolStrip_Menu.SuspendLayout();
            this.panel_shortcut.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picLeftFold)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBtn_AddVertiMnt)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBtn_AddFolder)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBtn_Pre)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBtn_Next)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBtn_Back)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBtn_Forward)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBtn_Enlarge)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBtn_Narrow)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBtn_ScreenShot)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBtn_Print)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBtn_Share)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_ShareToFriend)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_TwoBarCode)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxBtn_Q)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBtn_feed)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.UserIconBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uploadBtn)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DownloadBtn)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ToolButton_Font)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ToolButton_Skin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ToolButton_Search)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ToolButton_Cloud)).BeginInit();
            this.Panel_Treeview.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer_left)).BeginInit();
            this.splitContainer_left.Panel1.SuspendLayout();
            this.splitContainer_left.Panel2.SuspendLayout();
            this.splitContainer_left.SuspendLayout();
            this.panel_ProjectTitle.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_ProjectMenu)).BeginInit();
            this.panel_LoadingContainer.SuspendLayout();
            this.panel_loading.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_loading)).BeginInit();
            this.panel_RecycleTitle.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_recycleIcon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_recycleListClose)).BeginInit();
            this.panel_Right.SuspendLayout();
            this.CloudToolBeforeLogin.SuspendLayout();
            this.panel_Center.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_Expend)).BeginInit();
            this.SuspendLayout();
            // 
            // toolStrip_Menu
            // 
            this.toolStrip_Menu.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(245)))), ((int)(((byte)(245)))), ((int)(((byte)(245)))));
            this.toolStrip_Menu.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.toolStrip_Menu.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip_Menu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripDropDownButton_Project,
            this.toolStripDropDownButton_View,
            this.toolStripButton_Help});
            this.toolStrip_Menu.Location = new System.Drawing.Point(0, 0);
            this.toolStrip_Menu.Name = "toolStrip_Menu";
            this.toolStrip_Menu.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolStrip_Menu.Size = new System.Drawing.Size(1200, 25);
            this.toolStrip_Menu.TabIndex = 0;
            this.toolStrip_Menu.Text = "toolStrip_Menu";
            // 
            // toolStripDropDownButton_Project
            // 
            this.toolStripDropDownButton_Project.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripDropDownButton_Project.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem_NewProject,
            this.toolStripMenuItem_NewMap,
            this.toolStripMenuItem_NewFolder,
            this.toolStripSeparator1,
            this.toolStripMenuItem_OpenProject,
            this.toolStripMenuItem_DeleteProject,
            this.toolStripSeparator2,
            this.toolStripMenuItem_Import,
            this.toolStripMenuItem_Export});
            this.toolStripDropDownButton_Project.Name = "toolStripDropDownButton_Project";
            this.toolStripDropDownButton_Project.Size = new System.Drawing.Size(45, 22);
            this.toolStripDropDownButton_Project.Text = "项目";
            this.toolStripDropDownButton_Project.DropDownOpening += new System.EventHandler(this.toolStripDropDownButton_Project_DropDownOpening);
            // 
            // toolStripMenuItem_NewProject
            // 
            this.toolStripMenuItem_NewProject.Image = global::DralaTorAPP.Properties.Resources.pop_new_project_icon;
            this.toolStripMenuItem_NewProject.Name = "toolStripMenuItem_NewProject";
            this.toolStripMenuItem_NewProject.Size = new System.Drawing.Size(180, 22);
            this.toolStripMenuItem_NewProject.Text = "新建项目";
            this.toolStripMenuItem_NewProject.Click += new System.EventHandler(this.ToolStripMenuItem_NewProject_Click);
            // 
            // toolStripMenuItem_NewMap
            // 
            this.toolStripMenuItem_NewMap.Image = global::DralaTorAPP.Properties.Resources.pop_new_vertical_icon;
            this.toolStripMenuItem_NewMap.Name = "toolStripMenuItem_NewMap";
            this.toolStripMenuItem_NewMap.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.E)));
            this.toolStripMenuItem_NewMap.Size = new System.Drawing.Size(180, 22);
            this.toolStripMenuItem_NewMap.Text = "新建知识结构图";
            this.toolStripMenuItem_NewMap.Click += new System.EventHandler(this.pictureBtn_AddVertiMnt_MClick);
            // 
            // toolStripMenuItem_NewFolder
            // 
            this.toolStripMenuItem_NewFolder.Image = global::DralaTorAPP.Properties.Resources.pop_new_folder_icon;
            this.toolStripMenuItem_NewFolder.Name = "toolStripMenuItem_NewFolder";
            this.toolStripMenuItem_NewFolder.Size = new System.Drawing.Size(180, 22);
            this.toolStripMenuItem_NewFolder.Text = "新建文件夹";
            this.toolStripMenuItem_NewFolder.Click += new System.EventHandler(this.pictureBtn_AddFolder_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(177, 6);
            // 
            // toolStripMenuItem_OpenProject
            // 
            this.toolStripMenuItem_OpenProject.Image = global::DralaTorAPP.Properties.Resources.pop_open_file_icon;
            this.toolStripMenuItem_OpenProject.Name = "toolStripMenuItem_OpenProject";
            this.toolStripMenuItem_OpenProject.Size = new System.Drawing.Size(180, 22);
            this.toolStripMenuItem_OpenProject.Text = "打开项目";
            // 
            // toolStripMenuItem_DeleteProject
            // 
            this.toolStripMenuItem_DeleteProject.Image = global::DralaTorAPP.Properties.Resources.pop_delete_icon;
            this.toolStripMenuItem_DeleteProject.Name = "toolStripMenuItem_DeleteProject";
            this.toolStripMenuItem_DeleteProject.Size = new System.Drawing.Size(180, 22);
            this.toolStripMenuItem_DeleteProject.Text = "删除项目";
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(177, 6);
            // 
            // toolStripMenuItem_Import
            // 
            this.toolStripMenuItem_Import.Name = "toolStripMenuItem_Import";
            this.toolStripMenuItem_Import.Size = new System.Drawing.Size(180, 22);
            this.toolStripMenuItem_Import.Text = "导入文件";
            this.toolStripMenuItem_Import.Click += new System.EventHandler(this.item_ImportFile_Click);
            // 
            // toolStripMenuItem_Export
            // 
            this.toolStripMenuItem_Export.Name = "toolStripMenuItem_Export";
            this.toolStripMenuItem_Export.Size = new System.Drawing.Size(180, 22);
            this.toolStripMenuItem_Export.Text = "导出文件";
            this.toolStripMenuItem_Export.Click += new System.EventHandler(this.item_ExportFile_Click);
            // 
            // toolStripDropDownButton_View
            // 
            this.toolStripDropDownButton_View.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripDropDownButton_View.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem_Enlarge,
            this.toolStripMenuItem_Narrow,
            this.toolStripSeparator3,
            this.toolStripMenuItem_ExpandAll,
            this.toolStripMenuItem_CollapseAll});
            this.toolStripDropDownButton_View.Name = "toolStripDropDownButton_View";
            this.toolStripDropDownButton_View.Size = new System.Drawing.Size(45, 22);
            this.toolStripDropDownButton_View.Text = "视图";
            // 
            // toolStripMenuItem_Enlarge
            // 
            this.toolStripMenuItem_Enlarge.Enabled = false;
            this.toolStripMenuItem_Enlarge.Image = global::DralaTorAPP.Properties.Resources.pop_enlarge_icon;
            this.toolStripMenuItem_Enlarge.Name = "toolStripMenuItem_Enlarge";
            this.toolStripMenuItem_Enlarge.Size = new System.Drawing.Size(180, 22);
            this.toolStripMenuItem_Enlarge.Tag = "Enlarge";
            this.toolStripMenuItem_Enlarge.Text = "放大";
            this.toolStripMenuItem_Enlarge.Click += new System.EventHandler(this.pictureBtn_Enlarge_Click);
            // 
            // toolStripMenuItem_Narrow
            // 
            this.toolStripMenuItem_Narrow.Enabled = false;
            this.toolStripMenuItem_Narrow.Image = global::DralaTorAPP.Properties.Resources.pop_narrow_icon;
            this.toolStripMenuItem_Narrow.Name = "toolStripMenuItem_Narrow";
            this.toolStripMenuItem_Narrow.Size = new System.Drawing.Size(180, 22);
            this.toolStripMenuItem_Narrow.Tag = "Narrow";
            this.toolStripMenuItem_Narrow.Text = "缩小";
            this.toolStripMenuItem_Narrow.Click += new System.EventHandler(this.pictureBtn_Narrow_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(177, 6);
            // 
            // toolStripMenuItem_ExpandAll
            // 
            this.toolStripMenuItem_ExpandAll.Name = "toolStripMenuItem_ExpandAll";
            this.toolStripMenuItem_ExpandAll.Size = new System.Drawing.Size(180, 22);
            this.toolStripMenuItem_ExpandAll.Text = "全部展开";
            this.toolStripMenuItem_ExpandAll.Click += new System.EventHandler(this.item_ExpendAllNode_Click);
            // 
            // toolStripMenuItem_CollapseAll
            // 
            this.toolStripMenuItem_CollapseAll.Name = "toolStripMenuItem_CollapseAll";
            this.toolStripMenuItem_CollapseAll.Size = new System.Drawing.Size(180, 22);
            this.toolStripMenuItem_CollapseAll.Text = "全部收起";
            this.toolStripMenuItem_CollapseAll.Click += new System.EventHandler(this.item_CollapseAllNode_Click);
            // 
            // toolStripButton_Help
            // 
            this.toolStripButton_Help.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripButton_Help.Name = "toolStripButton_Help";
            this.toolStripButton_Help.Size = new System.Drawing.Size(36, 22);
            this.toolStripButton_Help.Text = "帮助";
            this.toolStripButton_Help.Click += new System.EventHandler(this.toolStripButton_Help_Click);
            // 
            // panel_shortcut
            // 
            this.panel_shortcut.BackColor = System.Drawing.Color.White;
            this.panel_shortcut.Controls.Add(this.picLeftFold);
            this.panel_shortcut.Controls.Add(this.pictureBtn_AddVertiMnt);
            this.panel_shortcut.Controls.Add(this.pictureBtn_AddFolder);
            this.panel_shortcut.Controls.Add(this.pictureBtn_Pre);
            this.panel_shortcut.Controls.Add(this.pictureBtn_Next);
            this.panel_shortcut.Controls.Add(this.pictureBtn_Back);
            this.panel_shortcut.Controls.Add(this.pictureBtn_Forward);
            this.panel_shortcut.Controls.Add(this.pictureBtn_Enlarge);
            this.panel_shortcut.Controls.Add(this.pictureBtn_Narrow);
            this.panel_shortcut.Controls.Add(this.pictureBtn_ScreenShot);
            this.panel_shortcut.Controls.Add(this.pictureBtn_Print);
            this.panel_shortcut.Controls.Add(this.pictureBtn_Share);
            this.panel_shortcut.Controls.Add(this.pictureBox_ShareToFriend);
            this.panel_shortcut.Controls.Add(this.pictureBox_TwoBarCode);
            this.panel_shortcut.Controls.Add(this.pictureBoxBtn_Q);
            this.panel_shortcut.Controls.Add(this.pictureBtn_feed);
            this.panel_shortcut.Controls.Add(this.UserIconBox);
            this.panel_shortcut.Controls.Add(this.uploadBtn);
            this.panel_shortcut.Controls.Add(this.DownloadBtn);
            this.panel_shortcut.Controls.Add(this.ToolButton_Font);
            this.panel_shortcut.Controls.Add(this.ToolButton_Skin);
            this.panel_shortcut.Controls.Add(this.ToolButton_Search);
            this.panel_shortcut.Controls.Add(this.ToolButton_Cloud);
            this.panel_shortcut.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel_shortcut.Location = new System.Drawing.Point(0, 25);
            this.panel_shortcut.Name = "panel_shortcut";
            this.panel_shortcut.Size = new System.Drawing.Size(1200, 44);
            this.panel_shortcut.TabIndex = 1;
            // 
            // picLeftFold
            // 
            this.picLeftFold.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picLeftFold.Image = global::DralaTorAPP.Properties.Resources.left_collapse;
            this.picLeftFold.Location = new System.Drawing.Point(8, 6);
            this.picLeftFold.Name = "picLeftFold";
            this.picLeftFold.Size = new System.Drawing.Size(32, 32);
            this.picLeftFold.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.picLeftFold.TabIndex = 0;
            this.picLeftFold.TabStop = false;
            this.toolTip1.SetToolTip(this.picLeftFold, "收起/展开项目栏");
            this.picLeftFold.Click += new System.EventHandler(this.picLeftFold_Click);
            // 
            // pictureBtn_AddVertiMnt
            // 
            this.pictureBtn_AddVertiMnt.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBtn_AddVertiMnt.Image = global::DralaTorAPP.Properties.Resources.tool_new_map_icon;
            this.pictureBtn_AddVertiMnt.Location = new System.Drawing.Point(56, 6);
            this.pictureBtn_AddVertiMnt.Name = "pictureBtn_AddVertiMnt";
            this.pictureBtn_AddVertiMnt.Size = new System.Drawing.Size(32, 32);
            this.pictureBtn_AddVertiMnt.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBtn_AddVertiMnt.TabIndex = 1;
            this.pictureBtn_AddVertiMnt.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBtn_AddVertiMnt, "新建知识结构图 (Alt+E)");
            this.pictureBtn_AddVertiMnt.Click += new System.EventHandler(this.pictureBtn_AddVertiMnt_MClick);
            // 
            // pictureBtn_AddFolder
            // 
            this.pictureBtn_AddFolder.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBtn_AddFolder.Image = global::DralaTorAPP.Properties.Resources.tool_new_folder_icon;
            this.pictureBtn_AddFolder.Location = new System.Drawing.Point(96, 6);
            this.pictureBtn_AddFolder.Name = "pictureBtn_AddFolder";
            this.pictureBtn_AddFolder.Size = new System.Drawing.Size(32, 32);
            this.pictureBtn_AddFolder.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBtn_AddFolder.TabIndex = 2;
            this.pictureBtn_AddFolder.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBtn_AddFolder, "新建文件夹");
            this.pictureBtn_AddFolder.Click += new System.EventHandler(this.pictureBtn_AddFolder_Click);
            // 
            // pictureBtn_Pre
            // 
            this.pictureBtn_Pre.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBtn_Pre.Enabled = false;
            this.pictureBtn_Pre.Image = global::DralaTorAPP.Properties.Resources.tool_map_before_icon;
            this.pictureBtn_Pre.Location = new System.Drawing.Point(144, 6);
            this.pictureBtn_Pre.Name = "pictureBtn_Pre";
            this.pictureBtn_Pre.Size = new System.Drawing.Size(32, 32);
            this.pictureBtn_Pre.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBtn_Pre.TabIndex = 3;
            this.pictureBtn_Pre.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBtn_Pre, "上一个页面");
            this.pictureBtn_Pre.Click += new System.EventHandler(this.pictureBtn_Pre_Click);
            // 
            // pictureBtn_Next
            // 
            this.pictureBtn_Next.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBtn_Next.Enabled = false;
            this.pictureBtn_Next.Image = global::DralaTorAPP.Properties.Resources.tool_map_next_icon;
            this.pictureBtn_Next.Location = new System.Drawing.Point(184, 6);
            this.pictureBtn_Next.Name = "pictureBtn_Next";
            this.pictureBtn_Next.Size = new System.Drawing.Size(32, 32);
            this.pictureBtn_Next.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBtn_Next.TabIndex = 4;
            this.pictureBtn_Next.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBtn_Next, "下一个页面");
            this.pictureBtn_Next.Click += new System.EventHandler(this.pictureBtn_Next_Click);
            // 
            // pictureBtn_Back
            // 
            this.pictureBtn_Back.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBtn_Back.Enabled = false;
            this.pictureBtn_Back.Image = global::DralaTorAPP.Properties.Resources.tool_back_icon_disabled;
            this.pictureBtn_Back.Location = new System.Drawing.Point(232, 6);
            this.pictureBtn_Back.Name = "pictureBtn_Back";
            this.pictureBtn_Back.Size = new System.Drawing.Size(32, 32);
            this.pictureBtn_Back.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBtn_Back.TabIndex = 5;
            this.pictureBtn_Back.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBtn_Back, "撤销");
            this.pictureBtn_Back.Click += new System.EventHandler(this.pictureBtn_Back_Click);
            // 
            // pictureBtn_Forward
            // 
            this.pictureBtn_Forward.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBtn_Forward.Enabled = false;
            this.pictureBtn_Forward.Image = global::DralaTorAPP.Properties.Resources.tool_forward_icon_disabled;
            this.pictureBtn_Forward.Location = new System.Drawing.Point(272, 6);
            this.pictureBtn_Forward.Name = "pictureBtn_Forward";
            this.pictureBtn_Forward.Size = new System.Drawing.Size(32, 32);
            this.pictureBtn_Forward.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBtn_Forward.TabIndex = 6;
            this.pictureBtn_Forward.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBtn_Forward, "重做");
            this.pictureBtn_Forward.Click += new System.EventHandler(this.pictureBtn_Forward_Click);
            // 
            // pictureBtn_Enlarge
            // 
            this.pictureBtn_Enlarge.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBtn_Enlarge.Enabled = false;
            this.pictureBtn_Enlarge.Image = global::DralaTorAPP.Properties.Resources.tool_magnifier_enlarge_icon;
            this.pictureBtn_Enlarge.Location = new System.Drawing.Point(320, 6);
            this.pictureBtn_Enlarge.Name = "pictureBtn_Enlarge";
            this.pictureBtn_Enlarge.Size = new System.Drawing.Size(32, 32);
            this.pictureBtn_Enlarge.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBtn_Enlarge.TabIndex = 7;
            this.pictureBtn_Enlarge.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBtn_Enlarge, "放大");
            this.pictureBtn_Enlarge.Click += new System.EventHandler(this.pictureBtn_Enlarge_Click);
            // 
            // pictureBtn_Narrow
            // 
            this.pictureBtn_Narrow.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBtn_Narrow.Enabled = false;
            this.pictureBtn_Narrow.Image = global::DralaTorAPP.Properties.Resources.tool_magnifier_narrow_icon;
            this.pictureBtn_Narrow.Location = new System.Drawing.Point(360, 6);
            this.pictureBtn_Narrow.Name = "pictureBtn_Narrow";
            this.pictureBtn_Narrow.Size = new System.Drawing.Size(32, 32);
            this.pictureBtn_Narrow.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBtn_Narrow.TabIndex = 8;
            this.pictureBtn_Narrow.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBtn_Narrow, "缩小");
            this.pictureBtn_Narrow.Click += new System.EventHandler(this.pictureBtn_Narrow_Click);
            // 
            // pictureBtn_ScreenShot
            // 
            this.pictureBtn_ScreenShot.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBtn_ScreenShot.Image = global::DralaTorAPP.Properties.Resources.tool_screenshot_icon;
            this.pictureBtn_ScreenShot.Location = new System.Drawing.Point(408, 6);
            this.pictureBtn_ScreenShot.Name = "pictureBtn_ScreenShot";
            this.pictureBtn_ScreenShot.Size = new System.Drawing.Size(32, 32);
            this.pictureBtn_ScreenShot.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBtn_ScreenShot.TabIndex = 9;
            this.pictureBtn_ScreenShot.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBtn_ScreenShot, "导出图片");
            this.pictureBtn_ScreenShot.MouseClick += new System.Windows.Forms.MouseEventHandler(this.pictureBtn_ScreenShot_MouseClick);
            // 
            // pictureBtn_Print
            // 
            this.pictureBtn_Print.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBtn_Print.Image = global::DralaTorAPP.Properties.Resources.tool_print_icon;
            this.pictureBtn_Print.Location = new System.Drawing.Point(448, 6);
            this.pictureBtn_Print.Name = "pictureBtn_Print";
            this.pictureBtn_Print.Size = new System.Drawing.Size(32, 32);
            this.pictureBtn_Print.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBtn_Print.TabIndex = 10;
            this.pictureBtn_Print.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBtn_Print, "打印");
            this.pictureBtn_Print.MouseClick += new System.Windows.Forms.MouseEventHandler(this.pictureBtn_Print_MouseClick);
            // 
            // pictureBtn_Share
            // 
            this.pictureBtn_Share.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBtn_Share.Image = global::DralaTorAPP.Properties.Resources.tool_share_icon;
            this.pictureBtn_Share.Location = new System.Drawing.Point(488, 6);
            this.pictureBtn_Share.Name = "pictureBtn_Share";
            this.pictureBtn_Share.Size = new System.Drawing.Size(32, 32);
            this.pictureBtn_Share.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBtn_Share.TabIndex = 11;
            this.pictureBtn_Share.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBtn_Share, "导出项目文件");
            this.pictureBtn_Share.Click += new System.EventHandler(this.pictureBtn_Share_Click);
            // 
            // pictureBox_ShareToFriend
            // 
            this.pictureBox_ShareToFriend.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox_ShareToFriend.Image = global::DralaTorAPP.Properties.Resources.tool_Sharetofriend_icon;
            this.pictureBox_ShareToFriend.Location = new System.Drawing.Point(528, 6);
            this.pictureBox_ShareToFriend.Name = "pictureBox_ShareToFriend";
            this.pictureBox_ShareToFriend.Size = new System.Drawing.Size(32, 32);
            this.pictureBox_ShareToFriend.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox_ShareToFriend.TabIndex = 12;
            this.pictureBox_ShareToFriend.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBox_ShareToFriend, "分享给好友");
            this.pictureBox_ShareToFriend.MouseClick += new System.Windows.Forms.MouseEventHandler(this.pictureBox_ShareToFriend_MouseClick);
            // 
            // pictureBox_TwoBarCode
            // 
            this.pictureBox_TwoBarCode.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox_TwoBarCode.Image = global::DralaTorAPP.Properties.Resources.twoBarCode;
            this.pictureBox_TwoBarCode.Location = new System.Drawing.Point(576, 6);
            this.pictureBox_TwoBarCode.Name = "pictureBox_TwoBarCode";
            this.pictureBox_TwoBarCode.Size = new System.Drawing.Size(32, 32);
            this.pictureBox_TwoBarCode.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox_TwoBarCode.TabIndex = 13;
            this.pictureBox_TwoBarCode.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBox_TwoBarCode, "扫码加入QQ群");
            this.pictureBox_TwoBarCode.MouseClick += new System.Windows.Forms.MouseEventHandler(this.pictureBox_TwoBarCode_MouseClick);
            // 
            // pictureBoxBtn_Q
            // 
            this.pictureBoxBtn_Q.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBoxBtn_Q.Image = global::DralaTorAPP.Properties.Resources.btn_wenjuan;
            this.pictureBoxBtn_Q.Location = new System.Drawing.Point(616, 6);
            this.pictureBoxBtn_Q.Name = "pictureBoxBtn_Q";
            this.pictureBoxBtn_Q.Size = new System.Drawing.Size(32, 32);
            this.pictureBoxBtn_Q.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBoxBtn_Q.TabIndex = 14;
            this.pictureBoxBtn_Q.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBoxBtn_Q, "问卷");
            this.pictureBoxBtn_Q.MouseClick += new System.Windows.Forms.MouseEventHandler(this.pictureBoxBtn_Q_MouseClick);
            // 
            // pictureBtn_feed
            // 
            this.pictureBtn_feed.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBtn_feed.Image = global::DralaTorAPP.Properties.Resources.tool_feed_icon;
            this.pictureBtn_feed.Location = new System.Drawing.Point(656, 6);
            this.pictureBtn_feed.Name = "pictureBtn_feed";
            this.pictureBtn_feed.Size = new System.Drawing.Size(32, 32);
            this.pictureBtn_feed.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBtn_feed.TabIndex = 15;
            this.pictureBtn_feed.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBtn_feed, "意见反馈");
            this.pictureBtn_feed.MouseClick += new System.Windows.Forms.MouseEventHandler(this.pictureBtn_feed_MouseClick);
            // 
            // UserIconBox
            // 
            this.UserIconBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.UserIconBox.Cursor = System.Windows.Forms.Cursors.Hand;
            this.UserIconBox.Image = global::DralaTorAPP.Properties.Resources.tool_user_icon;
            this.UserIconBox.Location = new System.Drawing.Point(888, 6);
            this.UserIconBox.Name = "UserIconBox";
            this.UserIconBox.Size = new System.Drawing.Size(32, 32);
            this.UserIconBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.UserIconBox.TabIndex = 16;
            this.UserIconBox.TabStop = false;
            this.toolTip1.SetToolTip(this.UserIconBox, "用户");
            this.UserIconBox.MouseClick += new System.Windows.Forms.MouseEventHandler(this.UserIconBox_MouseClick);
            // 
            // uploadBtn
            // 
            this.uploadBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.uploadBtn.Cursor = System.Windows.Forms.Cursors.Hand;
            this.uploadBtn.Image = global::DralaTorAPP.Properties.Resources.tool_commit_icon;
            this.uploadBtn.Location = new System.Drawing.Point(928, 6);
            this.uploadBtn.Name = "uploadBtn";
            this.uploadBtn.Size = new System.Drawing.Size(32, 32);
            this.uploadBtn.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.uploadBtn.TabIndex = 17;
            this.uploadBtn.TabStop = false;
            this.toolTip1.SetToolTip(this.uploadBtn, "上传到云端");
            this.uploadBtn.Visible = false;
            this.uploadBtn.Click += new System.EventHandler(this.uploadBtn_Click);
            // 
            // DownloadBtn
            // 
            this.DownloadBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.DownloadBtn.Cursor = System.Windows.Forms.Cursors.Hand;
            this.DownloadBtn.Image = global::DralaTorAPP.Properties.Resources.tool_update_icon;
            this.DownloadBtn.Location = new System.Drawing.Point(968, 6);
            this.DownloadBtn.Name = "DownloadBtn";
            this.DownloadBtn.Size = new System.Drawing.Size(32, 32);
            this.DownloadBtn.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.DownloadBtn.TabIndex = 18;
            this.DownloadBtn.TabStop = false;
            this.toolTip1.SetToolTip(this.DownloadBtn, "从云端下载");
            this.DownloadBtn.MouseClick += new System.Windows.Forms.MouseEventHandler(this.DownloadBtn_MouseClick);
            // 
            // ToolButton_Font
            // 
            this.ToolButton_Font.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ToolButton_Font.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ToolButton_Font.Image = global::DralaTorAPP.Properties.Resources.tool_font_default;
            this.ToolButton_Font.Location = new System.Drawing.Point(1032, 6);
            this.ToolButton_Font.Name = "ToolButton_Font";
            this.ToolButton_Font.Size = new System.Drawing.Size(32, 32);
            this.ToolButton_Font.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.ToolButton_Font.TabIndex = 19;
            this.ToolButton_Font.TabStop = false;
            this.toolTip1.SetToolTip(this.ToolButton_Font, "字体");
            this.ToolButton_Font.MouseClick += new System.Windows.Forms.MouseEventHandler(this.pictureBtn_Font_MouseClick);
            // 
            // ToolButton_Skin
            // 
            this.ToolButton_Skin.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ToolButton_Skin.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ToolButton_Skin.Image = global::DralaTorAPP.Properties.Resources.tool_skin_default;
            this.ToolButton_Skin.Location = new System.Drawing.Point(1072, 6);
            this.ToolButton_Skin.Name = "ToolButton_Skin";
            this.ToolButton_Skin.Size = new System.Drawing.Size(32, 32);
            this.ToolButton_Skin.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.ToolButton_Skin.TabIndex = 20;
            this.ToolButton_Skin.TabStop = false;
            this.toolTip1.SetToolTip(this.ToolButton_Skin, "布局与样式");
            this.ToolButton_Skin.MouseClick += new System.Windows.Forms.MouseEventHandler(this.pictureBtn_LayoutAndSkin_MouseClick);
            // 
            // ToolButton_Search
            // 
            this.ToolButton_Search.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ToolButton_Search.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ToolButton_Search.Image = global::DralaTorAPP.Properties.Resources.tool_search_default;
            this.ToolButton_Search.Location = new System.Drawing.Point(1112, 6);
            this.ToolButton_Search.Name = "ToolButton_Search";
            this.ToolButton_Search.Size = new System.Drawing.Size(32, 32);
            this.ToolButton_Search.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.ToolButton_Search.TabIndex = 21;
            this.ToolButton_Search.TabStop = false;
            this.toolTip1.SetToolTip(this.ToolButton_Search, "搜索");
            this.ToolButton_Search.Click += new System.EventHandler(this.pictureBtn_Search_Click);
            // 
            // ToolButton_Cloud
            // 
            this.ToolButton_Cloud.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ToolButton_Cloud.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ToolButton_Cloud.Image = global::DralaTorAPP.Properties.Resources.tool_cloud_default;
            this.ToolButton_Cloud.Location = new System.Drawing.Point(1152, 6);
            this.ToolButton_Cloud.Name = "ToolButton_Cloud";
            this.ToolButton_Cloud.Size = new System.Drawing.Size(32, 32);
            this.ToolButton_Cloud.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.ToolButton_Cloud.TabIndex = 22;
            this.ToolButton_Cloud.TabStop = false;
            this.toolTip1.SetToolTip(this.ToolButton_Cloud, "云端项目");
            this.ToolButton_Cloud.Click += new System.EventHandler(this.pictureBtn_Cloud_Click);
            // 
            // Panel_Treeview
            // 
            this.Panel_Treeview.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(247)))), ((int)(((byte)(247)))));
            this.Panel_Treeview.Controls.Add(this.splitContainer_left);
            this.Panel_Treeview.Dock = System.Windows.Forms.DockStyle.Left;
            this.Panel_Treeview.Location = new System.Drawing.Point(0, 69);
            this.Panel_Treeview.Name = "Panel_Treeview";
            this.Panel_Treeview.Size = new System.Drawing.Size(220, 691);
            this.Panel_Treeview.TabIndex = 2;
            // 
            // splitContainer_left
            // 
            this.splitContainer_left.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer_left.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer_left.IsSplitterFixed = true;
            this.splitContainer_left.Location = new System.Drawing.Point(0, 0);
            this.splitContainer_left.Name = "splitContainer_left";
            this.splitContainer_left.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainer_left.Size = new System.Drawing.Size(220, 691);
            // 
            // splitContainer_left.Panel1
            // 
            this.splitContainer_left.Panel1.Controls.Add(this.FileTreeView);
            this.splitContainer_left.Panel1.Controls.Add(this.panel_ProjectTitle);
            this.splitContainer_left.Panel1MinSize = 60;
            // 
            // splitContainer_left.Panel2
            // 
            this.splitContainer_left.Panel2.Controls.Add(this.panel_LoadingContainer);
            this.splitContainer_left.Panel2.Controls.Add(this.tv_localRecycle);
            this.splitContainer_left.Panel2.Controls.Add(this.panel_RecycleTitle);
            this.splitContainer_left.Panel2MinSize = 36;
            this.splitContainer_left.SplitterDistance = 651;
            this.splitContainer_left.SplitterWidth = 4;
            this.splitContainer_left.TabIndex = 0;
            // 
            // FileTreeView
            // 
            this.FileTreeView.AllowDrop = true;
            this.FileTreeView.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(247)))), ((int)(((byte)(247)))));
            this.FileTreeView.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(247)))), ((int)(((byte)(247)))));
            this.FileTreeView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.FileTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.FileTreeView.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.FileTreeView.HideSelection = false;
            this.FileTreeView.ImageIndex = 0;
            this.FileTreeView.ImageList = this.imageList_FileTree;
            this.FileTreeView.ItemHeight = 24;
            this.FileTreeView.LabelEdit = true;
            this.FileTreeView.Location = new System.Drawing.Point(0, 36);
            this.FileTreeView.Name = "FileTreeView";
            this.FileTreeView.SelectedImageIndex = 0;
            this.FileTreeView.ShowLines = false;
            this.FileTreeView.Size = new System.Drawing.Size(220, 615);
            this.FileTreeView.TabIndex = 1;
            this.FileTreeView.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.NodeTreeView_AfterLabelEdit);
            this.FileTreeView.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.FileTreeView_AfterCollapse);
            this.FileTreeView.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.FileTreeView_AfterExpand);
            this.FileTreeView.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.nodeTreeView_ItemDrag);
            this.FileTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.FileTreeView_AfterSelect);
            this.FileTreeView.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.NodeTreeView_NodeMouseClick);
            this.FileTreeView.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.NodeTreeView_NodeMouseDoubleClick);
            this.FileTreeView.DragDrop += new System.Windows.Forms.DragEventHandler(this.nodeTreeView_DragDrop);
            this.FileTreeView.DragEnter += new System.Windows.Forms.DragEventHandler(this.nodeTreeView_DragEnter);
            this.FileTreeView.DragOver += new System.Windows.Forms.DragEventHandler(this.nodeTreeView_DragOver);
            this.FileTreeView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.FileTreeView_MouseDown);
            this.FileTreeView.MouseUp += new System.Windows.Forms.MouseEventHandler(this.NodeTreeView_MouseUp);
            // 
            // imageList_FileTree
            // 
            // Index 0 map, 1 folder, 2 selected map, 3 project (FileTreeViewNodeMgr's image indexes).
            this.imageList_FileTree.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageList_FileTree.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList_FileTree.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList_FileTree.Images.Add(global::DralaTorAPP.Properties.Resources.list_map_icon);
            this.imageList_FileTree.Images.Add(global::DralaTorAPP.Properties.Resources.list_folder);
            this.imageList_FileTree.Images.Add(global::DralaTorAPP.Properties.Resources.list_map_icon);
            this.imageList_FileTree.Images.Add(global::DralaTorAPP.Properties.Resources.project_symbol_icon);
            // 
            // panel_ProjectTitle
            // 
            this.panel_ProjectTitle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(232)))), ((int)(((byte)(232)))));
            this.panel_ProjectTitle.Controls.Add(this.lbl_projectCount);
            this.panel_ProjectTitle.Controls.Add(this.label_project);
            this.panel_ProjectTitle.Controls.Add(this.pictureBox_ProjectMenu);
            this.panel_ProjectTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel_ProjectTitle.Location = new System.Drawing.Point(0, 0);
            this.panel_ProjectTitle.Name = "panel_ProjectTitle";
            this.panel_ProjectTitle.Size = new System.Drawing.Size(220, 36);
            this.panel_ProjectTitle.TabIndex = 0;
            // 
            // lbl_projectCount
            // 
            this.lbl_projectCount.AutoSize = true;
            this.lbl_projectCount.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.lbl_projectCount.Location = new System.Drawing.Point(66, 10);
            this.lbl_projectCount.Name = "lbl_projectCount";
            this.lbl_projectCount.Size = new System.Drawing.Size(23, 17);
            this.lbl_projectCount.TabIndex = 1;
            this.lbl_projectCount.Text = "(0)";
            // 
            // label_project
            // 
            this.label_project.AutoSize = true;
            this.label_project.Cursor = System.Windows.Forms.Cursors.Hand;
            this.label_project.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label_project.Location = new System.Drawing.Point(8, 10);
            this.label_project.Name = "label_project";
            this.label_project.Size = new System.Drawing.Size(56, 17);
            this.label_project.TabIndex = 0;
            this.label_project.Text = "我的项目";
            this.toolTip1.SetToolTip(this.label_project, "重新加载项目");
            this.label_project.Click += new System.EventHandler(this.label_project_Click);
            // 
            // pictureBox_ProjectMenu
            // 
            this.pictureBox_ProjectMenu.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox_ProjectMenu.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox_ProjectMenu.Image = global::DralaTorAPP.Properties.Resources.list_open_icon;
            this.pictureBox_ProjectMenu.Location = new System.Drawing.Point(188, 6);
            this.pictureBox_ProjectMenu.Name = "pictureBox_ProjectMenu";
            this.pictureBox_ProjectMenu.Size = new System.Drawing.Size(24, 24);
            this.pictureBox_ProjectMenu.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox_ProjectMenu.TabIndex = 2;
            this.pictureBox_ProjectMenu.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBox_ProjectMenu, "项目列表");
            this.pictureBox_ProjectMenu.Click += new System.EventHandler(this.pictureBox_ProjectMenu_Click);
            // 
            // panel_LoadingContainer
            // 
            this.panel_LoadingContainer.Controls.Add(this.panel_loading);
            this.panel_LoadingContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel_LoadingContainer.Location = new System.Drawing.Point(0, 36);
            this.panel_LoadingContainer.Name = "panel_LoadingContainer";
            this.panel_LoadingContainer.Size = new System.Drawing.Size(220, 0);
            this.panel_LoadingContainer.TabIndex = 2;
            this.panel_LoadingContainer.Visible = false;
            // 
            // panel_loading
            // 
            this.panel_loading.Controls.Add(this.label_loading);
            this.panel_loading.Controls.Add(this.pictureBox_loading);
            this.panel_loading.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel_loading.Location = new System.Drawing.Point(0, 0);
            this.panel_loading.Name = "panel_loading";
            this.panel_loading.Size = new System.Drawing.Size(220, 40);
            this.panel_loading.TabIndex = 0;
            this.panel_loading.Visible = false;
            // 
            // label_loading
            // 
            this.label_loading.AutoSize = true;
            this.label_loading.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.label_loading.Location = new System.Drawing.Point(84, 12);
            this.label_loading.Name = "label_loading";
            this.label_loading.Size = new System.Drawing.Size(56, 17);
            this.label_loading.TabIndex = 1;
            this.label_loading.Text = "加载中...";
            // 
            // pictureBox_loading
            // 
            this.pictureBox_loading.Image = global::DralaTorAPP.Properties.Resources.loading;
            this.pictureBox_loading.Location = new System.Drawing.Point(56, 8);
            this.pictureBox_loading.Name = "pictureBox_loading";
            this.pictureBox_loading.Size = new System.Drawing.Size(24, 24);
            this.pictureBox_loading.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox_loading.TabIndex = 0;
            this.pictureBox_loading.TabStop = false;
            // 
            // tv_localRecycle
            // 
            this.tv_localRecycle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(247)))), ((int)(((byte)(247)))));
            this.tv_localRecycle.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(247)))), ((int)(((byte)(247)))));
            this.tv_localRecycle.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tv_localRecycle.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tv_localRecycle.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.tv_localRecycle.HideSelection = false;
            this.tv_localRecycle.ImageIndex = 0;
            this.tv_localRecycle.ImageList = this.imageList_Recycle;
            this.tv_localRecycle.ItemHeight = 24;
            this.tv_localRecycle.Location = new System.Drawing.Point(0, 36);
            this.tv_localRecycle.Name = "tv_localRecycle";
            this.tv_localRecycle.SelectedImageIndex = 0;
            this.tv_localRecycle.ShowLines = false;
            this.tv_localRecycle.Size = new System.Drawing.Size(220, 0);
            this.tv_localRecycle.TabIndex = 1;
            this.tv_localRecycle.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tv_localRecycle_AfterSelect);
            this.tv_localRecycle.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.tv_localRecycle_NodeMouseClick);
            // 
            // imageList_Recycle
            // 
            // Index 0 map, 1 folder, 2 selected map, 3 project (RecycleTreeViewNodeMgr's image indexes).
            this.imageList_Recycle.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageList_Recycle.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList_Recycle.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList_Recycle.Images.Add(global::DralaTorAPP.Properties.Resources.list_map_icon);
            this.imageList_Recycle.Images.Add(global::DralaTorAPP.Properties.Resources.list_folder);
            this.imageList_Recycle.Images.Add(global::DralaTorAPP.Properties.Resources.list_map_icon);
            this.imageList_Recycle.Images.Add(global::DralaTorAPP.Properties.Resources.project_symbol_icon);
            // 
            // panel_RecycleTitle
            // 
            this.panel_RecycleTitle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(232)))), ((int)(((byte)(232)))));
            this.panel_RecycleTitle.Controls.Add(this.label_recycleCount);
            this.panel_RecycleTitle.Controls.Add(this.label_recycle);
            this.panel_RecycleTitle.Controls.Add(this.pictureBox_recycleIcon);
            this.panel_RecycleTitle.Controls.Add(this.pictureBox_recycleListClose);
            this.panel_RecycleTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel_RecycleTitle.Location = new System.Drawing.Point(0, 0);
            this.panel_RecycleTitle.Name = "panel_RecycleTitle";
            this.panel_RecycleTitle.Size = new System.Drawing.Size(220, 36);
            this.panel_RecycleTitle.TabIndex = 0;
            // 
            // label_recycleCount
            // 
            this.label_recycleCount.AutoSize = true;
            this.label_recycleCount.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.label_recycleCount.Location = new System.Drawing.Point(80, 10);
            this.label_recycleCount.Name = "label_recycleCount";
            this.label_recycleCount.Size = new System.Drawing.Size(23, 17);
            this.label_recycleCount.TabIndex = 2;
            this.label_recycleCount.Text = "(0)";
            // 
            // label_recycle
            // 
            this.label_recycle.AutoSize = true;
            this.label_recycle.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label_recycle.Location = new System.Drawing.Point(32, 10);
            this.label_recycle.Name = "label_recycle";
            this.label_recycle.Size = new System.Drawing.Size(44, 17);
            this.label_recycle.TabIndex = 1;
            this.label_recycle.Text = "回收站";
            // 
            // pictureBox_recycleIcon
            // 
            this.pictureBox_recycleIcon.Image = global::DralaTorAPP.Properties.Resources.recycle_icon;
            this.pictureBox_recycleIcon.Location = new System.Drawing.Point(8, 10);
            this.pictureBox_recycleIcon.Name = "pictureBox_recycleIcon";
            this.pictureBox_recycleIcon.Size = new System.Drawing.Size(16, 16);
            this.pictureBox_recycleIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox_recycleIcon.TabIndex = 0;
            this.pictureBox_recycleIcon.TabStop = false;
            // 
            // pictureBox_recycleListClose
            // 
            this.pictureBox_recycleListClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox_recycleListClose.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox_recycleListClose.Image = global::DralaTorAPP.Properties.Resources.wasteList_open;
            this.pictureBox_recycleListClose.Location = new System.Drawing.Point(188, 6);
            this.pictureBox_recycleListClose.Name = "pictureBox_recycleListClose";
            this.pictureBox_recycleListClose.Size = new System.Drawing.Size(24, 24);
            this.pictureBox_recycleListClose.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox_recycleListClose.TabIndex = 3;
            this.pictureBox_recycleListClose.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBox_recycleListClose, "展开/收起回收站");
            this.pictureBox_recycleListClose.Click += new System.EventHandler(this.PictureBox_RecycleListClose_Click);
            // 
            // splitter1
            // 
            this.splitter1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(221)))), ((int)(((byte)(221)))));
            this.splitter1.Location = new System.Drawing.Point(220, 69);
            this.splitter1.MinSize = 120;
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(3, 691);
            this.splitter1.TabIndex = 3;
            this.splitter1.TabStop = false;
            this.splitter1.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitter1_SplitterMoved);
            // 
            // panel_Right
            // 
            this.panel_Right.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(247)))), ((int)(((byte)(247)))));
            this.panel_Right.Controls.Add(this.FontTool);
            this.panel_Right.Controls.Add(this.SkinTool);
            this.panel_Right.Controls.Add(this.SearchTool);
            this.panel_Right.Controls.Add(this.CloudToolBeforeLogin);
            this.panel_Right.Controls.Add(this.CloudToolAfterLogin);
            this.panel_Right.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel_Right.Location = new System.Drawing.Point(1200, 69);
            this.panel_Right.Name = "panel_Right";
            this.panel_Right.Size = new System.Drawing.Size(0, 691);
            this.panel_Right.TabIndex = 4;
            // 
            // FontTool
            // 
            this.FontTool.Dock = System.Windows.Forms.DockStyle.Fill;
            this.FontTool.Location = new System.Drawing.Point(0, 0);
            this.FontTool.Name = "FontTool";
            this.FontTool.Size = new System.Drawing.Size(0, 691);
            this.FontTool.TabIndex = 0;
            this.FontTool.Visible = false;
            // 
            // SkinTool
            // 
            this.SkinTool.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SkinTool.Location = new System.Drawing.Point(0, 0);
            this.SkinTool.Name = "SkinTool";
            this.SkinTool.Size = new System.Drawing.Size(0, 691);
            this.SkinTool.TabIndex = 1;
            this.SkinTool.Visible = false;
            // 
            // SearchTool
            // 
            this.SearchTool.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SearchTool.Location = new System.Drawing.Point(0, 0);
            this.SearchTool.Name = "SearchTool";
            this.SearchTool.Size = new System.Drawing.Size(0, 691);
            this.SearchTool.TabIndex = 2;
            this.SearchTool.Visible = false;
            // 
            // CloudToolBeforeLogin
            // 
            this.CloudToolBeforeLogin.Controls.Add(this.button_CloudLogin);
            this.CloudToolBeforeLogin.Controls.Add(this.label_CloudLoginTip);
            this.CloudToolBeforeLogin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.CloudToolBeforeLogin.Location = new System.Drawing.Point(0, 0);
            this.CloudToolBeforeLogin.Name = "CloudToolBeforeLogin";
            this.CloudToolBeforeLogin.Size = new System.Drawing.Size(0, 691);
            this.CloudToolBeforeLogin.TabIndex = 3;
            this.CloudToolBeforeLogin.Visible = false;
            // 
            // button_CloudLogin
            // 
            this.button_CloudLogin.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button_CloudLogin.Location = new System.Drawing.Point(50, 80);
            this.button_CloudLogin.Name = "button_CloudLogin";
            this.button_CloudLogin.Size = new System.Drawing.Size(100, 30);
            this.button_CloudLogin.TabIndex = 1;
            this.button_CloudLogin.Text = "登录";
            this.button_CloudLogin.UseVisualStyleBackColor = true;
            this.button_CloudLogin.MouseClick += new System.Windows.Forms.MouseEventHandler(this.UserIconBox_MouseClick);
            // 
            // label_CloudLoginTip
            // 
            this.label_CloudLoginTip.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.label_CloudLoginTip.Location = new System.Drawing.Point(10, 30);
            this.label_CloudLoginTip.Name = "label_CloudLoginTip";
            this.label_CloudLoginTip.Size = new System.Drawing.Size(180, 40);
            this.label_CloudLoginTip.TabIndex = 0;
            this.label_CloudLoginTip.Text = "登录后可查看云端项目";
            this.label_CloudLoginTip.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // CloudToolAfterLogin
            // 
            this.CloudToolAfterLogin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.CloudToolAfterLogin.Location = new System.Drawing.Point(0, 0);
            this.CloudToolAfterLogin.Name = "CloudToolAfterLogin";
            this.CloudToolAfterLogin.Size = new System.Drawing.Size(0, 691);
            this.CloudToolAfterLogin.TabIndex = 4;
            this.CloudToolAfterLogin.Visible = false;
            // 
            // panel_Center
            // 
            this.panel_Center.BackColor = System.Drawing.Color.White;
            this.panel_Center.Controls.Add(this.panel_Main);
            this.panel_Center.Controls.Add(this.panel_ManPanelCaption);
            this.panel_Center.Controls.Add(this.label5);
            this.panel_Center.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel_Center.Location = new System.Drawing.Point(223, 69);
            this.panel_Center.Name = "panel_Center";
            this.panel_Center.Size = new System.Drawing.Size(977, 691);
            this.panel_Center.TabIndex = 5;
            this.panel_Center.SizeChanged += new System.EventHandler(this.panel_Center_SizeChanged);
            // 
            // panel_Main
            // 
            this.panel_Main.AutoScroll = true;
            this.panel_Main.BackColor = System.Drawing.Color.White;
            this.panel_Main.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel_Main.Location = new System.Drawing.Point(0, 30);
            this.panel_Main.Name = "panel_Main";
            this.panel_Main.Size = new System.Drawing.Size(977, 661);
            this.panel_Main.TabIndex = 1;
            this.panel_Main.Scroll += new System.Windows.Forms.ScrollEventHandler(this.panel_Main_Scroll);
            this.panel_Main.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.Panel_Main_MouseWheel);
            // 
            // panel_ManPanelCaption
            // 
            this.panel_ManPanelCaption.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(236)))), ((int)(((byte)(238)))));
            this.panel_ManPanelCaption.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel_ManPanelCaption.Location = new System.Drawing.Point(0, 0);
            this.panel_ManPanelCaption.Name = "panel_ManPanelCaption";
            this.panel_ManPanelCaption.Size = new System.Drawing.Size(977, 30);
            this.panel_ManPanelCaption.TabIndex = 0;
            // 
            // label5
            // 
            this.label5.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(244)))), ((int)(((byte)(229)))));
            this.label5.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.label5.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(102)))), ((int)(((byte)(0)))));
            this.label5.Location = new System.Drawing.Point(0, 667);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(977, 24);
            this.label5.TabIndex = 2;
            this.label5.Text = "当前处于回收站文件查看模式";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.label5.Visible = false;
            // 
            // pictureBox_Expend
            // 
            this.pictureBox_Expend.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox_Expend.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox_Expend.Image = global::DralaTorAPP.Properties.Resources.right_open;
            this.pictureBox_Expend.Location = new System.Drawing.Point(1189, 384);
            this.pictureBox_Expend.Name = "pictureBox_Expend";
            this.pictureBox_Expend.Size = new System.Drawing.Size(12, 60);
            this.pictureBox_Expend.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox_Expend.TabIndex = 6;
            this.pictureBox_Expend.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBox_Expend, "展开/收起工具栏");
            this.pictureBox_Expend.Click += new System.EventHandler(this.pictureBox_Expend_Click);
            // 
            // _toolPaneTimer
            // 
            this._toolPaneTimer.Interval = 15;
            this._toolPaneTimer.Tick += new System.EventHandler(this._toolPaneTimer_Tick);
            // 
            // _projectPaneTimer
            // 
            this._projectPaneTimer.Interval = 10;
            this._projectPaneTimer.Tick += new System.EventHandler(this._projectPaneTimer_Tick);
            // 
            // DralaTor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(1200, 760);
            this.Controls.Add(this.pictureBox_Expend);
            this.Controls.Add(this.panel_Center);
            this.Controls.Add(this.panel_Right);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.Panel_Treeview);
            this.Controls.Add(this.panel_shortcut);
            this.Controls.Add(this.toolStrip_Menu);
            this.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.MinimumSize = new System.Drawing.Size(900, 600);
            this.Name = "DralaTor";
            this.ShowDrawIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "幂宝思维";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DralaTor_FormClosing);
            this.Load += new System.EventHandler(this.DralaTor_Load);
            this.Load += new System.EventHandler(this.DralaTor_LoadLocalData);
            this.toolStrip_Menu.ResumeLayout(false);
            this.toolStrip_Menu.PerformLayout();
            this.panel_shortcut.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picLeftFold)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBtn_AddVertiMnt)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBtn_AddFolder)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBtn_Pre)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBtn_Next)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBtn_Back)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBtn_Forward)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBtn_Enlarge)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBtn_Narrow)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBtn_ScreenShot)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBtn_Print)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBtn_Share)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_ShareToFriend)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_TwoBarCode)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxBtn_Q)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBtn_feed)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.UserIconBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uploadBtn)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DownloadBtn)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ToolButton_Font)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ToolButton_Skin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ToolButton_Search)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ToolButton_Cloud)).EndInit();
            this.Panel_Treeview.ResumeLayout(false);
            this.splitContainer_left.Panel1.ResumeLayout(false);
            this.splitContainer_left.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer_left)).EndInit();
            this.splitContainer_left.ResumeLayout(false);
            this.panel_ProjectTitle.ResumeLayout(false);
            this.panel_ProjectTitle.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_ProjectMenu)).EndInit();
            this.panel_LoadingContainer.ResumeLayout(false);
            this.panel_loading.ResumeLayout(false);
            this.panel_loading.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_loading)).EndInit();
            this.panel_RecycleTitle.ResumeLayout(false);
            this.panel_RecycleTitle.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_recycleIcon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_recycleListClose)).EndInit();
            this.panel_Right.ResumeLayout(false);
            this.CloudToolBeforeLogin.ResumeLayout(false);
            this.panel_Center.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_Expend)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ToolStrip toolStrip_Menu;
        private System.Windows.Forms.ToolStripDropDownButton toolStripDropDownButton_Project;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_NewProject;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_NewMap;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_NewFolder;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_OpenProject;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_DeleteProject;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_Import;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_Export;
        private System.Windows.Forms.ToolStripDropDownButton toolStripDropDownButton_View;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_Enlarge;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_Narrow;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_ExpandAll;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_CollapseAll;
        private System.Windows.Forms.ToolStripButton toolStripButton_Help;
        private System.Windows.Forms.Panel panel_shortcut;
        private System.Windows.Forms.PictureBox picLeftFold;
        private System.Windows.Forms.PictureBox pictureBtn_AddVertiMnt;
        private System.Windows.Forms.PictureBox pictureBtn_AddFolder;
        private System.Windows.Forms.PictureBox pictureBtn_Pre;
        private System.Windows.Forms.PictureBox pictureBtn_Next;
        private System.Windows.Forms.PictureBox pictureBtn_Back;
        private System.Windows.Forms.PictureBox pictureBtn_Forward;
        private System.Windows.Forms.PictureBox pictureBtn_Enlarge;
        private System.Windows.Forms.PictureBox pictureBtn_Narrow;
        private System.Windows.Forms.PictureBox pictureBtn_ScreenShot;
        private System.Windows.Forms.PictureBox pictureBtn_Print;
        private System.Windows.Forms.PictureBox pictureBtn_Share;
        private System.Windows.Forms.PictureBox pictureBox_ShareToFriend;
        private System.Windows.Forms.PictureBox pictureBox_TwoBarCode;
        private System.Windows.Forms.PictureBox pictureBoxBtn_Q;
        private System.Windows.Forms.PictureBox pictureBtn_feed;
        private System.Windows.Forms.PictureBox UserIconBox;
        private System.Windows.Forms.PictureBox uploadBtn;
        private System.Windows.Forms.PictureBox DownloadBtn;
        private System.Windows.Forms.PictureBox ToolButton_Font;
        private System.Windows.Forms.PictureBox ToolButton_Skin;
        private System.Windows.Forms.PictureBox ToolButton_Search;
        private System.Windows.Forms.PictureBox ToolButton_Cloud;
        private System.Windows.Forms.Panel Panel_Treeview;
        private System.Windows.Forms.SplitContainer splitContainer_left;
        private CCWin.SkinControl.SkinTreeView FileTreeView;
        private System.Windows.Forms.ImageList imageList_FileTree;
        private System.Windows.Forms.Panel panel_ProjectTitle;
        private System.Windows.Forms.Label lbl_projectCount;
        private System.Windows.Forms.Label label_project;
        private System.Windows.Forms.PictureBox pictureBox_ProjectMenu;
        private System.Windows.Forms.Panel panel_LoadingContainer;
        private System.Windows.Forms.Panel panel_loading;
        private System.Windows.Forms.Label label_loading;
        private System.Windows.Forms.PictureBox pictureBox_loading;
        private CCWin.SkinControl.SkinTreeView tv_localRecycle;
        private System.Windows.Forms.ImageList imageList_Recycle;
        private System.Windows.Forms.Panel panel_RecycleTitle;
        private System.Windows.Forms.Label label_recycleCount;
        private System.Windows.Forms.Label label_recycle;
        private System.Windows.Forms.PictureBox pictureBox_recycleIcon;
        private System.Windows.Forms.PictureBox pictureBox_recycleListClose;
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.Panel panel_Right;
        private BriraTix.FormAndCtrls.FontTool FontTool;
        private BriraTix.FormAndCtrls.SkinTool SkinTool;
        private BriraTix.FormAndCtrls.SearchTool SearchTool;
        /// <summary>
        /// The cloud pane shown before login: a plain panel with a login button.
        /// </summary>
        private System.Windows.Forms.Panel CloudToolBeforeLogin;
        private System.Windows.Forms.Button button_CloudLogin;
        private System.Windows.Forms.Label label_CloudLoginTip;
        private DralaTorAPP.CloudAfterlogin CloudToolAfterLogin;
        private System.Windows.Forms.Panel panel_Center;
        private System.Windows.Forms.Panel panel_Main;
        private System.Windows.Forms.Panel panel_ManPanelCaption;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.PictureBox pictureBox_Expend;
        private System.Windows.Forms.Timer _toolPaneTimer;
        private System.Windows.Forms.Timer _projectPaneTimer;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
