/*
 * Toolbar, menu and window handlers for the main editor form; this part of the partial class holds
 * the button and menu logic. Workspace models are reloaded from the repository into the shared
 * DralaTorMgr list, and the project tree and the open/delete project menus are rebuilt from that
 * list. Tool buttons follow a fixed order: open the tool panel, toggle state in _toolBtnStateInfo,
 * then repaint the buttons and show the matching panel. The upload work runs on a Task with
 * progress sent back to the UI thread, while the download runs through a delegate's BeginInvoke
 * with a completion callback. On a user close, the form is hidden unless DralaTorMgr reports the
 * application should exit; only then is the last workspace saved and the application ended.
 */
using CCWin;
using CCWin.SkinClass;
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;
using GraphicsLayoutHelper;
using Business.BusinessModel;
using System.Collections.Generic;
using BriraTix;
using Business;
using Infrastucture;
using Infrastucture.EventNames;
using Business.BusinessModel.Repository;
using Business.ICloud;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using Business.Enum;
using BriraTix.FormAndCtrls;
using DralaTorAPP.Inner;
using Common;
using System.Threading.Tasks;
using System.Timers;
using DAL;
using System.Configuration;
using Timer = System.Windows.Forms.Timer;
using System.Xml.Linq;
using LANVOTRA.Business.Manager;
using LANVOTRA.Business.Enum;


namespace DralaTorAPP
{
    public partial class DralaTor : CCSkinMain
    {
        /// <summary>
        /// Finds the open-project and delete-project submenus by their caption text, then rebuilds
        /// both from DralaTorMgr's SpaceModels so they list the same workspaces. If the
        /// open-project item isn't found the method returns and leaves both menus unchanged.
        /// </summary>
        private void RefreshOpenProjectMenuItem()
        {
            ToolStripDropDownItem openItem = null;
            ToolStripDropDownItem delItem = null;

            foreach (ToolStripItem item in toolStripDropDownButton_Project.DropDownItems)
            {
                // The lookup depends on the displayed caption, so changing these captions in the
                // designer makes the method return early without rebuilding anything.
                if (item.Text.Equals("打开项目"))
                {
                    openItem = (ToolStripDropDownItem)item;
                }
                else if (item.Text.Equals("删除项目"))
                {
                    delItem = (ToolStripDropDownItem)item;
                }
            }

            if (openItem == null)
            {
                return;
            }

            // Clearing first keeps entries from piling up when the method runs again after
            // workspaces are added or removed.
            openItem.DropDownItems.Clear();
            delItem.DropDownItems.Clear();

            foreach (WorkSpaceModel model in DralaTorMgr.GetInstance().SpaceModels)
            {
                // Null models and models whose CanSave is false get no entry in either menu.
                if (model == null || model.CanSave == false)
                {
                    continue;
                }

                // Entries in both menus share a name and icon, so the Tag holding the model
                // identifier is the only thing the click handlers have to find the workspace.
                openItem.DropDownItems.Add(model.name, Properties.Resources.project_symbol_icon, ToolStripMenuItem_ShowProject_Click).Tag = model.identifier;
                delItem.DropDownItems.Add(model.name, Properties.Resources.project_symbol_icon, ToolStripMenuItem_DeleteProject_Click).Tag = model.identifier;
            }

            openItem.Invalidate();
            delItem.Invalidate();
        }

        /// <summary>
        /// The size available for fitting a page is the center panel minus a 30 px margin in each
        /// direction, with the caption bar's height also taken off the height. For example, an
        /// 800x600 panel with a 40 px caption gives 770x530. The result isn't clamped, so a panel
        /// under 30 px wide gives a negative width.
        /// </summary>
        private Size GetPageFitSize()
        {
            var panelW = this.panel_Center.Width - 30;
            var panelH = this.panel_Center.Height - 30 - this.panel_ManPanelCaption.Height;

            return new Size(panelW, panelH);
        }

        /// <summary>
        /// 根据当前页面的旋转比例,重新更新当前页面的状态
        /// </summary>
        /// <param name="currRotateRotio"></param>
        private void SetNarrowAndEnlargeBtnState(float currRotateRotio)
        {
            // The comparisons include the limits. With a minimum of 0.2 and a maximum of 3.0, a
            // ratio of 0.2 disables only zoom-out, 3.0 disables only zoom-in, and 1.0 enables
            // both. If the configured minimum is not below the maximum, the first branch wins.
            if (currRotateRotio <= this.DefMinRotateRatio)
            {
                this.pictureBtn_Narrow.Enabled = false;
                this.pictureBtn_Enlarge.Enabled = true;
            }
            else if (currRotateRotio >= this.DefMaxRotateRatio)
            {
                this.pictureBtn_Narrow.Enabled = true;
                this.pictureBtn_Enlarge.Enabled = false;
            }
            else
            {
                this.pictureBtn_Narrow.Enabled = true;
                this.pictureBtn_Enlarge.Enabled = true;
            }

            // The view menu copies the toolbar's final enabled states, so the menu items and the
            // picture buttons always agree.
            this.updateViewMenuEnlargeBtnState(this.pictureBtn_Enlarge.Enabled);
            this.updateViewMenuNarrowBtnState(this.pictureBtn_Narrow.Enabled);
        }

