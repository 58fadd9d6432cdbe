using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Business;
using Business.BusinessModel;
using Business.BusinessModel.Repository;
using Business.Enum;
using Common;
using DAL;
using GraphicsLayoutHelper;
using Infrastucture;
using Infrastucture.EventNames;
using LANVOTRA.Business.Manager;
using Microsoft.Practices.Prism.Events;
using DralaTorAPP.Inner;
using BriraTix;
using BriraTix.FormAndCtrls;

namespace DralaTorAPP
{
    /// <summary>
    /// The main window's constructor, start-up (Init, LoadLocalData), its state fields and the
    /// few handlers the other DralaTor files name but do not hold.
    /// </summary>
    public partial class DralaTor
    {
        #region 字段

        private const int WM_COPYDATA = 0x004A;

        /// <summary>
        /// The data of a WM_COPYDATA message: another process sends a file path in lpData (read
        /// by ImportFile through Message.GetLParam).
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;
        }

        /// <summary>
        /// Stops (a non-zero handle) or restarts (IntPtr.Zero) the painting of a window while the
        /// page is scrolled. Mono maps user32 to the stand-in in stubs/native.
        /// </summary>
        [DllImport("user32")]
        private static extern bool LockWindowUpdate(IntPtr hWndLock);

        /// <summary>
        /// Runs on a thread-pool thread through BeginInvoke: downloads the chosen cloud projects.
        /// </summary>
        private delegate void DownloadData(User user, List<Business.JsonData.Project> projects);

        /// <summary>
        /// Runs on a thread-pool thread through BeginInvoke: uploads one project.
        /// </summary>
        private delegate void UploadData(User user, WorkSpaceModel project);

        private ClientType _clientType;

        private RecycleTreeViewNodeMgr _recycleTreeViewMgr;

        /// <summary>
        /// Page history for the Back (pre) and Forward (next) buttons, most recent on top.
        /// </summary>
        private Stack<string> _preShowPageids = new Stack<string>();
        private Stack<string> _nextShowPageids = new Stack<string>();

        private ToolButtonStateInfo _toolBtnStateInfo = new ToolButtonStateInfo();

        private WaitingForm _cloudWaitingForm;
        private DownloadData _downloadData;
        private UploadData _uploadData;

        /// <summary>
        /// One click of the zoom buttons changes the page's ratio by this much.
        /// </summary>
        private float _rotateStep = 0.1f;

        /// <summary>
        /// Zoom limits; DralaTor_Load reads them from the appSettings of the same names.
        /// </summary>
        private float DefMaxRotateRatio = 2.0f;
        private float DefMinRotateRatio = 0.5f;

        /// <summary>
        /// Set once pages exist (Notify.OpenRecordPageId); while set, a shown page pushes the one
        /// it replaces onto the back history.
        /// </summary>
        private bool _recordShowPageIndex;
        private bool _isClickInTreeViewBlank;
        private bool _isCopyProject;
        private bool _projectMenuShow;

        /// <summary>
        /// The right tool pane starts closed (panel_Right is 0 wide).
        /// </summary>
        private bool _toolPaneClosed = true;

        /// <summary>
        /// Flipped by the fold button: true makes _projectPaneTimer shrink the project pane, false grows it
        /// back to recordWidth.
        /// </summary>
        private bool isProjectPaneFolded;
        private int recordWidth = 220;

        /// <summary>
        /// The local recycle list below the project tree is open.
        /// </summary>
        private bool RecycleShow;

        private TreeNode _currMouseHoverNode;
        private Color _dragNodeOrBackColor = Color.Empty;
        private Color _dragOverNodeBackColor = Color.FromArgb(204, 232, 255);

        /// <summary>
        /// The recycle records the recycle tree was last built from.
        /// </summary>
        private List<RecycleRecord> _recycleRecord;

        private TwoBarCodeForm CodeForm;
        private Bitmap qqBitmap = Properties.Resources.img_qq_group;

        /// <summary>
        /// Unsubscribe actions for every event subscription made by Init.
        /// </summary>
        private readonly List<Action> _eventUnsubscribers = new List<Action>();

        private static bool _trackManagersStarted;

        #endregion

        #region 属性

        public PageMgr MgrForPage { get; private set; }

        public FileTreeViewNodeMgr MgrForTreeView { get; private set; }

        /// <summary>
        /// The project this window works on: the one whose map was shown last.
        /// </summary>
        private WorkSpaceModel _currSpaceModel;
        public WorkSpaceModel CurrSpaceModel
        {
            get { return _currSpaceModel; }
            set { _currSpaceModel = value; if (SearchTool != null) SearchTool.SpaceModel = value; }
        }

