/*
 * Shows the signed-in user's cloud projects in an upper tree and the cloud recycle bin in a lower
 * tree, split by a SplitContainer whose lower pane folds down to its 36-pixel header. Login and
 * upload-success events from the Prism event aggregator start LoadServerData, which brings a Temp
 * database in line with the server's lists on a worker thread and then rebuilds the project tree.
 * LoadRecycleData downloads the bin's contents and rebuilds the lower tree. Context menus built
 * here carry a MapModel in each MenuItem.Tag, and their handlers confirm, call the server off the
 * UI thread and reload one or both trees. Downloads are written into the Normal database and the
 * reloaded workspace is passed to the shell.
 */
using Business;
using Business.BusinessModel;
using Business.BusinessModel.Extension;
using Business.BusinessModel.Repository;
using Business.Enum;
using Business.ICloud;
using Business.JsonData;
using Common;
using DralaTorAPP.Inner;
using DralaTorAPP.Properties;
using BriraTix;
using BriraTix.FormAndCtrls;
using Microsoft.Practices.Prism.Events;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using LANVOTRA.Business;
using Infrastucture;
using DAL;

namespace DralaTorAPP
{
    public partial class CloudAfterlogin : UserControl
    {
        /// <summary>
        /// True while the recycle pane is open (splitter 200 px above the bottom), false while only
        /// its 36 px header shows; only picBox_recycleListClose_Click flips it.
        /// </summary>
        private bool RecycleShow;
        /// <summary>
        /// Owning window, used to open item pages and to load downloaded workspaces.
        /// </summary>
        private DralaTor shell;
        /// <summary>
        /// Wraps tv_cloudProject; built in the constructor with this control as its owner.
        /// </summary>
        private CloudTreeManager cloudTree;
        /// <summary>
        /// Wraps tv_recycle in the same way as cloudTree does the project tree.
        /// </summary>
        private CloudRecycleTreeManager recycleTree;
        /// <summary>
        /// Created once and reused, shown and hidden around each download.
        /// </summary>
        private WaitingDownloadForm waitingForm;

        /// <summary>
        /// The tree managers are built before the subscriptions, so a LoginNotify or
        /// UploadSuccessEvent handler never finds them null. A user who is already online when the
        /// control is built gets UserLoginChanged(true) directly, without waiting for the next
        /// LoginNotify.
        /// </summary>
        public CloudAfterlogin(DralaTor dralaTor)
        {
            InitializeComponent();
            waitingForm = new WaitingDownloadForm();
            picBox_recycleListClose.Image = Resources.wasteList_open;
            // Leaves only the recycle header visible, since panel_recycleTop is 36 px high; at the
            // designer height of 736 this gives 700.
            splitContainer.SplitterDistance = splitContainer.Height - 36;
            RecycleShow = false;
            InitTreeViewImageList();

            // The user menu hangs on the email label, which LoadServerData fills with the
            // signed-in address.
            lbl_userEmail.ContextMenu = CreateUserContextMenu();
            shell = dralaTor;
            cloudTree = new CloudTreeManager(this, tv_cloudProject);
            recycleTree = new CloudRecycleTreeManager(this, tv_recycle);
            // Both handlers may be called after this control is disposed, hence the
            // IsDisposed/Disposing checks at the top of each.
            EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<LoginNotify>().Subscribe(UserLoginChanged);
            EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<UploadSuccessEvent>()
                .Subscribe(RefreshCloudData);
            if (User.Instance != null && User.Instance.isOnline) {
                UserLoginChanged(true);
            }
        }

