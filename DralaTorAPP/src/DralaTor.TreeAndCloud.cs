/*
 * Keeps the form's project tree, its pages and cloud copies in sync, and handles the tree's mouse
 * and context-menu commands. A download asks the server for the chosen projects, loads the
 * returned workspaces into the DralaTorMgr singleton and reloads the local view. An upload
 * compares each map of the current workspace with the cloud's list and sends only new or changed
 * maps, with their nodes and image files. Both run on background threads, show progress in the
 * shared _cloudWaitingForm through Invoke, and treat codes "204" to "206" as a lost login that
 * publishes LoginNotify(false). The tree handlers save renames and expand state through
 * MapRepository, copy and paste maps through PasteBoard, import and export .dralator files, and
 * create folders or files inside the selection or, after a right-click on blank space
 * (_isClickInTreeViewBlank), as a new workspace; the toolbar handlers clamp the zoom ratio and
 * walk a back/forward page history kept in two stacks.
 */
using Business;
using Business.BusinessModel;
using Business.BusinessModel.Extension;
using Business.BusinessModel.Model;
using Business.BusinessModel.Repository;
using Business.Enum;
using Business.ICloud;
using Business.JsonData;
using Common;
using CCWin;
using DAL;
using GraphicsLayoutHelper;
using Infrastucture;
using DralaTorAPP.Inner;
using BriraTix;
using BriraTix.FormAndCtrls;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using LANVOTRA.Business.Enum;

namespace DralaTorAPP
{
    public partial class DralaTor : CCSkinMain
    {
        /// <summary>
        /// Can run on a background thread, so it reaches the UI through Invoke. The server's status
        /// comes back through the ref string, and only "200" counts as success.
        /// </summary>
        private void DownloadDataFromServer(User user, List<Business.JsonData.Project> downLoadProjects)
        {
            try
            {

                // Filled in by RequestProjectData through ref; while it stays empty, the else
                // branch below reports a system error.
                string code = "";

                List<WorkSpaceModel> workSpaceModels = ServerSessionUtil.RequestProjectData(downLoadProjects, ref code, Business.Enum.ClientType.Student);

                if (code.Equals("200"))
                {

                    // A "200" reply with no workspaces returns at once: nothing is reloaded and
                    // the waiting form is left as it is.
                    if (workSpaceModels.Count == 0)
                    {
                        return;
                    }

                    // The workspaces are stored in the manager first, and CurrSpaceModel is
                    // cleared before LoadLocalData runs, so no earlier space stays current.
                    DralaTorAPP.Inner.DralaTorMgr.GetInstance().LoadSpaceModels(workSpaceModels);

                    CurrSpaceModel = null;
                    // LoadLocalData works with controls, so a call from a worker thread is
                    // marshalled to the UI thread; a call already on the UI thread runs it
                    // directly.
                    if (this.InvokeRequired)
                    {
                        this.Invoke(new MethodInvoker(() =>
                        {
                            LoadLocalData();
                        }));
                    }
                    else
                    {
                        LoadLocalData();
                    }

                }
                else
                {

                    // "204", "205" and "206" mean the login has expired. The message box and the
                    // closing of the waiting form run on the UI thread, while LoginNotify(false)
                    // is published from the calling thread after Invoke returns.
                    if (code.Equals("204") || code.Equals("205") || code.Equals("206"))
                    {
                        this.Invoke(new MethodInvoker(() => { MessageBox.Show("登录信息已过期，请重新登录后在试"); _cloudWaitingForm.StopAnimation(); _cloudWaitingForm.Close(); }));

                        EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<LoginNotify>().Publish(false);

                    }
                    else if (code.Equals("500"))
                    {
                        // "500" is reported as a network failure.
                        this.Invoke(new MethodInvoker(() => { MessageBox.Show("网络异常，请检查网络"); _cloudWaitingForm.StopAnimation(); _cloudWaitingForm.Close(); }));

                    }
                    else
                    {
                        // Any other code, including an empty one, is reported as a system error.
                        this.Invoke(new MethodInvoker(() => { MessageBox.Show("系统异常"); _cloudWaitingForm.StopAnimation(); _cloudWaitingForm.Close(); }));
                    }

                }

            }
            catch (Exception ex)
            {
                // The exception is published on the aggregator and not rethrown, so the caller's
                // thread ends normally.
                Infrastucture.EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<Infrastucture.EventNames.SendExceptionEvent>().Publish(ex);

                this.Invoke(new MethodInvoker(() => { _cloudWaitingForm.StopAnimation(); _cloudWaitingForm.SetTitle("下载失败！"); }));

                // The pause falls between two separate Invoke calls, so the "download failed"
                // title stays visible for about a second before the form closes.
                System.Threading.Thread.Sleep(1000);
                this.Invoke(new MethodInvoker(() => _cloudWaitingForm.Close()));
            }
        }