        /// <summary>
        /// 刷新撤销和重做状态
        /// </summary>
        /// <param name="undoMG"></param>
        private void RefreshUndoState(MMUndoManager undoMG)
        {
            // A null manager is ignored. The undo and redo buttons refresh only when the manager
            // that changed is the current page's own, by reference. Changes on other open pages
            // leave the buttons alone.
            if (undoMG == null)
            {
                return;
            }

            var currPage = MgrForPage.GetCurrPage();
            if (currPage == null)
            {
                return;
            }

            if (undoMG == currPage.UndoMG)
            {
                RefreshUndoRedoBtnState();
            }
        }
        #region  画图页面
        /// <summary>
        /// 左侧边栏的关闭与展开按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void picLeftFold_Click(object sender, EventArgs e)
        {
            // A true isProjectPaneFolded makes the timer shrink the tree panel to zero; false grows it back
            // to recordWidth.
            isProjectPaneFolded = !isProjectPaneFolded;//布尔值取反
            // The tick handler reads the flag on every tick, so a second click during the
            // animation turns it around midway instead of starting over.
            _projectPaneTimer.Start();//启动滴答器
        }

        /// <summary>
        /// 实现描述：左侧边栏收起或展开
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _projectPaneTimer_Tick(object sender, System.EventArgs e)
        {
            // Each tick moves the width by 20 px and returns. The timer stops only on the tick
            // that finds the target reached. For example, folding from 200 px takes ten shrinking
            // ticks, and an eleventh tick hides the splitter, stops the timer and swaps the icon.
            // Expanding is not clamped: starting at 0 with recordWidth 210, the pane stops at 220.
            if (isProjectPaneFolded)//如果收起
            {
                if (this.Panel_Treeview.Width > 0) //侧边栏慢慢缩小
                {
                    this.Panel_Treeview.Width = Panel_Treeview.Width - 20; //侧边栏慢慢变窄
                    return;
                }
                else
                {
                    // The splitter changes only once the animation ends: it is hidden after
                    // folding and shown after expanding, so it can't be dragged during the
                    // animation.
                    splitter1.Visible = !isProjectPaneFolded;
                    _projectPaneTimer.Stop();
                    picLeftFold.Image = global::DralaTorAPP.Properties.Resources.left_expand;
                }
            }
            else//如果展开
            {
                if (Panel_Treeview.Width < this.recordWidth)
                {
                    Panel_Treeview.Width = Panel_Treeview.Width + 20;//侧边栏变宽
                    return;
                }
                else
                {
                    splitter1.Visible = !isProjectPaneFolded;
                    _projectPaneTimer.Stop();
                    picLeftFold.Image = global::DralaTorAPP.Properties.Resources.left_collapse;
                }
            }
        }

        private void splitter1_SplitterMoved(object sender, SplitterEventArgs e)
        {
            // Saving the dragged width is what lets a later expand return to the width the user
            // chose, not a fixed default.
            recordWidth = Panel_Treeview.Width;
        }

        private void FileTreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {

        }

        /// <summary>
        /// Closes the page open for this map, if there is one, then reloads every workspace from
        /// the database through the project label handler so the tree shows the updated map. The
        /// nulls are fine because that handler never reads its arguments.
        /// </summary>
        public void UpdateMap(MapModel model)
        {
            var canvas = this.MgrForPage.GetPage(model.identifier);

            if (canvas != null)
            {
                this.MgrForPage.DeletePage(canvas.Id);
            }

            label_project_Click(null, null);
        }
        #endregion

        #region  事件处理
        /// <summary>
        /// Reloads all workspaces from the normal database and rebuilds the tree. The existing list
        /// object is emptied before the new one is assigned, so any code still holding the old list
        /// sees it empty. Each model is then loaded as a student client page.
        /// </summary>
        private void label_project_Click(object sender, EventArgs e)
        {
            var repository = new WorkSpaceRepository(DatabaseType.Normal);

            DralaTorMgr.GetInstance().SpaceModels.Clear();
            DralaTorMgr.GetInstance().SpaceModels = repository.GetAllWorkspaceModel();

            MgrForTreeView.Clear();

            foreach (var item in DralaTorMgr.GetInstance().SpaceModels)
            {
                LoadPageByWorkSpaceModel(item, ClientType.Student);
            }
        }