        /// <summary>
        /// False while LoadLocalData fills the tree, so the expand and collapse events of loading
        /// are not written back to the maps.
        /// </summary>
        public bool HasLoadData { get; private set; }

        /// <summary>
        /// True while a project is being deleted from this window.
        /// </summary>
        public bool IsOnDelete { get; set; }

        #endregion

        public DralaTor(ClientType clientType)
        {
            _clientType = clientType;
            InitializeComponent();
        }

        /// <summary>
        /// Creates the page, tree and recycle managers, subscribes the window to the events it
        /// answers and starts the tracking managers. DralaTorMgr calls it right after the
        /// constructor, before it sets CurrSpaceModel; the tree is filled on Load (LoadLocalData).
        /// </summary>
        public void Init()
        {
            if (MgrForPage != null)
            {
                return;
            }

            MgrForPage = new PageMgr(panel_Main, panel_ManPanelCaption);
            MgrForPage.CurrClientType = _clientType;
            MgrForTreeView = new FileTreeViewNodeMgr(this, FileTreeView);
            _recycleTreeViewMgr = new RecycleTreeViewNodeMgr(this, tv_localRecycle);

            recordWidth = Panel_Treeview.Width;
            RecycleShow = false;
            splitContainer_left.IsSplitterFixed = true;

            SubscribeEvents();
            StartTrackManagers();
            // A window made after the sign-in got no LoginNotify: it starts signed in, as the first one is.
            uploadBtn.Visible = User.Instance.isOnline;

            refFlushCloseButtonLocation();
            pictureBox_Expend.BringToFront();
            EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<Notify.UpdateCanvasArea>().Publish(GetPageFitSize());
        }

        #region 事件订阅

        private void SubscribeEvents()
        {
            // GraphicsLayoutHelper Notify events. The aggregator is shared by every window, so
            // the adapters drop what belongs to another window's pages.
            Listen<Notify.ScrollNodeToPageCenter, MMBaseNode>(node =>
            {
                GraphCanvas page = node?.ParentPage;
                if (page != null && MgrForPage.GetPage(page.Id) == page)
                {
                    ScrollNodeToPageCenter(page, node);
                }
            });
            Listen<Notify.ScrollPageRootNodeToCenter, string>(id =>
            {
                if (!string.IsNullOrEmpty(id) && MgrForPage.ContainsPage(id))
                {
                    ScrollRootNodeToPageCenter(id);
                }
            });
            Listen<Notify.SetCurrPageScrollPos, MapModel>(map =>
            {
                if (map != null && MgrForPage.ContainsPage(map))
                {
                    SetCurrPageScrollPos(map);
                }
            });
            Listen<Notify.RecordPrePageId, string>(id =>
            {
                if (!string.IsNullOrEmpty(id) && MgrForPage.ContainsPage(id))
                {
                    RecordPrePageId(id);
                }
            });
            Listen<Notify.OpenRecordPageId, bool>(open => OpenRecordShowPageId());
            Listen<Notify.ReflushUndoState, MMUndoManager>(RefreshUndoState);
            Listen<Notify.SetNarrowAndEnlargeBtnState, float>(ratio =>
            {
                // The payload is the ratio of the page just shown or zoomed; it is this window's
                // page when it is this window's current page.
                GraphCanvas page = MgrForPage.GetCurrPage();
                if (page != null && Math.Abs(page.RotateRatio - ratio) < 0.0001f)
                {
                    SetNarrowAndEnlargeBtnState(ratio);
                }
            });
            Listen<Notify.ChangePageSkin, List<int>>(ids =>
            {
                // Payload: { tab id, skin index } from the skin tool's tabs.
                if (ids != null && ids.Count >= 2 && IsEventForThisWindow())
                {
                    ChangeCurrPageSkin(ids[0], ids[1]);
                }
            });
            Listen<Notify.LoadPageByMapModel, List<object>>(args =>
            {
                // Payload: the MapModel, and optionally whether to load its child maps (bool) and
                // the client type; missing values mean false and this window's client type.
                if (args == null || !IsEventForThisWindow())
                {
                    return;
                }
                MapModel map = args.OfType<MapModel>().FirstOrDefault();
                bool loadChildren = args.OfType<bool>().FirstOrDefault();
                ClientType clientType = args.OfType<ClientType>().Any() ? args.OfType<ClientType>().First() : _clientType;
                LoadPageByMapModel(map, loadChildren, clientType);
            });
            Listen<Notify.ShowPage, string>(id =>
            {
                if (string.IsNullOrEmpty(id) || !IsEventForThisWindow())
                {
                    return;
                }
                if (MgrForPage.ContainsPage(id) || MgrForTreeView.GetMapModel(id) != null)
                {
                    ShowPage(id);
                }
            });
            Listen<Notify.UpdateMapTreeViewNodeText, MapModel>(map =>
            {
                // The root node's text became the map name: the tree and the page tab follow.
                if (map != null && MgrForTreeView.GetTreeNode(map.identifier) != null)
                {
                    MgrForTreeView.UpdateNodeText(map);
                    MgrForPage.UpdateTabContent(map.identifier, map.name);
                }
            });
            Listen<Notify.CloseTwoBarCodeForm, Point>(CloseTwoBarCodeForm);

            // Infrastucture events.
            Listen<LoginNotify, bool>(isLogin =>
            {
                GetUserInformation(isLogin);
                // GetUserInformation shows one of the two cloud panes; only the pressed tool's
                // pane stays visible.
                if (_toolBtnStateInfo.CurrPressedBtnType != ToolButtonType.None)
                {
                    ShowToolPanel();
                }
                else
                {
                    CloudToolBeforeLogin.Hide();
                    CloudToolAfterLogin.Hide();
                }
                if (!isLogin)
                {
                    uploadBtn.Visible = false;
                }
            });
        }