        /// <summary>
        /// Builds the two-item user menu. The first item shows the user form, publishes the current
        /// email and then asks that form to switch to its UserShow page. The second item logs out.
        /// </summary>
        private ContextMenu CreateUserContextMenu()
        {
            ContextMenu contextMenu = new ContextMenu();

            MenuItem changePassword = new MenuItem("修改密码", (sender, args) =>
            {
                UserFormManager.GetInstance().Show();
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<SendUserInformation>().Publish(new UserInformation(){Email = User.Instance.Email});
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<ChangeFormEvent>().Publish(UserFormType.UserShow);
            });
            MenuItem exit = new MenuItem("退出登录", (sender, args) =>
            {
                // isOnline is cleared before LoginNotify(false) goes out, so every subscriber,
                // this control's UserLoginChanged among them, already sees the user offline.
                User.Instance.isOnline = false;
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<LoginNotify>().Publish(false);
            });

            contextMenu.MenuItems.Add(changePassword);
            contextMenu.MenuItems.Add(exit);
            return contextMenu;
        }

        /// <summary>
        /// Reloads only the project tree, not the recycle bin, and only for a successful upload by
        /// an online user.
        /// </summary>
        private void RefreshCloudData(bool isSuccess) {
            if (IsDisposed || Disposing) return;
            if (User.Instance != null && User.Instance.isOnline && isSuccess) {
                LoadServerData();
            }        
        }

        /// <summary>
        /// 初始化TreeView的ImageList
        /// </summary>
        private void InitTreeViewImageList()
        {
            // Index order matters to code that sets node image indices: 0 map, 1 folder, 2 the
            // same map image again, 3 the project symbol. The recycle tree puts the folder image
            // at index 3 instead.
            tv_cloudProject.ImageList = new ImageList();
            Image mapIcon = Resources.list_map_icon;
            Image folderIcon = Resources.list_folder;
            Image selectedMapIcon = Resources.list_map_icon;
            Image projectIcon = Resources.project_symbol_icon;
            tv_cloudProject.ImageList.Images.Add(mapIcon);
            tv_cloudProject.ImageList.Images.Add(folderIcon);
            tv_cloudProject.ImageList.Images.Add(selectedMapIcon);
            tv_cloudProject.ImageList.Images.Add(projectIcon);

            tv_recycle.ImageList = new ImageList();
            tv_recycle.ImageList.Images.Add(mapIcon);
            tv_recycle.ImageList.Images.Add(folderIcon);
            tv_recycle.ImageList.Images.Add(selectedMapIcon);
            tv_recycle.ImageList.Images.Add(folderIcon);
        }

        /// <summary>
        /// 监听登录状态
        /// </summary>
        /// <param name="isLogin"></param>
        private void UserLoginChanged(bool isLogin)
        {
            // The aggregator keeps this panel after its window is gone, and some publishers run
            // off the UI thread.
            if (IsDisposed || Disposing) return;
            if (InvokeRequired)
            {
                BeginInvoke(new Action<bool>(UserLoginChanged), isLogin);
                return;
            }
            // A true notification while User.Instance is missing or offline is treated like a
            // logout, and the user menu is removed as well.
            if (isLogin)
            {
                if (User.Instance != null && User.Instance.isOnline)
                {               
                    //加载服务器数据
                    LoadServerData();
                    LoadRecycleData();
                }
                else
                {
                    lbl_userEmail.ContextMenu = null;
                    tv_cloudProject.Nodes.Clear();
                    tv_recycle.Nodes.Clear();
                }
            }
            else
            {
                tv_cloudProject.Nodes.Clear();
                tv_recycle.Nodes.Clear();
            }
        }