        /// <summary>
        /// Upload works only for an online user; otherwise the login is shown. The dialog lists the
        /// local workspaces with the current one passed as preselected. Identifiers that no longer
        /// resolve to a model are dropped before the upload. The final status string decides which
        /// message appears.
        /// </summary>
        private async void uploadBtn_Click(object sender, EventArgs e)
        {
            if (User.Instance != null && User.Instance.isOnline == true)
            {
                var form = new CloudProjectListForm();
                form.LoadProject(DralaTorMgr.GetInstance().SpaceModels, this.CurrSpaceModel?.identifier);
                form.SetState(CloudState.Upload);

                if (form.ShowDialog() == DialogResult.OK)
                {
                    this._cloudWaitingForm = new WaitingForm(true);
                    this._cloudWaitingForm.Show();
                    this._cloudWaitingForm.SetState(CloudState.Upload);

                    var state = "";
                    // The upload runs off the UI thread so the waiting form keeps painting. Any
                    // exception in the worker becomes status "500", which the branches below
                    // report with the network message.
                    state = await Task.Run(() =>
                    {
                        try
                        {
                            var ids = form.GetSelectedSpaceModelIds();
                            var models = new List<WorkSpaceModel>();

                            foreach (var id in ids)
                            {
                                var model = DralaTorMgr.GetInstance().GetWorkSpaceModel(id);
                                if (model != null)
                                {
                                    models.Add(model);
                                }
                            }

                            new ServerHelp().UploadSelectProjectData(models, ref state, (process) =>
                            {
                                // The waiting form is a WinForms control, so progress has to reach
                                // it through Invoke. Invoke blocks the worker until the UI thread
                                // has applied each update.
                                if (this.InvokeRequired)
                                    this.Invoke(
                                        new MethodInvoker(() =>
                                        {
                                            this._cloudWaitingForm.SetProcess(process);
                                        }));
                            });
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.StackTrace);
                            state = "500";
                        }

                        return state;
                    });

                    // "200" sets the success title and publishes UploadSuccessEvent. "204", "205"
                    // and "206" show the expired-login message and publish LoginNotify with false.
                    // "500" shows the network message, and any other value shows a generic error.
                    if (state == "200")
                    {
                        this._cloudWaitingForm.SetTitle("上传成功！");
                        EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<UploadSuccessEvent>().Publish(true);
                    }
                    else if (state.Equals("204") || state.Equals("205") || state.Equals("206"))
                    {
                        MessageBox.Show("登录信息已过期，请重新登录后在试");
                        EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<LoginNotify>().Publish(false);
                    }
                    else if (state.Equals("500"))
                    {
                        MessageBox.Show("网络异常，请检查网络");
                    }
                    else
                    {
                        MessageBox.Show("系统异常");
                    }

                    // Every branch reaches this line after its message box closes, so the waiting
                    // form stays up until the user has dismissed any message.
                    this._cloudWaitingForm.Close();
                }
            }
            else
            {
                ShowLogin(true);
            }
        }
        private void tv_localRecycle_AfterSelect(object sender, TreeViewEventArgs e)
        {

        }

        /// <summary>
        /// For student clients, an open waiting form is stopped and closed, and the current page's
        /// normal node leaves editing unless a delete is under way. An exception anywhere in the
        /// handler is caught, and the close goes on with whatever e.Cancel holds at that point.
        /// </summary>
        private void DralaTor_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                if (this._clientType == ClientType.Student)
                {
                    if (this._cloudWaitingForm != null && _cloudWaitingForm.IsDisposed == false)
                    {
                        this._cloudWaitingForm.StopAnimation();
                        this._cloudWaitingForm.Close();
                    }

                    var currPage = this.MgrForPage.GetCurrPage();
                    if (currPage != null && this.IsOnDelete == false)
                    {
                        if (currPage.CurrNode != null && currPage.CurrNode is MMNormalNode)
                        {
                            (currPage.CurrNode as MMNormalNode).Editing = false;
                        }
                    }
                }