        /// <summary>
        /// Subscribes a handler to one aggregator event. The handler runs on this window's thread
        /// and is skipped once the window is disposed or before Init made the managers.
        /// </summary>
        private void Listen<TEvent, TPayload>(Action<TPayload> handler)
            where TEvent : CompositePresentationEvent<TPayload>, new()
        {
            TEvent ev = EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<TEvent>();
            Action<TPayload> subscriber = payload =>
            {
                if (IsDisposed || Disposing || MgrForPage == null)
                {
                    return;
                }
                if (InvokeRequired)
                {
                    BeginInvoke(new MethodInvoker(() =>
                    {
                        if (!IsDisposed)
                        {
                            handler(payload);
                        }
                    }));
                    return;
                }
                handler(payload);
            };
            ev.Subscribe(subscriber);
            _eventUnsubscribers.Add(() => ev.Unsubscribe(subscriber));
        }

        private void UnsubscribeEvents()
        {
            foreach (Action unsubscribe in _eventUnsubscribers)
            {
                unsubscribe();
            }
            _eventUnsubscribers.Clear();
        }

        /// <summary>
        /// Events without a page to tell the windows apart (skin choice, page requests) go to the
        /// active main window; when no main window is active (a dialog, or no window manager),
        /// every window takes them.
        /// </summary>
        private bool IsEventForThisWindow()
        {
            Form active = Form.ActiveForm;
            return !(active is DralaTor) || active == this;
        }

        /// <summary>
        /// A mouse press anywhere outside the QQ-group code popup and its button hides the popup.
        /// </summary>
        private void CloseTwoBarCodeForm(Point screenPos)
        {
            if (CodeForm == null || CodeForm.IsDisposed || !CodeForm.Visible)
            {
                return;
            }
            if (CodeForm.Bounds.Contains(screenPos))
            {
                return;
            }
            Rectangle buttonBounds = pictureBox_TwoBarCode.RectangleToScreen(pictureBox_TwoBarCode.ClientRectangle);
            if (buttonBounds.Contains(screenPos))
            {
                return;
            }
            CodeForm.Hide();
        }

        /// <summary>
        /// The tracking managers subscribe to the tracking events when first used; they are started
        /// once per process, whichever window comes first.
        /// </summary>
        private static void StartTrackManagers()
        {
            if (_trackManagersStarted)
            {
                return;
            }
            _trackManagersStarted = true;
            try
            {
                string channel = DownloadChannel.DralaTor.ToString();
                string version = ConfigHelper.GetCurrentVersion();
                if (string.IsNullOrEmpty(version))
                {
                    version = Application.ProductVersion;
                }
                TrackManager.Instance.Init(channel, version);
                CountlyManager.Instance.Init(channel, version);
                LANVOTRAMgr.Instance.Init();
            }
            catch (Exception ex)
            {
                // Tracking never stops the program from starting.
                Console.WriteLine(ex);
            }
        }

        #endregion

        #region 加载数据