        /// <summary>
        /// Shows the loading overlay and then reconciles on a worker thread. Local workspaces with
        /// no server project matching both identifier and name are deleted with their files and
        /// nodes. Server files that are new, or whose uploadTime differs from the local one, are
        /// queued and fetched. Local files the server no longer lists are deleted. Example: server
        /// A(t=5), B(t=3) and local A(t=4), C give a queue of [A, B], and C is deleted.
        /// </summary>
        private async void LoadServerData()
        {
            panel_loading1.Show();
            //刷新TreeView
            WorkSpaceRepository workSpaceRepository = new WorkSpaceRepository(DatabaseType.Temp);
            MapRepository mapRepository = new MapRepository(DatabaseType.Temp);
            NodeRepository nodeRepository = new NodeRepository(DatabaseType.Temp);
            
            List<WorkSpaceModel> workspacelist = new List<WorkSpaceModel>();
            List<MapModel> maplist =new List<MapModel>();
            // Reads User.Instance.Email without a null check; every caller checks that the user is
            // online before calling.
            lbl_userEmail.Text = User.Instance.Email;

            // The lambda reassigns the captured workspacelist and maplist, and the lines after the
            // await read those new values back on the UI thread.
            await Task.Run(() =>
            {
                var msg = "";
                var fileMsg = "";
                //获取本地工作空间表所有数据
                workspacelist = workSpaceRepository.GetAllData();
                
                //获取本地文件表所有数据
                maplist = mapRepository.GetAll();
                
                //获取服务器工作空间所有数据
                List<Business.JsonData.Project> serverWorkSpaceList = ServerSessionUtil.RequestProjectList(ref msg);
                //获取服务器所有文件
                List<MapModel> serverMapList = ServerSessionUtil.RequestDataInfoList(User.Instance, new List<string>(), ref fileMsg).tfiles.ToModelList();
                //需要更新的文件列表
                List<FileList> fileLists = new List<FileList>();

                // Workspace deletion runs only when the project list request answered "200", so a
                // failed request leaves local workspaces untouched.
                if (msg == "200")
                {
                    foreach (var workSpaceModel in workspacelist)
                    {
                        // A server project with the same identifier but a different name does not
                        // count as a match, so the local copy is deleted.
                        if (!serverWorkSpaceList.Exists(s => s.identifier == workSpaceModel.identifier && s.name == workSpaceModel.name))
                        {
                            // Deleted here and now (the repositories delete in the background), so
                            // the tree read below no longer holds it.
                            new DAL.WorkSpaceTableDal(DatabaseType.Temp).Delete(workSpaceModel.identifier);
                            //删除该工作空间下的文件
                            foreach (var m in maplist.FindAll(p => p.workSpaceIdentifier == workSpaceModel.identifier))
                            {
                                new DAL.FileTableDal(DatabaseType.Temp).Delete(m.identifier);
                                nodeRepository.DeleteNodeByMapId(m.identifier);
                            }
                        }
                    }
                }

                // The file steps and the final re-read of workspaces run only when the file list
                // request answered "200".
                if (fileMsg == "200")
                {
                    foreach (var fileModel in serverMapList)
                    {
                        var map=maplist.FirstOrDefault(p => p.identifier == fileModel.identifier);
                        if (map != null)
                        {
                            // Any difference in uploadTime queues the file, whether the server
                            // copy is newer or older.
                            if (fileModel.uploadTime != map.uploadTime)
                            {
                                fileLists.Add(new FileList(fileModel.name, fileModel.identifier));
                            }
                        }
                        else
                        {
                            fileLists.Add(new FileList(fileModel.name,fileModel.identifier));
                        }
                    }

                    foreach (var mapModel in maplist)
                    {
                        if (serverMapList.Exists(c => c.identifier == mapModel.identifier) == false)
                        {
                            // Each descendant is unlisted too, so it goes in its own turn.
                            new DAL.FileTableDal(DatabaseType.Temp).Delete(mapModel.identifier);
                            nodeRepository.DeleteNodeByMapId(mapModel.identifier);
                        }
                    }

                    if (fileLists.Count > 0)
                    {
                        string fileMsg2 = "";

                        // Fetches every queued file in one request for the Cloud client.
                        ServerSessionUtil.RequestFileList(fileLists, ref fileMsg2, ClientType.Cloud);
                    }

                    // Re-read after all deletions and fetches; if the file request failed, the
                    // tree shows the list read at the start of the task.
                    workspacelist = workSpaceRepository.GetAllWorkspaceModel();
                }              
            });
            // Back on the UI thread after the await, so controls are changed directly.
            panel_loading1.Hide();

            cloudTree.Clear();
            cloudTree.LoadData(workspacelist);
            label_cloudProjectCount.Text = "(" + workspacelist.Count.ToString() + ")";
        }