                // Only a user-started close goes through hide-or-exit. The Application.Exit call
                // below closes forms again with a different close reason, so this block does not
                // run a second time.
                if (e.CloseReason == CloseReason.UserClosing)
                {
                    //进行隐藏
                    if (DralaTorMgr.GetInstance().IsApplicationExit(sender as DralaTor) == false)
                    {
                        // Cancelling and hiding keeps the form and its pages alive when
                        // DralaTorMgr says the application should keep running.
                        e.Cancel = true;
                        this.Hide();
                        return;
                    }

                    if (this.CurrSpaceModel != null && this.CurrSpaceModel.CanSave == true)
                    {
                        // The last workspace identifier is stored only for a savable workspace, so
                        // a workspace whose CanSave is false is never recorded as the one to
                        // reopen.
                        ConfigHelper.UpdateLastDralaTorId(this.CurrSpaceModel.identifier);
                    }

                    this.MgrForTreeView.RecordProjectSortList();

                    System.Windows.Forms.Application.Exit();
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// The zoom limits come from app settings when the form loads. Convert.ToSingle returns 0
        /// for a missing key and parses with the current culture. If both keys are missing, both
        /// limits are 0, and any positive ratio takes the maximum branch, so zoom-in stays
        /// disabled.
        /// </summary>
        private void DralaTor_Load(object sender, EventArgs e)
        {
            DefMaxRotateRatio = Convert.ToSingle(ConfigurationManager.AppSettings["DefMaxRotateRatio"]);
            DefMinRotateRatio = Convert.ToSingle(ConfigurationManager.AppSettings["DefMinRotateRatio"]);

            // The filter is registered for the UI thread's whole message loop, not just this form,
            // and is given an empty callback.
            Application.AddMessageFilter(new GlobalEventHandler(() =>
            {
            }));

            UpdateProjectCount();
        }

        #endregion
        #region  创建文件
        /// <summary>
        /// 添加竖向思维  快捷键  alt+E
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pictureBtn_AddVertiMnt_MClick(object sender, EventArgs e)
        {
            // Publishes the tracking event, records the file with TrackManager, and then creates a
            // file with vertical layout.
            EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<TrackMessageEvent>().Publish(EventType.Event_Create_File);
            TrackManager.Instance.RecordFile();
            CreateFile(PageLayoutType.VertiLayout);
        }

        /// <summary>
        /// When the tree already has a project node, the new page is added to it as an item.
        /// Otherwise a new workspace is created with id 0 and the given layout and loaded as the
        /// project. A null model from the repository shows a failure message.
        /// </summary>
        private void CreateFile(PageLayoutType pageLayoutType)
        {
            if (this.MgrForTreeView.HasProjectNode())
            {
                AddNewPage(pageLayoutType, MMMapType.Item);
            }
            else
            {
                var model = new WorkSpaceRepository(DatabaseType.Normal).CreateWorkSpaceModel(0, pageLayoutType, MMLineType.Normal);
                if (model != null)
                {
                    LoadPageByWorkSpaceModel(model, ClientType.Student);
                }
                else
                {
                    MessageBox.Show("创建项目失败,请重试!");
                }
            }
        }

        /// <summary>
        /// 添加文件夹
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pictureBtn_AddFolder_Click(object sender, EventArgs e)
        {
            // Unlike the file button, this publishes only the tracking event and does not call
            // TrackManager.RecordFile.
            EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<TrackMessageEvent>().Publish(EventType.Event_Create_Folder_ClickBtn);

            // Uses the same branching as CreateFile, but adds a Group map, or creates a folder
            // workspace when no project node exists yet.
            if (this.MgrForTreeView.HasProjectNode())
            {
                AddNewPage(PageLayoutType.VertiLayout, MMMapType.Group);
            }
            else
            {
                var model = new WorkSpaceRepository(DatabaseType.Normal).CreateFolderModel(0, PageLayoutType.VertiLayout, MMLineType.Normal);
                if (model != null)
                {
                    LoadPageByWorkSpaceModel(model, ClientType.Student);
                }
                else
                {
                    MessageBox.Show("创建项目失败,请重试!");
                }
            }
        }

        #endregion
        #region  字体和样式

        /// <summary>
        /// All four tool buttons follow the same order, so the state in _toolBtnStateInfo is
        /// updated before the images and panels are read from it. When the state becomes None,
        /// ShowToolPanel closes the panel that openToolPanel just opened.
        /// </summary>
        private void pictureBtn_Font_MouseClick(object sender, MouseEventArgs e)
        {
            this.openToolPanel();

            this._toolBtnStateInfo.OnClick(ToolButtonType.FontTool);

            this.reflushToolButtonState();
        }

        private void pictureBtn_LayoutAndSkin_MouseClick(object sender, MouseEventArgs e)
        {
            this.openToolPanel();

            this._toolBtnStateInfo.OnClick(ToolButtonType.SkinTool);

            this.reflushToolButtonState();

            // The skin tool is refreshed from the current page's map after it is shown, so it
            // reflects that page. With no page open, it keeps its previous view.
            var currPage = this.MgrForPage.GetCurrPage();
            if (currPage != null)
            {
                this.SkinTool.ReflushView(currPage.MapModel);
            }
        }
        #endregion
        #region  搜索
        private void pictureBtn_Search_Click(object sender, EventArgs e)
        {
            this.openToolPanel();

            this._toolBtnStateInfo.OnClick(ToolButtonType.SearchTool);

            this.reflushToolButtonState();
        }
        #endregion
        #region  云
        private void pictureBtn_Cloud_Click(object sender, EventArgs e)
        {
            this.openToolPanel();

            this._toolBtnStateInfo.OnClick(ToolButtonType.CloudProjectTool);

            this.reflushToolButtonState();
        }
        #endregion
        #region 工具面板

        /// <summary>
        /// Sets each of the four button images to pressed or default from its own checked flag,
        /// then shows the matching panel. It must run after _toolBtnStateInfo.OnClick, or the
        /// images show the previous state.
        /// </summary>
        private void reflushToolButtonState()
        {
            if (this._toolBtnStateInfo.FontToolChecked == true)
            {
                this.ToolButton_Font.Image = global::DralaTorAPP.Properties.Resources.tool_font_pressed;
            }
            else
            {
                this.ToolButton_Font.Image = global::DralaTorAPP.Properties.Resources.tool_font_default;
            }

            if (this._toolBtnStateInfo.SkinToolChecked == true)
            {
                this.ToolButton_Skin.Image = global::DralaTorAPP.Properties.Resources.tool_skin_pressed;
            }
            else
            {
                this.ToolButton_Skin.Image = global::DralaTorAPP.Properties.Resources.tool_skin_default;
            }

            if (this._toolBtnStateInfo.SearchToolChecked == true)
            {
                this.ToolButton_Search.Image = global::DralaTorAPP.Properties.Resources.tool_search_pressed;
            }
            else
            {
                this.ToolButton_Search.Image = global::DralaTorAPP.Properties.Resources.tool_search_default;
            }

            if (this._toolBtnStateInfo.CloudProjeToolChecked == true)
            {
                this.ToolButton_Cloud.Image = global::DralaTorAPP.Properties.Resources.tool_cloud_pressed;
            }
            else
            {
                this.ToolButton_Cloud.Image = global::DralaTorAPP.Properties.Resources.tool_cloud_default;
            }

            this.ShowToolPanel();
        }

        /// <summary>
        /// Each case shows at most one tool and hides the rest. The cloud case picks between the
        /// before-login and after-login panels, and None also closes the panel. A button type with
        /// no case here leaves every panel as it was.
        /// </summary>
        private void ShowToolPanel()
        {
            switch (this._toolBtnStateInfo.CurrPressedBtnType)
            {
                case ToolButtonType.FontTool:
                    this.FontTool.Show();
                    this.SkinTool.Hide();
                    this.SearchTool.Hide();
                    this.CloudToolBeforeLogin.Hide();
                    this.CloudToolAfterLogin.Hide();
                    break;
                case ToolButtonType.SkinTool:
                    this.FontTool.Hide();
                    this.SkinTool.Show();
                    this.SearchTool.Hide();
                    this.CloudToolBeforeLogin.Hide();
                    this.CloudToolAfterLogin.Hide();
                    break;
                case ToolButtonType.SearchTool:
                    this.FontTool.Hide();
                    this.SkinTool.Hide();
                    this.SearchTool.Show();
                    this.CloudToolBeforeLogin.Hide();
                    this.CloudToolAfterLogin.Hide();
                    break;
                case ToolButtonType.CloudProjectTool:
                    this.FontTool.Hide();
                    this.SkinTool.Hide();
                    this.SearchTool.Hide();

                    // Online state is read each time the cloud panel is shown, so a login or
                    // logout takes effect on the next click.
                    if (User.Instance.isOnline == true)
                    {
                        this.CloudToolBeforeLogin.Hide();
                        this.CloudToolAfterLogin.Show();
                    }
                    else
                    {
                        this.CloudToolBeforeLogin.Show();
                        this.CloudToolAfterLogin.Hide();
                    }

                    break;
                case ToolButtonType.None:
                    this.FontTool.Hide();
                    this.SkinTool.Hide();
                    this.SearchTool.Hide();
                    this.CloudToolBeforeLogin.Hide();
                    this.CloudToolAfterLogin.Hide();

                    this.closeToolPanel();
                    break;
            }
        }
        #endregion

        #region 导出
        /// <summary>
        /// Saves a watermarked image of the current page. Only the left button acts. The tracking
        /// event is published before the check for a current page, so it is sent even when nothing
        /// is exported.
        /// </summary>
        private void pictureBtn_ScreenShot_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<TrackMessageEvent>().Publish(EventType.Event_Export_Screenshot);

            SaveFileDialog saveAs = new SaveFileDialog();
            var currPage = this.MgrForPage.GetCurrPage();
            if (currPage == null)
            {
                return;
            }

            saveAs.AddExtension = true;//自动添加后缀
            saveAs.Filter = "图像文件(*.png)|*.png";
            saveAs.Filter += "|图像文件(*.jpg)|*.jpg";
            saveAs.Filter += "|图像文件(*.jpeg)|*.jpeg";
            saveAs.Filter += "|图像文件(*.bmp)|*.bmp";
            // FilterIndex starts at 1, so 2 preselects the .jpg entry of the four filters.
            saveAs.FilterIndex = 2;
            // The proposed file name is the root node's text.
            saveAs.FileName = currPage.RootNode.GetContent();
            saveAs.RestoreDirectory = true; //保存对话框是否记忆上次打开的目录
            if (saveAs.ShowDialog() == DialogResult.OK)
            {
                Bitmap img = getPageImage(true);
                // The format follows the chosen name's extension; Save without one writes PNG whatever the name.
                string extension = Path.GetExtension(saveAs.FileName).ToLowerInvariant();
                img.Save(saveAs.FileName, extension == ".jpg" || extension == ".jpeg" ? ImageFormat.Jpeg : extension == ".bmp" ? ImageFormat.Bmp : ImageFormat.Png);
                string dir = Directory.GetParent(saveAs.FileName).FullName;
                // Explorer's /select argument opens the folder with the saved file highlighted.
                // Explorer is Windows's own; elsewhere the file is only saved.
                if (!OSHelper.IsUnix)
                    Process.Start(new ProcessStartInfo("Explorer.exe") { Arguments = "/select," + saveAs.FileName });
            }
        }