        /// <summary>
        /// Completion callback for the download delegate. It runs on the background thread, so the
        /// waiting form is reached through Invoke. Every failure path of DownloadDataFromServer has
        /// already closed the waiting form, so a closed form means the download failed.
        /// </summary>
        private void DownloadDataCallBack(IAsyncResult result)
        {
            // IsCompleted alone is true for failed runs as well, so the IsDisposed check is what
            // separates the two outcomes.
            if (result.IsCompleted && !_cloudWaitingForm.IsDisposed)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    _cloudWaitingForm.StopAnimation();
                    _cloudWaitingForm.SetTitle("下载完成！");

                    // The success tracking event is published inside the same Invoke, before the
                    // form is closed.
                    EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<Infrastucture.EventNames.TrackMessageEvent>().Publish(LANVOTRA.Business.Enum.EventType.Event_DownLoad_Successed);
                    _cloudWaitingForm.Close();
                }));
            }
            else
            {
                // The failure tracking event is published from the callback's own thread, without
                // Invoke.
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<Infrastucture.EventNames.TrackMessageEvent>().Publish(LANVOTRA.Business.Enum.EventType.Event_DownLoad_Defeat);
            }
        }

        /// <summary>
        /// Runs on the UI thread: it shows the waiting form in upload state, then either starts the
        /// background upload of the current workspace or, with no user, opens the login form.
        /// </summary>
        internal void UploadFile()
        {
            // Each call creates a new waiting form and stores it in the shared field; the upload
            // lambda and UploadDateCallBack read that field, not a local copy.
            _cloudWaitingForm = new WaitingForm();
            _cloudWaitingForm.Show();
            _cloudWaitingForm.SetState(CloudState.Upload);
            _cloudWaitingForm.StartAnimation();

            User user = User.Instance;
            if (user != null)
            {
                // The lambda compares and uploads the maps of the project argument, the
                // CurrSpaceModel value passed to BeginInvoke, so a change of the current space
                // before the thread starts does not change what is sent.
                this._uploadData = new UploadData((User currentUser, WorkSpaceModel project) =>
                {
                    // Shared by the info request and the outcome check at the end. If
                    // RequestDataInfoList leaves it empty, that check treats the run as a system
                    // error.
                    string code = "";
                    try
                    {

                        // The single project is wrapped in lists because the server calls take
                        // lists of identifiers and workspaces.
                        List<string> projectIds = new List<string>();
                        projectIds.Add(project.identifier);

                        List<MapModel> needUploadMaps = new List<MapModel>();
                        List<WorkSpaceModel> workSpaceModels = new List<WorkSpaceModel>();
                        workSpaceModels.Add(project);
                        // Gets one record per image node of each changed map, pairing the node
                        // identifier with its local resource file.
                        List<ImageRecord> imageData = new List<ImageRecord>();

                        //1.获取云端的该workspace的信息
                        CloudDataInfo cloudDataInfo = ServerSessionUtil.RequestDataInfoList(currentUser, projectIds, ref code);
                        
                        //add new nodes and image files
                       
                        List<NodeModel> needUploadNodes = new List<NodeModel>();
            

                        // A map is queued for upload if the cloud list has no entry with its
                        // identifier (a new map) or its uploadTime differs from the cloud copy.
                        foreach (MapModel model in project.MapModels)
                        {
                            // Identifiers are treated as unique in the cloud list: the first match
                            // decides the map.
                            ServerMapModel item = cloudDataInfo.tfiles.Find(i => i.identifier.Equals(model.identifier));
                            if (item == null || !item.uploadTime.Equals(model.uploadTime))
                            {
                                needUploadMaps.Add(model);
                                // Every node of a changed map is sent, not only the nodes that
                                // were edited.
                                needUploadNodes.AddRange(model.NodeModels);
                               
                                foreach (NodeModel node in model.NodeModels)
                                {
                                    // For example, a changed map with 5 nodes, 2 of them images,
                                    // adds 5 nodes to needUploadNodes and 2 records to imageData.
                                    if (node.nodeType == Business.Enum.MMNodeType.Image)
                                    {
                                        ImageRecord record = new ImageRecord();
                                        record.identifier = node.identifier;
                                        record.imagePath = LocalConfigHelper.GetImageNodeResFile(node.identifier);
                                        imageData.Add(record);
                                    }
                                }
                            }
                        }

                        // Skips the network call entirely when nothing changed or the cloud list
                        // could not be read. For example, 3 local maps whose uploadTime values all
                        // equal the cloud ones give an empty list and no request.
                        if (needUploadMaps.Count > 0 && code.Equals("200"))
                        {
                            string response;
                            // The upload's reply comes back in response and is not read here. The
                            // outcome check below uses only the code from the info request.
                            BriraTix.ServerSessionUtil.UploadFileData(currentUser, workSpaceModels, needUploadMaps, needUploadNodes, imageData, out response);
                        }

                    }
                    catch (Exception e)
                    {

                        // Any exception in the block, such as reading cloudDataInfo when the
                        // request returned none, is turned into "500" and so reported as a network
                        // failure.
                        Console.WriteLine(e.StackTrace);
                        code = "500";
                    }

                    // As in the download, a failure is shown on the form's thread and closes the waiting form:
                    // "204", "205" and "206" mean an expired login, "500" a network failure.
                    if (!code.Equals("200"))
                    {
                        bool expired = code.Equals("204") || code.Equals("205") || code.Equals("206");
                        string message = expired ? "登录信息已过期，请重新登录后在试" : code.Equals("500") ? "网络异常，请检查网络" : "系统异常";
                        this.Invoke(new MethodInvoker(() => { MessageBox.Show(message); _cloudWaitingForm.StopAnimation(); _cloudWaitingForm.Close(); }));
                        if (expired)
                        {
                            EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<LoginNotify>().Publish(false);
                        }
                    }
                });
                // The upload runs on a thread-pool thread through the delegate's BeginInvoke;
                // UploadDateCallBack runs on that same background thread once the delegate
                // returns, also after a failure, which has closed the waiting form by then.
                this._uploadData.BeginInvoke(user, CurrSpaceModel, UploadDateCallBack, null);
            }
            else
            {
                // With no signed-in user, opening the login form takes the place of the upload,
                // and the waiting form shown above is closed.
                _cloudWaitingForm.StopAnimation();
                // The form is closed before the login handler runs, so the two forms are not on
                // screen together.
                _cloudWaitingForm.Close();
                // ShowLogin(true) toggles the login form's visibility, so it is shown only if it
                // was hidden.
                UserIconBox_MouseClick(null, null);
            }
        }

        /// <summary>
        /// Runs on the background thread that executed the upload delegate, not on the UI thread,
        /// so the waiting form is reached through Invoke. A failed upload has already closed the
        /// waiting form, and then no success is shown.
        /// </summary>
        private void UploadDateCallBack(IAsyncResult result)
        {
            // The callback does nothing after a failed upload: the lambda has already closed and
            // disposed the waiting form.
            if (result.IsCompleted && !_cloudWaitingForm.IsDisposed)
            {
                this.Invoke(new MethodInvoker(() => { _cloudWaitingForm.StopAnimation(); _cloudWaitingForm.SetTitle("上传成功！"); }));
                // The pause between two Invoke calls keeps the success title on screen for about a
                // second, and it blocks only the worker thread.
                System.Threading.Thread.Sleep(1000);
                this.Invoke(new MethodInvoker(() => _cloudWaitingForm.Close()));
            }
        }
        /// <summary>
        /// Uploads every workspace of the manager whose CanSave is true, in one request, and only
        /// when a user with a non-empty token is signed in; otherwise it returns at once.
        /// </summary>
        private void Autoupload()
        {
            try
            {

                if (User.Instance == null || string.IsNullOrEmpty(User.Instance.token))
                {

                    return;
                }
                List<WorkSpaceModel> needUploadSpaceModel = DralaTorMgr.GetInstance().SpaceModels.FindAll(p => p.CanSave == true);

                string code = "";

                // The result code is not inspected here, so a rejected upload is not shown to the
                // user.
                ServerSessionUtil.UploadProjectData(needUploadSpaceModel, ref code);
            }
            catch (Exception ex)
            {
                // Errors are published on the aggregator and not shown, so a failed automatic
                // upload does not interrupt the user.
                Infrastucture.EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<Infrastucture.EventNames.SendExceptionEvent>().Publish(ex);
            }
        }

        private void UserIconBox_MouseClick(object sender, MouseEventArgs e)
        {
            ShowLogin(true);
        }

        /// <summary>
        /// Before the form is shown, it is told what to display through two events: the logged-in
        /// view with the user's details, or the login view.
        /// </summary>
        private void ShowLogin(bool isClick)
        {
            UserFormManager loginForm = UserFormManager.GetInstance();
            if (User.Instance != null && !string.IsNullOrEmpty(User.Instance.token))
            {

                // The signed-in state depends on both a user instance and a non-empty token.
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<BriraTix.SendUserInformation>().Publish(new Common.UserInformation() { Email = User.Instance.Email, IsOnline = true, Password = User.Instance.Password });
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<BriraTix.ChangeFormEvent>().Publish(UserFormType.IsLogined);

            }
            else
            {

                // A user without a token still has their email filled in, while the password is
                // not sent. With no user instance, the email is empty.
                string email = User.Instance == null ? "" : User.Instance.Email;
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<BriraTix.SendUserInformation>().Publish(new Common.UserInformation() { Email = email });
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<BriraTix.ChangeFormEvent>().Publish(UserFormType.Login);

            }

            // A click toggles the form, so a second click hides it. Any other call always shows
            // the form and sets its position.
            if (isClick)
            {
                loginForm.Visible = !loginForm.Visible;
            }
            else
            {
                loginForm.Show();

                loginForm.SetLocation();
            }
        }

        private void ConfigUserButton(User user)
        {
            if (user != null)
            {
                if (string.IsNullOrEmpty(user.Name))
                {
                    string email = user.Email;
                }
            }
        }

        /// <summary>
        /// pictureBtn_Enlarge 放大页面的按钮；
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pictureBtn_Enlarge_Click(object sender, EventArgs e)
        {
            // Layout refresh is switched off while the ratio is changed and the rotate manager
            // applies it. It is switched back on before RefreshLayout so that only one layout pass
            // runs, and at the end when the page is null or already at the limit.
            GraphCanvas.EnbaleReflushLayout = false;

            // LoadPageCtrlOrgInfo is called on the page before its ratio changes.
            GraphicsLayoutHelper.GraphCanvas page = MgrForPage.GetCurrPage();
            if (page != null)
            {
                page.LoadPageCtrlOrgInfo();

                // For example, with a step of 0.2 and a maximum of 2.0, a ratio of 1.9 becomes
                // 2.1, is clamped to 2.0, and Enlarge is then disabled. At the maximum, nothing
                // changes.
                if (BriraTix.Util.FloatEqual(page.RotateRatio, DefMaxRotateRatio) == false)
                {
                    // Both buttons are enabled first because any enlargement moves the ratio away
                    // from the minimum, so Narrow becomes valid again.
                    this.pictureBtn_Enlarge.Enabled = true;
                    this.pictureBtn_Narrow.Enabled = true;
                    updateViewMenuEnlargeBtnState(true);
                    updateViewMenuNarrowBtnState(true);

                    // IsOnRotate stays true through the rotate, the layout and the path drawing,
                    // and goes back to false only after all three.
                    page.IsOnRotate = true;
                    page.RotateRatio = page.RotateRatio + this._rotateStep;

                    page.RotateRatio = page.RotateRatio > DefMaxRotateRatio ? DefMaxRotateRatio : page.RotateRatio;

                    page.RotateMgr.Rotate(page.RotateRatio);

                    GraphCanvas.EnbaleReflushLayout = true;

                    page.RefreshLayout();
                    page.DrawConnectPaths();
                    page.IsOnRotate = false;

                    if (BriraTix.Util.FloatEqual(page.RotateRatio, DefMaxRotateRatio))
                    {
                        this.pictureBtn_Enlarge.Enabled = false;
                        updateViewMenuEnlargeBtnState(false);
                    }
                }
            }
            else
            {
                // Without a current page, enlarging is not possible, so the button and its menu
                // item are disabled.
                this.pictureBtn_Enlarge.Enabled = false;
                updateViewMenuEnlargeBtnState(false);
            }
            GraphCanvas.EnbaleReflushLayout = true;
        }

        /// <summary>
        /// pictureBtn_Narrow 缩小页面按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pictureBtn_Narrow_Click(object sender, EventArgs e)
        {
            // Mirrors Enlarge: refresh is suspended during the rotate and re-enabled just before
            // the single layout pass, and at the end when nothing was rotated.
            GraphCanvas.EnbaleReflushLayout = false;

            GraphicsLayoutHelper.GraphCanvas page = MgrForPage.GetCurrPage();
            if (page != null)
            {
                page.LoadPageCtrlOrgInfo();

                // At the minimum nothing is changed and the button states stay as they are.
                if (BriraTix.Util.FloatEqual(page.RotateRatio, DefMinRotateRatio) == false)
                {
                    pictureBtn_Enlarge.Enabled = true;
                    pictureBtn_Narrow.Enabled = true;
                    updateViewMenuEnlargeBtnState(true);
                    updateViewMenuNarrowBtnState(true);

                    page.IsOnRotate = true;
                    // For example, with a step of 0.2 and a minimum of 0.4, a ratio of 0.5 becomes
                    // 0.3, is clamped to 0.4, and Narrow is then disabled.
                    page.RotateRatio = page.RotateRatio - this._rotateStep;

                    page.RotateRatio = page.RotateRatio < DefMinRotateRatio ? DefMinRotateRatio : page.RotateRatio;

                    page.RotateMgr.Rotate(page.RotateRatio);

                    GraphCanvas.EnbaleReflushLayout = true;

                    page.RefreshLayout();

                    page.DrawConnectPaths();
                    page.IsOnRotate = false;

                    if (BriraTix.Util.FloatEqual(page.RotateRatio, DefMinRotateRatio))
                    {
                        pictureBtn_Narrow.Enabled = false;
                        updateViewMenuNarrowBtnState(false);
                    }

                }
            }
            else
            {
                // Without a current page, Narrow and its View-menu item are disabled, and Enlarge
                // is left as it is.
                this.pictureBtn_Narrow.Enabled = false;
                updateViewMenuNarrowBtnState(false);
            }
            GraphCanvas.EnbaleReflushLayout = true;
        }

        /// <summary>
        /// Finds View-menu items by their string Tag, not by their text. Items without a string Tag
        /// are skipped, and every item tagged "Enlarge" is set.
        /// </summary>
        void updateViewMenuEnlargeBtnState(bool enable)
        {

            foreach (ToolStripItem item in this.toolStripDropDownButton_View.DropDownItems)
            {
                string tag = item.Tag as string;
                if (!string.IsNullOrEmpty(tag) && tag.Equals("Enlarge"))
                {
                    item.Enabled = enable;
                }
            }

        }

        /// <summary>
        /// Works like the Enlarge helper, but for items whose Tag is "Narrow".
        /// </summary>
        void updateViewMenuNarrowBtnState(bool enable)
        {

            foreach (ToolStripItem item in this.toolStripDropDownButton_View.DropDownItems)
            {
                string tag = item.Tag as string;
                if (!string.IsNullOrEmpty(tag) && tag.Equals("Narrow"))
                {
                    item.Enabled = enable;
                }
            }

        }

        /// <summary>
        /// 显示上一个页面；
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pictureBtn_Pre_Click(object sender, EventArgs e)
        {
            // Back history is a stack of page ids; with it empty there is nothing to go back to.
            if (_preShowPageids.Count == 0)
            {
                return;
            }

            GraphicsLayoutHelper.GraphCanvas page = MgrForPage.GetCurrPage();
            if (page != null)
            {
                string id = page.Id;

                // The current page moves onto the forward stack before the back stack is popped.
                // For example, with back [A, B] (B on top) and current C, the forward stack gets
                // C, B is shown, and back becomes [A].
                _nextShowPageids.Push(id);
                this.pictureBtn_Next.Enabled = true;

                string preId = _preShowPageids.Pop();
                if (_preShowPageids.Count == 0)
                {
                    this.pictureBtn_Pre.Enabled = false;
                }

                // The flag must be restored after ShowPage, because leaving it false would affect
                // every later ShowPage call.
                _recordShowPageIndex = false;
                ShowPage(preId);
                _recordShowPageIndex = true;
            }
        }

        /// <summary>
        /// 显示下一个页面；
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pictureBtn_Next_Click(object sender, EventArgs e)
        {
            // As in Pre, nothing happens when no page is shown.
            if (_nextShowPageids.Count == 0 || MgrForPage.GetCurrPage() == null)
            {
                // With an empty forward stack nothing changes; the Next button should already be
                // disabled then.
                return;
            }

            string id = MgrForPage.GetCurrPage().Id;

            // The inverse of Pre: the current page goes onto the back stack, so Pre followed by
            // Next returns to the starting page.
            _preShowPageids.Push(id);
            this.pictureBtn_Pre.Enabled = true;

            string nextId = _nextShowPageids.Pop();

            if (_nextShowPageids.Count == 0)
            {
                this.pictureBtn_Next.Enabled = false;
            }

            _recordShowPageIndex = false;
            ShowPage(nextId);
            _recordShowPageIndex = true;
        }

        /// <summary>
        /// 在页面上进行撤回操作；
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pictureBtn_Back_Click(object sender, EventArgs e)
        {
            GraphicsLayoutHelper.GraphCanvas page = MgrForPage.GetCurrPage();
            // A page without an undo manager is ignored.
            if (page == null || page.UndoMG == null)
            {
                return;
            }

            if (page.UndoMG.CanUndo())
            {
                page.UndoMG.Undo();
            }

            // The page is redrawn and the button states are refreshed even when there was nothing
            // to undo, so the buttons always match the manager.
            page.Refresh();
            RefreshUndoRedoBtnState();
        }

        /// <summary>
        /// 在页面上进行重做操作；
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pictureBtn_Forward_Click(object sender, EventArgs e)
        {
            GraphicsLayoutHelper.GraphCanvas page = MgrForPage.GetCurrPage();
            if (page == null || page.UndoMG == null)
            {
                return;
            }

            if (page.UndoMG.CanRedo())
            {
                page.UndoMG.Redo();
            }

            // As with undo, the redraw and the button refresh run whether or not a redo took
            // place.
            page.Refresh();
            RefreshUndoRedoBtnState();
        }

        /// <summary>
        /// Widens the node's row to the form's full width, so a click to the right of the label
        /// still counts as a hit. For example, a node at Y 40 with height 20 on an 800-wide form
        /// gives (0, 40, 800, 20).
        /// </summary>
        private Rectangle GetNodeFullBounds(TreeNode node)
        {

            Rectangle rect = node.Bounds;
            return new Rectangle(0, rect.Y, this.Width, rect.Height);
        }

        private void NodeTreeView_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {

            // A hit on a row clears the blank-click flag and selects the node. Only maps of type
            // Item open a page, so folder maps are only selected.
            if (GetNodeFullBounds(e.Node).Contains(e.X, e.Y))
            {
                _isClickInTreeViewBlank = false;
                FileTreeView.SelectedNode = e.Node;

                MapModel map = e.Node.Tag as MapModel;

                if (map != null && map.fileType == MMMapType.Item)
                {
                    ShowPage(map, this._clientType);
                }
            }
        }

        private void NodeTreeView_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            // An empty label, or the null label of a cancelled edit, rejects the edit and keeps
            // the old name.
            if (!string.IsNullOrEmpty(e.Label))
            {
                MapModel map = this.MgrForTreeView.GetMapModel(e.Node);
                if (map != null)
                {
                    // The new name is saved right away, then shown in the project name (for a root
                    // node only) and in the tab title.
                    map.name = e.Label;

                    MapRepository mapRepository = new MapRepository(DatabaseType.Normal);

                    mapRepository.SaveToDatabase(map);

                    //根节点改名的时候才会再MainForm中显示
                    if (e.Node.Parent == null)
                    {
                        this.RefreshSpaceModelName(map.WorkSpaceModel, map.name);
                    }

                    MgrForPage.UpdateTabContent(map.identifier, e.Label);

                    GraphCanvas page = MgrForPage.GetPage(map.identifier);
                    if (page != null)
                    {
                        // Marks the open page so that it does not update its own name after the
                        // rename.
                        page.CanUpdatePageName = false;
                    }
                }
            }
            else
            {
                e.CancelEdit = true;
            }
        }

        private void NodeTreeView_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            TreeNode node = e.Node;
            // Double-clicking a folder does nothing; any other node opens its map's tab.
            if (this.MgrForTreeView.IsFolderNode(node))
            {
                return;
            }

            MgrForPage.ShowPageTab(node.Tag as MapModel);
        }

        private void NodeTreeView_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                TreeNode nodeAt = this.FileTreeView.GetNodeAt(e.X, e.Y);
                if (nodeAt == null)
                {
                    // A right-click on empty space sets the blank flag, which makes the add
                    // commands create a new workspace, and clears the selection.
                    this._isClickInTreeViewBlank = true;
                    this.FileTreeView.SelectedNode = nodeAt;
                }

                // The menu is built again on each right-click, so its items match the current
                // selection.
                this.FileTreeView.ContextMenu = this.CreateTreeViewMenu();
                if (this.FileTreeView.ContextMenu != null)
                {
                    this.FileTreeView.ContextMenu.Show(FileTreeView, new Point(e.X, e.Y));
                }
            }
        }

        private void FileTreeView_MouseDown(object sender, MouseEventArgs e)
        {
            if (this.FileTreeView.ContextMenu != null)
            {
                // The menu set on right-button release is dropped on the next mouse press, so the
                // tree holds a context menu only between a right-click and the next press.
                this.FileTreeView.ContextMenu = null;
            }
        }

        private void FileTreeView_AfterExpand(object sender, TreeViewEventArgs e)
        {
            // Until HasLoadData is set, expand events are ignored and nothing is saved for them.
            if (!HasLoadData)
            {
                return;
            }
            // The cast requires every tree node's Tag to be a MapModel. The map is saved only when
            // its stored state differs, so repeated events cause no writes.
            MapModel map = (MapModel)e.Node.Tag;

            if (map.expanded != e.Node.IsExpanded)
            {
                map.expanded = e.Node.IsExpanded;
                new MapRepository(DatabaseType.Normal).SaveToDatabase(map);
            }
        }

        private void FileTreeView_AfterCollapse(object sender, TreeViewEventArgs e)
        {
            // Matches AfterExpand: ignored until HasLoadData is set, and saves only a real change.
            if (!HasLoadData)
            {
                return;
            }
            MapModel map = (MapModel)e.Node.Tag;

            if (map.expanded != e.Node.IsExpanded)
            {
                map.expanded = e.Node.IsExpanded;

                new MapRepository(DatabaseType.Normal).SaveToDatabase(map);
            }
        }

        private void item_Delete_Click(object sender, EventArgs e)
        {
            if (FileTreeView.SelectedNode == null)
            {
                return;
            }

            // The node is deleted only after the user confirms; the recycle list and project count
            // are then refreshed to match.
            if (ShowDeleteMapTipForm())
            {
                DeleteTreeNode(FileTreeView.SelectedNode, true);
                LoadRecycleData();
                UpdateProjectCount();

            }

        }

        private void item_ReName_Click(object sender, EventArgs e)
        {
            if (FileTreeView.SelectedNode != null)
            {
                // Label editing is switched on only here, so a rename starts only from the menu
                // command.
                FileTreeView.LabelEdit = true;
                FileTreeView.SelectedNode.BeginEdit();
            }
        }

        private void item_AddFolder_Click(object sender, EventArgs e)
        {
            EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<Infrastucture.EventNames.TrackMessageEvent>().Publish(LANVOTRA.Business.Enum.EventType.Event_Create_Folder_ClickBtn);

            // After a click on a node, the folder is added as a Group map under the selection;
            // after a click on blank space, it is created as a new top-level workspace.
            if (!this._isClickInTreeViewBlank)
            {
                this.AddNewPage(Business.Enum.PageLayoutType.VertiLayout, MMMapType.Group);
            }
            else
            {
                Business.BusinessModel.Repository.WorkSpaceRepository repository = new Business.BusinessModel.Repository.WorkSpaceRepository(DatabaseType.Normal);
                WorkSpaceModel space = repository.CreateFolderModel(0, Business.Enum.PageLayoutType.VertiLayout, Business.Enum.MMLineType.Curve);
                if (space != null)
                {
                    LoadPageByWorkSpaceModel(space, Business.Enum.ClientType.Student);
                }
                else
                {
                    MessageBox.Show("创建项目失败,请重试!");
                }
            }

            // The flag is reset after either path, so the next command again assumes a node was
            // clicked until a blank right-click sets it.
            this._isClickInTreeViewBlank = false;
        }

        // 添加水平幂簿图；
        private void item_AddHoriDralaTor_Click(object sender, EventArgs e)
        {
            CreateNewProject(Business.Enum.PageLayoutType.HoriLayout);
        }

        /// <summary>
        /// 创建一个文件;
        /// </summary>
        /// <param name="pageLayoutType"></param>
        private void CreateNewProject(Business.Enum.PageLayoutType pageLayoutType)
        {
            EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<Infrastucture.EventNames.TrackMessageEvent>().Publish(LANVOTRA.Business.Enum.EventType.Event_Create_File);

            // The same choice as for folders, except that a file is added as an Item map with the
            // given layout.
            if (!this._isClickInTreeViewBlank)
            {
                this.AddNewPage(pageLayoutType, MMMapType.Item);
            }
            else
            {
                Business.BusinessModel.Repository.WorkSpaceRepository repository = new Business.BusinessModel.Repository.WorkSpaceRepository(DatabaseType.Normal);
                WorkSpaceModel workSpace = repository.CreateWorkSpaceModel(0, pageLayoutType, Business.Enum.MMLineType.Curve);
                if (workSpace != null)
                {
                    LoadPageByWorkSpaceModel(workSpace, Business.Enum.ClientType.Student);
                }
                else
                {
                    MessageBox.Show("创建项目失败,请重试!");
                }
            }

            // Reset for the same reason as in item_AddFolder_Click.
            this._isClickInTreeViewBlank = false;
        }
        // 添加垂直幂簿图；
        private void item_AddVertiDralaTor_Click(object sender, EventArgs e)
        {
            CreateNewProject(Business.Enum.PageLayoutType.VertiLayout);
        }

        private void item_Copy_Click(object sender, EventArgs e)
        {
            if (FileTreeView.SelectedNode == null)
            {
                return;
            }
            MapModel copyMap = this.MgrForTreeView.GetMapModel(FileTreeView.SelectedNode);
            if (copyMap != null)
            {
                // Records whether a root map was copied.
                this._isCopyProject = copyMap.IsRootMap;

                MapRepository mapRepository = new MapRepository(DatabaseType.Normal);

                // The copy is made at copy time and placed on the pasteboard as a one-item list.
                MapModel map = mapRepository.CopyMapModel(copyMap, false);

                List<MapModel> mapModels = new List<MapModel>();
                mapModels.Add(map);

                PasteBoard.DefaultPasteBoard().AddMapModels(mapModels);
            }
        }

        private void item_Paste_Click(object sender, EventArgs e)
        {
            MapRepository mapRepository = new MapRepository(DatabaseType.Normal);

            // Only the first pasteboard map is used, and it is copied again on each paste, so the
            // pasteboard entry itself is never inserted.
            if (PasteBoard.DefaultPasteBoard().pasteMapModels.Count <= 0)
            {
                return;
            }

            MapModel nowPasteModel = PasteBoard.DefaultPasteBoard().pasteMapModels[0];

            MapModel copyMap = mapRepository.CopyMapModel(nowPasteModel, false);

            //如果右击的节点不是空的才执行。
            if (this.FileTreeView.SelectedNode != null)
            {
                // Pastes into the nearest folder map of the selection. If the selection has no
                // map or no folder, nothing is added to the tree and no page is loaded.
                MapModel map = this.MgrForTreeView.GetMapModel(FileTreeView.SelectedNode)?.GetFirstFolderMap();

                if (map != null)
                {
                    // The copy is attached to the folder, then the folder and the copy are both
                    // saved.
                    mapRepository.AddSubModel(copyMap, false, map);

                    mapRepository.SaveToDatabase(map);

                    mapRepository.SaveData(copyMap);
                }
                else
                {
                    return;
                }
            }
            else
            {
                // With no selection, the whole workspace of the copy is duplicated and saved as a
                // new project.
                Business.BusinessModel.Repository.WorkSpaceRepository workSpaceRepository = new Business.BusinessModel.Repository.WorkSpaceRepository(DatabaseType.Normal);
                WorkSpaceModel space = workSpaceRepository.CopyWorkSpaceModel(copyMap.WorkSpaceModel, false);
                workSpaceRepository.SaveData(space);
                // The tree shows the new project that was saved.
                copyMap = space.rootFileModel;
            }

            // The tree and page are loaded from copyMap, which by now is either the pasted map or
            // the new project's root map.
            LoadPageByMapModel(copyMap, false, Business.Enum.ClientType.Student);
        }

        private void item_ExpendAllNode_Click(object sender, EventArgs e)
        {
            this.FileTreeView.ExpandAll();
        }

        private void item_CollapseAllNode_Click(object sender, EventArgs e)
        {
            this.FileTreeView.CollapseAll();
        }

        private void item_ImportFile_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "幂宝文件(*.dralator)|*.dralator";

            // A cancelled dialog or an empty file name leaves everything unchanged.
            if (openFileDialog.ShowDialog() == DialogResult.OK && openFileDialog.FileName.Length > 0)
            {
                MMMapExportModel exportModel = GetExportModelFromFile(openFileDialog.FileName);

                MapRepository mapRepsoitory = new MapRepository(DatabaseType.Normal);
                // The import checks for an existing workspace whose map has the same identifier as
                // the imported one.
                WorkSpaceModel oldSpaceModel = mapRepsoitory.SearchSpaceWithMapIdentifier(exportModel.identifier);
                if (oldSpaceModel != null)
                {
                    LoadFileTipForm loadFileForm = new LoadFileTipForm();
                    // If the tip form closes without OK, nothing is imported.
                    if (loadFileForm.ShowDialog() == DialogResult.OK)
                    {
                        ActionResult actionResult = loadFileForm.ActionResult;
                        switch (actionResult)
                        {
                            case ActionResult.CreateNew:
                                MapModel map = exportModel.ToModel();
                                // Images are loaded from the temporary extract path before the map
                                // is copied, and only the copy is added.
                                mapRepsoitory.LoadAllImageForContentImageNode(map, BriraTix.ZipPath.tempFilePath);
                                //如果用户选择仍然导入文件；
                                map = mapRepsoitory.CopyMapModel(map, false);
                                AddMapModel(map);

                                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<Infrastucture.EventNames.TrackMessageEvent>().Publish(LANVOTRA.Business.Enum.EventType.Event_Import_Sucessed);
                                
                                break;
                            case ActionResult.LoadCurrent:
                                // The user chose to open the project that is already there instead
                                // of importing.
                                this.showDralaTor(oldSpaceModel);
                                break;
                        }
                    }
                }
                else
                {
                    // When no match exists, the import goes through the same load, copy and add
                    // steps as the "create new" choice.
                    MapModel map = exportModel.ToModel();

                    mapRepsoitory.LoadAllImageForContentImageNode(map, BriraTix.ZipPath.tempFilePath);

                    map = mapRepsoitory.CopyMapModel(map, false);
                    AddMapModel(map);
                }
            }
        }

        private void item_ExportFile_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();

            TreeNode node = MgrForTreeView.GetCurrSelectNode();

            MapModel map = MgrForTreeView.GetMapModel(node);
            // Without a selected map there is nothing to export, so no dialog opens.
            if (map == null)
            {
                return;
            }

            saveFileDialog.Filter = "幂宝文件(*.dralator)|*.dralator";
            saveFileDialog.FilterIndex = 2;
            // The proposed file name is the map's name with the .dralator extension.
            saveFileDialog.FileName = map.name + ".dralator";
            saveFileDialog.RestoreDirectory = true;

            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                // After the export, Explorer opens with the new file selected.
                ExportFile(saveFileDialog.FileName,map);

                string directoryPath = Directory.GetParent(saveFileDialog.FileName).FullName;

                ProcessStartInfo Info = new ProcessStartInfo();
                Info.FileName = @"explorer.exe";
                Info.Arguments = "/select,\"" + saveFileDialog.FileName + "\"";
                // Explorer is Windows's own; elsewhere the file is only saved.
                if (!OSHelper.IsUnix)
                    Process.Start(Info);

            }
        }

        private void nodeTreeView_ItemDrag(object sender, ItemDragEventArgs e)
        {
            TreeNode node = (TreeNode)e.Item;
            this.FileTreeView.SelectedNode = node;

            // The node's background color is saved before the drag starts; DoDragDrop does not
            // return until the drop ends.
            this._dragNodeOrBackColor = node.BackColor;

            DoDragDrop(node, DragDropEffects.Move);
        }
    }
}