        /// <summary>
        /// Fills the project tree with every workspace of DralaTorMgr (in the saved project
        /// order), restores the folders' saved expand state and shows the current project's last
        /// opened map. The current project is CurrSpaceModel, else the last project of the
        /// previous run, else the first one.
        /// </summary>
        public void LoadLocalData()
        {
            if (MgrForTreeView == null)
            {
                return;
            }

            HasLoadData = false;
            try
            {
                FileTreeView.BeginUpdate();
                try
                {
                    MgrForTreeView.Clear();
                    MgrForPage.Clear();
                    _preShowPageids.Clear();
                    _nextShowPageids.Clear();
                    _recordShowPageIndex = false;
                    pictureBtn_Pre.Enabled = false;
                    pictureBtn_Next.Enabled = false;

                    List<WorkSpaceModel> spaceModels = DralaTorMgr.GetInstance().GetSortedSpaceModels();
                    foreach (WorkSpaceModel spaceModel in spaceModels)
                    {
                        if (spaceModel != null && spaceModel.rootFileModel != null)
                        {
                            LoadTreeView(spaceModel.rootFileModel);
                        }
                    }

                    foreach (TreeNode node in FileTreeView.Nodes)
                    {
                        RestoreExpandState(node);
                    }
                }
                finally
                {
                    FileTreeView.EndUpdate();
                }

                WorkSpaceModel currSpace = GetStartSpaceModel();
                CurrSpaceModel = currSpace;
                if (currSpace != null)
                {
                    MapModel showMap = MgrForTreeView.GetMapModel(currSpace.lastOpenFileID);
                    if (showMap == null || showMap.fileType != MMMapType.Item)
                    {
                        showMap = currSpace.rootFileModel?.GetFirstItemMapModel();
                    }

                    if (showMap != null)
                    {
                        ShowPage(showMap, _clientType);
                        MgrForTreeView.SetSelectNode(showMap.identifier);
                    }
                    else if (currSpace.rootFileModel != null)
                    {
                        MgrForTreeView.SetSelectNode(currSpace.rootFileModel.identifier);
                    }
                }

                UpdateProjectCount();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<SendExceptionEvent>().Publish(ex);
            }
            finally
            {
                HasLoadData = true;
            }
        }

        private WorkSpaceModel GetStartSpaceModel()
        {
            List<WorkSpaceModel> spaceModels = DralaTorMgr.GetInstance().SpaceModels;
            if (spaceModels == null || spaceModels.Count == 0)
            {
                return null;
            }

            if (CurrSpaceModel != null)
            {
                WorkSpaceModel curr = spaceModels.FirstOrDefault(s => s.identifier == CurrSpaceModel.identifier);
                if (curr != null)
                {
                    return curr;
                }
            }

            string lastId = ConfigHelper.GetLastDralaTorId();
            if (!string.IsNullOrEmpty(lastId))
            {
                WorkSpaceModel last = spaceModels.FirstOrDefault(s => s.identifier == lastId);
                if (last != null)
                {
                    return last;
                }
            }

            return DralaTorMgr.GetInstance().GetSortedSpaceModels().FirstOrDefault() ?? spaceModels[0];
        }

        /// <summary>
        /// Folders open or closed as the user left them (MapModel.expanded).
        /// </summary>
        private void RestoreExpandState(TreeNode node)
        {
            foreach (TreeNode child in node.Nodes)
            {
                RestoreExpandState(child);
            }
            if (node.Nodes.Count == 0)
            {
                return;
            }
            MapModel map = node.Tag as MapModel;
            if (map == null || map.expanded)
            {
                node.Expand();
            }
            else
            {
                node.Collapse(true);
            }
        }

        private void DralaTor_LoadLocalData(object sender, EventArgs e)
        {
            // A caller that loaded the data before the window was shown is not repeated.
            if (!HasLoadData)
            {
                LoadLocalData();
            }
            refFlushCloseButtonLocation();
        }

        #endregion

        #region 补充的界面事件