        /// <summary>
        /// Takes the current page's bitmap and draws a watermark in its bottom-right corner. When
        /// an author name is available, the watermark is a text that includes that name; otherwise
        /// it is a fixed text. With no current page it returns null.
        /// </summary>
        private Bitmap getPageImage(bool hasWaterMark)
        {
            var currPage = this.MgrForPage.GetCurrPage();
            if (currPage == null)
            {
                return null;
            }

            Bitmap returnImg = currPage.GetImage();

            using (Graphics g = Graphics.FromImage(returnImg))
            {
                g.SmoothingMode = SmoothingMode.HighQuality;
                g.CompositingQuality = CompositingQuality.HighQuality;
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                // True only when GetAuthorName returns a non-empty name.
                if (needStudentWater())
                {
                    var authorName = GetAuthorName();
                    var text = string.Format("幂宝思维 | 作者：{0}", GetAuthorName());
                    drawStudentSign(g, text, returnImg.Width, returnImg.Height);
                }
                else
                {
                    var universalWatermark = "幂宝思维";
                    drawStudentSign(g, universalWatermark, returnImg.Width, returnImg.Height);
                }
            }

            return returnImg;
        }

        private bool needStudentWater()
        {
            if (string.IsNullOrEmpty(this.GetAuthorName()))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The centered StringFormat is used only for measuring. DrawString with a Point places the
        /// text's top-left corner there, 10 px from the right edge and 5 px from the bottom. For
        /// example, a 1000x800 image and a 120x18 text put the text at (870, 777).
        /// </summary>
        private void drawStudentSign(Graphics g, string text, int pageWidth, int pageHeight)
        {
            var color = Color.FromArgb(153, 153, 153);

            var font = new Font("微软雅黑", 10);
            StringFormat stringFormat = new StringFormat(StringFormatFlags.NoClip);
            stringFormat.LineAlignment = StringAlignment.Center;
            stringFormat.Alignment = StringAlignment.Center;

            SizeF sizef = g.MeasureString(text, font, PointF.Empty, stringFormat);
            int x = (int)(pageWidth - sizef.Width - 10.0f);
            int y = (int)(pageHeight - sizef.Height - 5.0f);
            g.DrawString(text, font, new SolidBrush(color), new Point(x, y));
        }

        /// <summary>
        /// Returns the school's name only when the user's email equals the school's email exactly,
        /// using a case-sensitive compare. It returns an empty string when either info object is
        /// missing or the emails differ.
        /// </summary>
        private string GetAuthorName()
        {
            var returnValue = string.Empty;
            var userInfo = BriraTix.Util.GetUserInfo();
            var schoolInfoMode = BriraTix.Util.GetSchoolInfo();

            if (userInfo == null || schoolInfoMode == null)
            {
                return returnValue;
            }

            if (userInfo.Email == schoolInfoMode.email)
            {
                returnValue = schoolInfoMode.name;
            }

            return returnValue;
        }

        #endregion
        /// <summary>
        /// Toggles the code popup next to its picture box. A missing or disposed form is created
        /// and shown, a visible form is hidden, and a hidden form is moved and shown again. The
        /// position adds the control's Right and Top to the form's screen Left and Top.
        /// </summary>
        private void pictureBox_TwoBarCode_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            int pointX = this.Left + this.pictureBox_TwoBarCode.Right + 5;
            int pointY = this.Top + this.pictureBox_TwoBarCode.Top;
            if (CodeForm == null)
            {
                CodeForm = new TwoBarCodeForm(this.qqBitmap);
                CodeForm.Location = new System.Drawing.Point(pointX, pointY);
                CodeForm.Show();
            }
            else if (CodeForm.IsDisposed == true)
            {
                CodeForm = new TwoBarCodeForm(this.qqBitmap);
                CodeForm.Location = new System.Drawing.Point(pointX, pointY);
                CodeForm.Show();
            }
            else if (CodeForm.Visible == true)
            {
                CodeForm.Hide();
            }
            else
            {
                CodeForm.Location = new System.Drawing.Point(pointX, pointY);
                CodeForm.Show();
            }
        }