        /// <summary>
        /// Clears the recycle tree before loading, so old entries vanish while the overlay shows.
        /// On a worker thread it lists the bin, splits the identifiers by type (1 goes to the
        /// workspace list, 2 to the file list), downloads both and rebuilds parent links. A failed
        /// download yields no workspaces. Workspace nodes are added first, then each recycled file
        /// with its descendants.
        /// </summary>
        private async void LoadRecycleData()
        {
            panel_loading2.Show();
            recycleTree.Clear();
            ServerHelp server = new ServerHelp();
            List<ServerSpaceModel> spaceModels = new List<ServerSpaceModel>();
            List<ServerMapModel> mapModels = new List<ServerMapModel>();
            List<ServerNodeModel> nodeModels = new List<ServerNodeModel>();
            List<WorkSpaceModel> workSpaceModels = new List<WorkSpaceModel>();
            List<MapModel> mapModel = new List<MapModel>();
            List<NodeModel> nodeModel = new List<NodeModel>();
            List<string> fileids = new List<string>();
            var workmodelList = await Task.Run(() =>
            {
                List<DataRecycleListItemInfo> dataRecycleListItemInfo = server.RequestDataRecycleList();
                List<string> workIds =
                    dataRecycleListItemInfo.Where(p => p.type == 1).Select(s => s.identifier).ToList();
               // Assigned inside the task and read after the await, to find the top-level recycled
               // files.
               fileids  =
                    dataRecycleListItemInfo.Where(p => p.type == 2).Select(s => s.identifier).ToList();

                if (server.RequestDataRecycleDownload(workIds, fileids, out spaceModels, out mapModels,
                    out nodeModels))
                {
                    workSpaceModels = spaceModels.ToModelList();
                    mapModel = mapModels.ToModelList();
                    nodeModel = nodeModels.ToModelList();

                    return new DownloadModel().RebuildRelationship(workSpaceModels, mapModel, nodeModel);
                }
                else
                {
                    return new List<WorkSpaceModel>();
                }
            });
            panel_loading2.Hide();

            // Counts the workspace models returned by the download; recycled files are not
            // counted.
            lbl_recycleCount.Text = "(" + spaceModels.Count.ToString() + ")";

            foreach (var workSpaceModel in workmodelList)
            {
                recycleTree.AddNewNode(workSpaceModel, true);
            }
            
            foreach (var fileid in fileids)
            {              
                // File identifiers with no matching downloaded map are skipped.
                MapModel fileMap=mapModel.FirstOrDefault(p => p.identifier==fileid);
                if (fileMap != null)
                {                   
                    // Links and adds the file's descendants before the file's own node is added.
                    GetChildMap(mapModel,fileMap);
                    recycleTree.AddNewNode(fileMap, true);
                }              
            }
        }

        /// <summary>
        /// 递归获取删除的文件夹
        /// </summary>
        private void GetChildMap(List<MapModel> list, MapModel parentModel)
        {
            // Depth first: each child found in the list is linked both ways, its own children are
            // handled, and only then is its node added. For F→G→H the order is H, G, then F by the
            // caller. Child identifiers missing from the list are skipped.
            foreach (var childsIdentifier in parentModel.childsIdentifiers)
            {
                MapModel m = list.FirstOrDefault(p => p.identifier == childsIdentifier);
                if (m!=null)
                {
                    parentModel.ChildFileModels.Add(m);
                    m.ParentFileModel = parentModel;
                    this.GetChildMap(list, m);
                    recycleTree.AddNewNode(m, true);
                }
            }
        }

        #region 左侧菜单事件