        private bool ShowRestoreDataTipForm()
        {
            DialogResult result = MessageBox.Show(this, "确定要还原选中的数据吗？", "还原数据",
                MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
            return result == DialogResult.OK;
        }

        /// <summary>
        /// "项目 > 打开项目 > name": shows that project in its own window (DralaTorMgr keeps one
        /// window per project), or its last map here when it is this window's project.
        /// </summary>
        private void ToolStripMenuItem_ShowProject_Click(object sender, EventArgs e)
        {
            ToolStripItem item = sender as ToolStripItem;
            string id = item?.Tag as string;
            if (string.IsNullOrEmpty(id))
            {
                return;
            }
            WorkSpaceModel spaceModel = DralaTorMgr.GetInstance().GetWorkSpaceModel(id);
            if (spaceModel == null)
            {
                return;
            }

            DralaTorMgr.GetInstance().AddSpaceModel(spaceModel);
            if (CurrSpaceModel != null && CurrSpaceModel.identifier.Equals(spaceModel.identifier))
            {
                ShowPage(spaceModel.lastOpenFileID);
                return;
            }

            DralaTor dralaTor = DralaTorMgr.GetInstance().GetDralaTor(spaceModel);
            if (dralaTor == null || dralaTor == this)
            {
                ShowPage(spaceModel.lastOpenFileID);
                return;
            }

            dralaTor.Location = GetNewDralaTorPos();
            dralaTor.WindowState = FormWindowState.Normal;
            if (!dralaTor.Visible)
            {
                dralaTor.Show();
            }
            dralaTor.BringToFront();
            dralaTor.Activate();
            dralaTor.ShowPage(spaceModel.lastOpenFileID);
            UpdateProjectCount();
        }

        /// <summary>
        /// "项目 > 删除项目 > name": after the project tip, the project goes to the local recycle
        /// bin the way deleting its root from the tree does (DeleteTreeNode).
        /// </summary>
        private void ToolStripMenuItem_DeleteProject_Click(object sender, EventArgs e)
        {
            ToolStripItem item = sender as ToolStripItem;
            string id = item?.Tag as string;
            if (string.IsNullOrEmpty(id))
            {
                return;
            }
            WorkSpaceModel spaceModel = DralaTorMgr.GetInstance().GetWorkSpaceModel(id);
            if (spaceModel == null)
            {
                return;
            }
            if (!ShowDeleteProjectTipForm())
            {
                return;
            }

            IsOnDelete = true;
            try
            {
                TreeNode rootNode = string.IsNullOrEmpty(spaceModel.rootFileIdentifier)
                    ? null
                    : MgrForTreeView.GetTreeNode(spaceModel.rootFileIdentifier);
                if (rootNode != null && rootNode.TreeView == FileTreeView)
                {
                    DeleteTreeNode(rootNode, true);
                }
                else
                {
                    // The project is not in this window's tree: only its data moves.
                    if (spaceModel.rootFileModel != null)
                    {
                        new MapRepository(DatabaseType.Normal).DeleteAllImage(spaceModel.rootFileModel);
                    }
                    if (DralaTorMgr.GetInstance().SpaceModels.Contains(spaceModel))
                    {
                        DralaTorMgr.GetInstance().DeleteSapceModel(spaceModel);
                    }
                    else
                    {
                        new WorkSpaceRepository(DatabaseType.Normal).DeleteByRecursion(spaceModel);
                    }
                    if (CurrSpaceModel != null && CurrSpaceModel.identifier.Equals(spaceModel.identifier))
                    {
                        CurrSpaceModel = null;
                    }
                    new RecycleRepository().RecycleData(spaceModel);
                }

                LoadRecycleData();
                UpdateProjectCount();
            }
            catch (Exception ex)
            {
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<SendExceptionEvent>().Publish(ex);
                MessageBox.Show("删除项目失败");
            }
            finally
            {
                IsOnDelete = false;
            }
        }

        /// <summary>
        /// "项目 > 新建项目": the template chooser, then the new project in its own window.
        /// </summary>
        private void ToolStripMenuItem_NewProject_Click(object sender, EventArgs e)
        {
            DralaTorMgr.GetInstance().ShowModelForm(false);
            UpdateProjectCount();
        }

        /// <summary>
        /// The "打开项目" and "删除项目" submenus list the current projects each time the menu opens.
        /// </summary>
        private void toolStripDropDownButton_Project_DropDownOpening(object sender, EventArgs e)
        {
            RefreshOpenProjectMenuItem();
        }

        /// <summary>
        /// Any click on a recycle entry selects it.
        /// </summary>
        private void tv_localRecycle_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Node != null && tv_localRecycle.SelectedNode != e.Node)
            {
                tv_localRecycle.SelectedNode = e.Node;
            }
        }

        /// <summary>
        /// The recycle entry whose menu item was clicked: the items carry the entry's model, and
        /// under Mono the menu opens before the click selects the entry.
        /// </summary>
        private TreeNode RecycleNodeOf(object sender)
        {
            object tag = (sender as MenuItem)?.Tag;
            string id = tag is WorkSpaceModel ? ((WorkSpaceModel)tag).identifier : (tag as MapModel)?.identifier;
            return id == null ? null : _recycleTreeViewMgr.GetTreeNode(id);
        }

        /// <summary>
        /// The page area changed size: the canvases learn the new fit size and the tool pane's
        /// fold button stays at the pane's edge.
        /// </summary>
        private void panel_Center_SizeChanged(object sender, EventArgs e)
        {
            if (MgrForPage == null)
            {
                return;
            }
            EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<Notify.UpdateCanvasArea>().Publish(GetPageFitSize());
            refFlushCloseButtonLocation();
        }

        #endregion
    }
}