        /// <summary>
        /// Left-click only. The tracking event is sent before checking for a page, and the print
        /// dialog is modal and tied to the current page.
        /// </summary>
        private void pictureBtn_Print_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<TrackMessageEvent>().Publish(EventType.Event_Print_Sucessed);

            var currPage = this.MgrForPage.GetCurrPage();
            if (currPage != null)
            {
                MutiPrintForm printForm = new GraphicsLayoutHelper.MutiPrintForm(currPage);
                printForm.ShowDialog();
            }
        }

        /// <summary>
        /// Opens a web address fetched from the server in the default handler. An empty address
        /// shows a message only for status "500"; other statuses fail silently. Exceptions are
        /// published through SendExceptionEvent instead of being shown.
        /// </summary>
        private void pictureBoxBtn_Q_MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.Button != MouseButtons.Left)
                {
                    return;
                }

                var state = "";
                var url = ServerSessionUtil.GetSpecialWebUrl(ref state);
                if (!string.IsNullOrEmpty(url))
                {
                    System.Diagnostics.Process.Start(url);
                }
                else
                {
                    if (state.Equals("500"))
                    {
                        MessageBox.Show("网络异常，请检查网络");
                    }
                }
            }
            catch (Exception ex)
            {
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<SendExceptionEvent>().Publish(ex);
            }
        }


        /// <summary>
        /// Places the modal feedback form below the clicked control, offset by twice the control's
        /// height, and converts that point to screen coordinates through this form. The email is
        /// filled in when a user exists.
        /// </summary>
        private void pictureBtn_feed_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            var ctrl = (Control)sender;
            var locX = ctrl.Left;
            var locY = ctrl.Top + ctrl.Height * 2;

            var loc = this.PointToScreen(new Point(locX, locY));

            FeedBackForm feedBackForm = new FeedBackForm();
            if (User.Instance != null)
            {
                feedBackForm.Email = User.Instance.Email;
            }
            feedBackForm.Location = loc;
            feedBackForm.ShowDialog();
        }

        /// <summary>
        /// Shows the shared help form returned by GetInstace.
        /// </summary>
        private void toolStripButton_Help_Click(object sender, EventArgs e)
        {
            var btn = (ToolStripButton)sender;
            var locX = btn.Bounds.X + btn.Bounds.Width * 2 + 5;
            var locY = 0;
            var loc = this.PointToScreen(new Point(locX, locY));
            NewHelpForm.GetInstace().Show();
        }

        /// <summary>
        /// Exports the map of the tree's first root node to a file at the chosen path, then opens
        /// Explorer with that file selected. It returns without a dialog when the tree is empty or
        /// that node has no map model.
        /// </summary>
        private void pictureBtn_Share_Click(object sender, EventArgs e)
        {
            EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<TrackMessageEvent>().Publish(EventType.Event_Share);

            var saveAs = new SaveFileDialog();
            var rootTreeNode = FileTreeView.Nodes.Count > 0 ? FileTreeView.Nodes[0] : null;

            var model = this.MgrForTreeView.GetMapModel(rootTreeNode);
            if (model == null)
            {
                return;
            }

            saveAs.Filter = "幂宝文件(*.dralator)|*.dralator";
            saveAs.FilterIndex = 2;
            saveAs.FileName = model.name + ".dralator";
            saveAs.RestoreDirectory = true; //保存对话框是否记忆上次打开的目录
            if (saveAs.ShowDialog() == DialogResult.OK)
            {
                ExportFile(saveAs.FileName, model);
                string dir = Directory.GetParent(saveAs.FileName).FullName;
                if (!OSHelper.IsUnix)
                    Process.Start(new ProcessStartInfo("Explorer.exe") { Arguments = "/select," + saveAs.FileName });
            }
        }

        /// <summary>
        /// Left-click only. Copies a fixed link to the clipboard and shows a tip just below the
        /// shortcut panel, 10 px to the right of this button's left edge. Both positions are in
        /// screen coordinates.
        /// </summary>
        private void pictureBox_ShareToFriend_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<TrackMessageEvent>().Publish(EventType.Event_Share);

            string url = "https://cloud.example/DralaTor/index.html";
            Clipboard.SetText(url);

            var topMenuLocY = this.panel_shortcut.Bottom + this.Top + 1;
            var topMenuLocX = this.pictureBox_ShareToFriend.Left + this.Left + 10;

            ShareTipForm shareTipForm = new ShareTipForm();
            shareTipForm.Location = new Point(topMenuLocX, topMenuLocY);
            shareTipForm.Show();
        }
        #region 文件上传下载

        /// <summary>
        /// Download needs a user with a non-empty token; otherwise the user-icon handler runs to
        /// prompt a login. The project list is fetched on the UI thread. Its status string is
        /// handled as in upload, and a "200" with a null list shows that the server has no data.
        /// </summary>
        private void DownloadBtn_MouseClick(object sender, MouseEventArgs e)
        {
            var tmpUser = User.Instance;
            if (tmpUser != null && !string.IsNullOrEmpty(User.Instance.token))
            {
                var state = "";
                List<Business.JsonData.Project> projectList = ServerSessionUtil.RequestProjectList(ref state); //从服务器获取项目列表
                if (state == "200")
                {
                    if (projectList != null)
                    {
                        var form = new CloudProjectListForm();
                        var identifier = "";
                        if (CurrSpaceModel != null)
                        {
                            identifier = CurrSpaceModel.identifier;
                        }

                        form.LoadProject(projectList, identifier);
                        form.SetState(CloudState.Download);

                        if (form.ShowDialog() == DialogResult.OK)
                        {
                            this._cloudWaitingForm = new WaitingForm();
                            this._cloudWaitingForm.Show();
                            this._cloudWaitingForm.SetState(CloudState.Download);
                            this._cloudWaitingForm.StartAnimation();

                            // TopMost keeps the waiting form above the main window while the
                            // download runs in the background.
                            this._cloudWaitingForm.TopMost = true;

                            var ids = form.GetSelectedSpaceModelIds();
                            var list = new List<Business.JsonData.Project>();

                            // The outer loop runs over the selected ids, so the download list
                            // follows the selection order. An identifier that appears more than
                            // once in projectList is added once for each match.
                            foreach (var id in ids)
                            {
                                foreach (var item in projectList)
                                {
                                    if (id.Equals(item.identifier))
                                    {
                                        list.Add(item);
                                    }
                                }
                            }

                            if (list.Count > 0)
                            {
                                this._downloadData = new DownloadData(this.DownloadDataFromServer);
                                // BeginInvoke runs DownloadDataFromServer on a pool thread, and
                                // DownloadDataCallBack is called when it finishes. No download
                                // starts when nothing matched.
                                this._downloadData.BeginInvoke(tmpUser, list, new AsyncCallback(this.DownloadDataCallBack), null);
                            }

                            // Runs right after the download starts, not after it finishes, so the
                            // count does not yet include the downloaded projects.
                            this.UpdateProjectCount();
                        }
                    }
                    else
                    {
                        MessageBox.Show("服务器上无数据");
                    }
                }
                else
                {
                    if (state.Equals("204") || state.Equals("205") || state.Equals("206"))
                    {
                        MessageBox.Show("登录信息已过期，请重新登录后在试");
                        EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<LoginNotify>().Publish(false);
                    }
                    else if (state.Equals("500"))
                    {
                        MessageBox.Show("网络异常，请检查网络");
                    }
                    else
                    {
                        MessageBox.Show("系统异常");
                    }
                }
            }
            else
            {
                this.UserIconBox_MouseClick(null, null);
            }
        }
        #endregion
    }
}