        /// <summary>
        /// 云端项目右键菜单
        /// </summary>
        public ContextMenu CreateContextMenu(MapModel model)
        {
            // Each item gets the model in its Tag; the click handlers take it back from the
            // sender, so one handler serves every node.
            ContextMenu contextMenu = new ContextMenu();
            MenuItem downloadItem = new MenuItem("下载到本地", Menuitem_DownloadProject_Click);
            MenuItem recycleItem = new MenuItem("移动到回收站", Menuitem_RecycleProject_Click);
            downloadItem.Tag = model;
            recycleItem.Tag = model;
            contextMenu.MenuItems.Add(downloadItem);
            contextMenu.MenuItems.Add(recycleItem);
            return contextMenu;
        }

        /// <summary>
        /// 回收站右键菜单
        /// </summary>
        public ContextMenu CreateRecycleMenu(MapModel model)
        {
            // Same Tag pattern as CreateContextMenu, routed to restore or permanent delete.
            ContextMenu contextMenu = new ContextMenu();
            MenuItem restoreItem = new MenuItem("恢复数据", MenuItem_RestoreData_Click);
            MenuItem deleteItem = new MenuItem("彻底删除", MenuItem_DeleteData_Click);
            restoreItem.Tag = model;
            deleteItem.Tag = model;
            contextMenu.MenuItems.Add(restoreItem);
            contextMenu.MenuItems.Add(deleteItem);
            return contextMenu;
        }


        private void MenuItem_RestoreData_Click(object sender, EventArgs e)
        {
            // Routes through ContextMenuEvent with RestoreData.
            ContextMenuEvent(sender, e, CommandType.RestoreData);
        }

        private void MenuItem_DeleteData_Click(object sender, EventArgs e)
        {
            // Routes through ContextMenuEvent with DeleteRecycle.
            ContextMenuEvent(sender, e, CommandType.DeleteRecycle);
        }

        /// <summary>
        /// A node with no parentIdentifier downloads its whole workspace. Otherwise the file and
        /// its descendants go into the local copy of their workspace, hung under their parent
        /// folder or, when that folder is not local, under the workspace's root folder. When the
        /// workspace itself is not local, the whole workspace is downloaded instead. Each path runs
        /// only after Yes in DownloadProjectTipForm. isRefresh is set inside the task and read
        /// after the await.
        /// </summary>
        private async void Menuitem_DownloadProject_Click(object sender, EventArgs e)
        {
            MenuItem item = sender as MenuItem;
            bool isRefresh = false;
            
            if (item != null && item.Tag != null)
            {
                var model = item.Tag as MapModel;
                WorkSpaceModel workspace;
                if (model != null)
                {
                    // Downloaded to this computer: into the local user database, as the download button does.
                    WorkSpaceRepository repository = new WorkSpaceRepository(DatabaseType.Normal);
                    workspace = new WorkSpaceModel();
                    if (string.IsNullOrEmpty(model.parentIdentifier))
                    {
                        DownloadProjectTipForm form = new DownloadProjectTipForm(1);
                        if (form.ShowDialog() == DialogResult.Yes)
                        {
                            waitingForm.Show();
                            waitingForm.StartAnimation();
                            waitingForm.SetTitle("正在下载文件,请稍等");
                            //下载工作空间
                            workspace = await Task.Run(() =>
                            {
                                try
                                {
                                    SaveToLocal(model.WorkSpaceModel, model.WorkSpaceModel.MapModels);
                                    isRefresh = true;

                                    // Read back after saving so the shell gets the stored
                                    // workspace.
                                    return repository.GetSpaceModel(model.workSpaceIdentifier);
                                }
                                catch (Exception exception)
                                {
                                    // On any failure isRefresh is false and null is returned, so
                                    // the shell is not called, but the waiting form is still
                                    // closed.
                                    Console.WriteLine(exception);
                                    isRefresh = false;
                                    return null;
                                }
                            });
                            if (isRefresh)
                            {
                                shell.LoadWorkspaceFromCloud(workspace);
                            }

                            waitingForm.StopAnimation();
                            waitingForm.Hide();
                        }
                    }
                    else
                    {
                        DownloadProjectTipForm form = new DownloadProjectTipForm(4);
                        if (form.ShowDialog() == DialogResult.Yes)
                        {
                            waitingForm.Show();
                            waitingForm.StartAnimation();
                            waitingForm.SetTitle("正在下载文件,请稍等");

                            // Looked up on the UI thread to choose between adding to an existing
                            // workspace and downloading a whole one.
                            workspace = repository.GetSpaceModel(model.workSpaceIdentifier);

                            //下载子文件夹文件
                            if (workspace != null)
                            {
                                workspace = await Task.Run(() =>
                                {
                                    try
                                    {
                                        MapRepository mapRepository = new MapRepository(DatabaseType.Normal);
                                        MapModel parent = mapRepository.GetModel(model.parentIdentifier);
                                        if (parent != null)
                                        {
                                            // The child identifier is added only once, so
                                            // downloading the same file again does not repeat it
                                            // in the parent's list.
                                            if (!parent.childsIdentifiers.Contains(model.identifier))
                                            {
                                                parent.childsIdentifiers.Add(model.identifier);
                                                new DAL.FileTableDal(DatabaseType.Normal).Save(parent.ToTable());
                                            }
                                        }
                                        else
                                        {
                                            MapModel root = mapRepository.GetModel(workspace.rootFileIdentifier);
                                            if (root != null)
                                            {
                                                // Its folder is not on this computer: the file comes into the project's top folder.
                                                if (!root.childsIdentifiers.Contains(model.identifier))
                                                {
                                                    root.childsIdentifiers.Add(model.identifier);
                                                    new DAL.FileTableDal(DatabaseType.Normal).Save(root.ToTable());
                                                }
                                                // Changed before SaveToLocal so the saved file row
                                                // points at the root folder it was attached to.
                                                model.parentIdentifier = root.identifier;
                                            }
                                        }
                                        // A null workspace makes SaveToLocal write only file rows
                                        // and their nodes.
                                        SaveToLocal(null, model.GetAllMapModel());
                                        isRefresh = true;

                                        return repository.GetSpaceModel(model.workSpaceIdentifier);
                                    }
                                    catch (Exception exception)
                                    {
                                        Console.WriteLine(exception);
                                        isRefresh = false;
                                    }

                                    return null;
                                });
                                if (isRefresh)
                                {
                                    shell.LoadWorkspaceFromCloud(workspace);
                                }
                            }
                            else
                            {
                                //工作空间还不存在
                                workspace = await Task.Run(() =>
                                {
                                    try
                                    {
                                        SaveToLocal(model.WorkSpaceModel, model.WorkSpaceModel.MapModels);
                                        isRefresh = true;

                                        return repository.GetSpaceModel(model.workSpaceIdentifier);
                                    }
                                    catch (Exception exception)
                                    {
                                        Console.WriteLine(exception);
                                        isRefresh = false;
                                    }

                                    return null;
                                });
                                if (isRefresh)
                                {
                                    shell.LoadWorkspaceFromCloud(workspace);
                                }

                            }

                            waitingForm.StopAnimation();
                            waitingForm.Hide();
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Saves a downloaded project or file into the local database at once, not by the
        /// repositories' background saves: the handler reads it back right after.
        /// </summary>
        private static void SaveToLocal(WorkSpaceModel workspace, List<MapModel> maps)
        {
            // The workspace row is written only when one is given; the file rows are always
            // written, then the nodes of every file as one flattened list.
            if (workspace != null)
            {
                new DAL.WorkSpaceTableDal(DatabaseType.Normal).Save(workspace.ToTable());
            }
            new DAL.FileTableDal(DatabaseType.Normal).Save(maps.ToTableList());
            new NodeRepository(DatabaseType.Normal).SaveToDatabase(maps.SelectMany(m => m.NodeModels).ToList());
        }

        /// <summary>
        /// 移动文件到回收站
        /// </summary>
        private void Menuitem_RecycleProject_Click(object sender, EventArgs e)
        {
            ContextMenuEvent(sender, e, CommandType.AddRecycle);
        }

        /// <summary>
        /// Shared by recycle, restore and permanent delete; RecycleAlertForm receives the command's
        /// int value. A top-level node sends its workspace identifier with a null file list. Any
        /// other node sends the identifiers from GetAllMapModel with a null workspace list. Recycle
        /// and restore change both the project list and the bin, so both are reloaded; permanent
        /// delete changes only the bin.
        /// </summary>
        private async void ContextMenuEvent(object sender, EventArgs e, CommandType commandType)
        {
            MenuItem item = sender as MenuItem;
            if (item != null && item.Tag != null)
            {
                var model = item.Tag as MapModel;
                if (model != null)
                {
                    if (new RecycleAlertForm((int)commandType).ShowDialog() == DialogResult.Yes)
                    {
                        List<string> workList = null;
                        List<string> fileList = null;

                        if (string.IsNullOrEmpty(model.parentIdentifier))
                        {
                            workList = new List<string>();
                            workList.Add(model.workSpaceIdentifier);
                        }
                        else
                        {
                            fileList = model.GetAllMapModel().Select(s => s.identifier).ToList();
                        }                   

                        var isSuccess = await Task.Run(() =>
                        {
                            ServerHelp server = new ServerHelp();
                            var succeeded = false;
                            // A command type with no case leaves succeeded false, which shows the
                            // failure message.
                            switch (commandType)
                            {
                                case CommandType.AddRecycle:
                                    succeeded = server.RequestRecycleData(workList, fileList);
                                    break;
                                case CommandType.RestoreData:
                                    succeeded = server.RestoreDataRecycle(workList, fileList);
                                    break;
                                case CommandType.DeleteRecycle:
                                    succeeded = server.DeleteRecycle(workList, fileList);
                                    break;
                            }
                            return succeeded;
                        });
                        if (isSuccess)
                        {
                            if (commandType == CommandType.AddRecycle || commandType == CommandType.RestoreData)
                            {
                                LoadServerData();
                                LoadRecycleData();
                            }
                            else
                            {
                                LoadRecycleData();
                            }
                        }
                        else
                        {
                            // A failed request shows a message box and reloads neither tree.
                            MessageBox.Show("操作失败,请重新操作!");
                        }
                    }
                }
            }
        }

        #endregion 左侧菜单事件

        #region 回收站

        /// <summary>
        /// The splitter distance is worked out from the height at click time. At a height of 736,
        /// opening sets 536 and closing sets 700.
        /// </summary>
        private void picBox_recycleListClose_Click(object sender, EventArgs e)
        {
            if (!RecycleShow)
            {
                picBox_recycleListClose.Image = Resources.wasteList_close;
                splitContainer.SplitterDistance = splitContainer.Height - 200;
                RecycleShow = true;
            }
            else
            {
                picBox_recycleListClose.Image = Resources.wasteList_open;
                splitContainer.SplitterDistance = splitContainer.Height - 36;
                RecycleShow = false;
            }
        }

        #endregion 回收站

        #region 预览地图
        /// <summary>
        /// Shared by both trees, and only nodes whose Tag is a MapModel of type Item open a page;
        /// folder and project nodes do nothing.
        /// </summary>
        private void TreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            var map = e.Node.Tag as MapModel;
            if (map != null)
            {
                if (map.fileType == MMMapType.Item) {
                    shell.ShowPage(map, ClientType.Cloud);
                }
            }
        }

        #endregion

        private void pictureBox2_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Raised on every click on the project tree, including one on a node that is already
        /// selected. A click on a different item node raises both this handler and
        /// TreeView_AfterSelect, so ShowPage runs once for each.
        /// </summary>
        private void tv_cloudProject_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            var map = e.Node.Tag as MapModel;
            if (map != null)
            {
                if (map.fileType == MMMapType.Item)
                {
                    shell.ShowPage(map, ClientType.Cloud);
                }
            }
        }
    }
}
