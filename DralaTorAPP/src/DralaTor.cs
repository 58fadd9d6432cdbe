/*
 * Part of the main form that drives which mind-map page is on screen, keeping the file tree, the
 * page tabs, the saved scroll positions and a back/forward history of page ids in step. Maps are
 * loaded by adding their workspace to the DralaTorMgr singleton, filling the tree through
 * MgrForTreeView and then creating pages through MgrForPage, in that order. ShowPage is the common
 * entry for switching pages: it syncs the tree selection, records the previous page on the
 * _preShowPageids stack, persists the last opened file and restores or recenters the scroll.
 * Deleting a tree node closes every page under it, purges those ids from both history stacks,
 * optionally moves the data to the recycle store, and then picks the next page to show.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Business;
using Business.BusinessModel;
using Business.BusinessModel.Repository;
using Common;
using GraphicsLayoutHelper;
using DralaTorAPP.Inner;
using Business.Enum;
using Business.JsonData;
using CCWin.SkinControl;
using DAL;
using DralaTorAPP.Properties;
using BriraTix;
using BriraTix.FormAndCtrls;
using System.Windows.Forms.VisualStyles;

namespace DralaTorAPP
{
    public partial class DralaTor : CCWin.CCSkinMain
    {
        #region Methods

        #region 与界面功能相关的方法

        #region 菜单操作

        /// <summary>
        /// Creates a new folder or file map under the folder that GetCurrGroupMap resolves from the
        /// tree selection, saves it, and opens it ready for renaming: a folder gets an inline
        /// tree-label edit, a file gets its root node's text selected.
        /// </summary>
        private void AddNewPage(PageLayoutType layoutType, MMMapType mapType)
        {
            // The page being left is pushed onto the back-history stack before the new page
            // replaces it, so the Pre button can return to it.
            GraphCanvas currPage = MgrForPage.GetCurrPage();
            if (currPage != null)
            {
                _preShowPageids.Push(currPage.Id);
                pictureBtn_Pre.Enabled = true;
            }
            MapRepository repository = new MapRepository(DatabaseType.Normal);
            MapModel fatherMapModel = GetCurrGroupMap();
            // The new model is attached to the parent folder's model; both are saved below, the
            // parent first so it stores the new child.
            MapModel newMapModel = repository.AddNewMapModelFromMap(fatherMapModel, 0, layoutType,
                MMLineType.Normal, mapType, false);
            if (mapType == MMMapType.Group)
            {
                // The default name is set before SaveData so that the stored record carries it.
                newMapModel.name = "新建文件夹";
            }
            else if (mapType == MMMapType.Item)
            {
                newMapModel.name = "新建文件";
            }
            repository.SaveToDatabase(fatherMapModel);
            repository.SaveData(newMapModel);
            // The tree is loaded before the page view so that GetTreeNode and SetSelectNode can
            // find the new node by its identifier.
            LoadTreeView(newMapModel);
            LoadPageView(newMapModel, ClientType.Student);
            if (newMapModel.fileType == MMMapType.Group)
            {
                MgrForTreeView.GetTreeNode(newMapModel.identifier).BeginEdit();
            }
            MgrForTreeView.SetSelectNode(newMapModel.identifier);
            GraphCanvas currGraphCanvas = MgrForPage.GetCurrPage();
            // Only file maps have a page with a root node to edit; a folder has no page, and its
            // tree label is edited instead.
            if (currGraphCanvas != null && newMapModel.fileType == MMMapType.Item)
            {
                currGraphCanvas.Focus();
                currGraphCanvas.RootNode.Editing = true;
                currGraphCanvas.RootNode.TextBox.Focus();
                currGraphCanvas.RootNode.TextBox.SelectAll();
            }
        }

        /// <summary>
        /// 根据传入的mapModel加载项目
        /// </summary>
        /// <param name="mapModel">当前打开文件对应的mapmodel</param>
        /// <param name="isLoadChildMap">是否加载所有子节点</param>
        /// <param name="clientType">客户端类型,用于判断是程序界面还是回收站界面</param>
        private void LoadPageByMapModel(MapModel mapModel, bool isLoadChildMap, ClientType clientType)
        {
            // A null map returns before any shared state (registered workspaces, CurrSpaceModel,
            // counters) is touched.
            if (mapModel == null)
            {
                return;
            }
            // The map's workspace is registered and becomes the current one, so later style
            // changes and session saving apply to it.
            DralaTorMgr.GetInstance().AddSpaceModel(mapModel.WorkSpaceModel);
            CurrSpaceModel = mapModel.WorkSpaceModel;
            //刷新左侧项目滚动条的个数数字
            UpdateProjectCount();
            LoadTreeView(mapModel);
            // Selection and the page view start from the map GetFirstItemMapModel returns, not
            // from the passed map, which may be a folder with no page of its own.
            MapModel currMapModel = mapModel.GetFirstItemMapModel();
            MgrForTreeView.SetSelectNode(currMapModel.identifier);
            // isLoadChildMap decides whether pages are also created for every descendant map or
            // only for this one.
            LoadPageView(currMapModel, isLoadChildMap, clientType);
        }

        /// <summary>
        /// 使用工作空间模型加载文件树
        /// </summary>
        /// <param name="spaceModel"></param>
        /// <param name="clientType"></param>
        public void LoadPageByWorkSpaceModel(WorkSpaceModel spaceModel, ClientType clientType)
        {
            if (spaceModel != null)
            {
                DralaTorMgr.GetInstance().AddSpaceModel(spaceModel);
                // Passes false for child loading, so only the first file map's page is created;
                // other pages are made later by ShowPage when opened.
                LoadPageByMapModel(spaceModel.rootFileModel, false, clientType);
            }
        }
        /// <summary>
        /// Replaces a workspace that is already loaded with a copy fetched from the cloud: the old
        /// in-memory entry and its tree nodes are removed first, then the new model is registered
        /// and loaded like a local one.
        /// </summary>
        public void LoadWorkspaceFromCloud(WorkSpaceModel spaceModel)
        {
            if (spaceModel != null)
            {
                // Only the in-memory registration is dropped; the database copy is left alone.
                DralaTorMgr.GetInstance().DeleteSpaceModelWithoutDatabase(spaceModel.identifier);
                foreach (var mapModel in spaceModel.MapModels)
                {
                    var node = MgrForTreeView.GetTreeNode(mapModel.identifier);
                    MgrForTreeView.RemoveNode(mapModel.identifier);
                    // TreeNodeCollection.Contains checks only the top-level nodes, so only nodes
                    // lying directly in the tree root are removed from the control here.
                    if (FileTreeView.Nodes.Contains(node))
                    {
                        FileTreeView.Nodes.Remove(node);
                    }
                }

                DralaTorMgr.GetInstance().AddSpaceModel(spaceModel);
                LoadPageByMapModel(spaceModel.rootFileModel, false, ClientType.Student);
            }
        }

        private void LoadTreeView(MapModel mapModel)
        {
            if (mapModel == null)
            {
                return;
            }

            MgrForTreeView.LoadMapNode(mapModel);
        }

        private void LoadPageView(MapModel mapModel, ClientType clientType)
        {
            LoadPageView(mapModel, true, clientType);
        }

        /// <summary>
        /// Creates pages depth-first for the map and, when isLoadChild is true, for every
        /// descendant; folder maps get no page of their own but their children are still visited.
        /// </summary>
        private void LoadPageView(MapModel mapModel, bool isLoadChild, ClientType clientType)
        {
            if (mapModel == null)
            {
                return;
            }
            if (mapModel.fileType != MMMapType.Group)
            {
                // A local page is shown: no cloud or recycle-bin view bar over it.
                if (clientType == ClientType.Student)
                {
                    // In the Student view the bar that flags cloud or recycle-bin viewing is
                    // hidden.
                    label5.Visible = false;
                }
                MgrForPage.CreatePageAndPageTab(mapModel, clientType);
                pictureBtn_Narrow.Enabled = true;
                GraphCanvas newPage = MgrForPage.GetCurrPage();
                // Each newly created page is centred on its root node right away and the undo/redo
                // buttons are set for it.
                ScrollNodeToPageCenter(newPage, newPage.RootNode);
                RefreshUndoRedoBtnState();
            }
            if (!isLoadChild || mapModel.ChildFileModels == null)
            {
                return;
            }
            foreach (MapModel childMapModel in mapModel.ChildFileModels)
            {
                LoadPageView(childMapModel, isLoadChild, clientType);
            }
        }

        /// <summary>
        /// Resets the panel scroll to the origin before centring, because ScrollNodeToPageCenter
        /// adds the current scroll offset into its result; from zero the target depends only on the
        /// root node's location.
        /// </summary>
        private void ScrollRootNodeToPageCenter(string id)
        {
            GraphCanvas currPage = MgrForPage.GetPage(id);
            if (currPage != null)
            {
                panel_Main.AutoScrollPosition = new Point(0, 0);
                ScrollNodeToPageCenter(currPage, currPage.RootNode);
            }
        }

        /// <summary>
        /// 滚动画布,把脑图的节点滚动到panel中心位置
        /// </summary>
        /// <param name="page"></param>
        /// <param name="node"></param>
        public void ScrollNodeToPageCenter(GraphCanvas page, MMBaseNode node)
        {
            if (page == null)
            {
                return;
            }
            if (node == null)
            {
                return;
            }
            Size panelSize = panel_Main.Size;
            Size pageSize = page.Size;
            // The largest possible scroll on each axis is the difference between the page and
            // panel sizes.
            int maxscrollX = Math.Abs(panelSize.Width - pageSize.Width);
            int maxscrollY = Math.Abs(panelSize.Height - pageSize.Height);
            int scrollX = -Math.Abs((panelSize.Width - node.Size.Width) / 2 - node.Location.X) + panel_Main.AutoScrollPosition.X;
            int scrollY = -Math.Abs((panelSize.Height - node.Size.Height) / 2 - node.Location.Y) + panel_Main.AutoScrollPosition.Y;
            // Clamp: a positive offset becomes zero and an offset past the page end is held at the
            // maximum.
            if (scrollX > 0)
            {
                scrollX = 0;
            }
            if (Math.Abs(scrollX) > maxscrollX)
            {
                scrollX = -maxscrollX;
            }

            if (scrollY > 0)
            {
                scrollY = 0;
            }
            if (Math.Abs(scrollY) > maxscrollY)
            {
                scrollY = -maxscrollY;
            }

            // A root node is always scrolled to; in a vertical layout only the horizontal offset
            // is kept, in a horizontal layout only the vertical one.
            if (node.Level == 0)
            {
                if (page.LayoutType == PageLayoutType.VertiLayout)
                {
                    scrollY = 0;
                }
                else if (page.LayoutType == PageLayoutType.HoriLayout)
                {
                    scrollX = 0;
                }

                panel_Main.AutoScrollPosition = new Point(-scrollX, -scrollY);

                //更新配置文件
                ConfigHelper.UpdatePageScrollPos(page.Id, panel_Main.AutoScrollPosition.X, panel_Main.AutoScrollPosition.Y);
            }
            else
            {
                // A child node only triggers a scroll when its right edge lies beyond two thirds
                // of the panel width past the page's current left offset; for a 900-pixel panel
                // that is 600 pixels into the visible area.
                if (node.Right > (Math.Abs(page.Left)) + panelSize.Width * 2 / 3)
                {
                    panel_Main.AutoScrollPosition = new Point(-scrollX, -scrollY);
                    ConfigHelper.UpdatePageScrollPos(page.Id, panel_Main.AutoScrollPosition.X, panel_Main.AutoScrollPosition.Y);
                }
            }
        }

        //如果已经存放有滚动条的位置信息，就把滚动条定位到上一次关闭的位置
        private void SetCurrPageScrollPos(MapModel mapModel)
        {
            // Stored positions come from AutoScrollPosition reads and are therefore negative;
            // negating them gives the positive values the setter expects, e.g. stored (-650, -200)
            // is set as (650, 200).
            Point pos = GetPageScrollPos(mapModel);
            panel_Main.AutoScrollPosition = new Point(-pos.X, -pos.Y);
        }

        private void UpdateProjectCount()
        {
            // The project count is the number of workspaces held in memory, while the recycle
            // count reads every record from the recycle repository on each call.
            int projectCount = DralaTorMgr.GetInstance().SpaceModels.Count;
            int deleteCount = (new RecycleRepository(DatabaseType.Normal)).GetAll().Count;
            label_recycleCount.Text = string.Format("({0})", deleteCount);
            lbl_projectCount.Text = string.Format("({0})", projectCount);
        }
      
        #endregion

        #region 界面功能
        /// <summary>
        /// Resolves the id through the tree manager and shows it in the Student view; if the lookup
        /// yields null, the other overload only hides the view bar and returns.
        /// </summary>
        public void ShowPage(string identfier)
        {
            ShowPage(MgrForTreeView.GetMapModel(identfier), ClientType.Student);
        }

        /// <summary>
        /// Switches the visible page to the given map, creating the page if needed. Exceptions are
        /// not thrown to the caller but published on the event aggregator.
        /// </summary>
        public void ShowPage(MapModel mapModel, ClientType clientType)
        {
            try
            {
                // The view bar is updated before the null check, so even a null map sets it for
                // the client type.
                if (clientType == ClientType.Student)
                {
                    label5.Visible = false;
                }
                else if (clientType == ClientType.Recycle)
                {
                    label5.Visible = true;
                    label5.Text = "当前处于回收站文件查看模式";
                }
                else if (clientType == ClientType.Cloud)
                {
                    label5.Visible = true;
                    label5.Text = "当前处于云端文件查看模式";
                }
                if (mapModel == null)
                {
                    return;
                }
                GraphCanvas currPage = MgrForPage.GetCurrPage();

                #region 修改bug

                // Showing the page that is already current is a no-op, so no history entry is
                // pushed and nothing is saved again.
                if (currPage != null && currPage.MapModel == mapModel)//如果当前脑图和树图中点击的需要显示的脑图一样，则直接return
                {
                    return;
                }

                #region 同时更新树与页面
                TreeNode node = null;
                //回收站和程序界面需要做的事情
                if (clientType == ClientType.Recycle)//如果是回收站界面就更改回收站界面树
                {
                    node = _recycleTreeViewMgr.GetTreeNode(mapModel.identifier);
                    // SelectedNode is only assigned when it differs, so the tree selection is not
                    // set again to the node it already holds.
                    if (tv_localRecycle.SelectedNode != node)
                    {
                        tv_localRecycle.SelectedNode = node;
                    }
                }
                else if (clientType == ClientType.Student)
                {
                    node = MgrForTreeView.GetTreeNode(mapModel.identifier);
                    if (FileTreeView.SelectedNode != node)
                    {
                        FileTreeView.SelectedNode = node;
                    }
                }

                
                #endregion

                #endregion

                // Folder maps have no page; for them only the tree selection changes.
                if (mapModel.fileType != MMMapType.Group)
                {
                    if (clientType == ClientType.Student || clientType == ClientType.Cloud)
                    {
                        // Cloud and Student views record the page being left in the back history;
                        // pages shown from the recycle bin are not recorded.
                        RecordPrePageId(mapModel.identifier);
                        if (clientType == ClientType.Student)
                        {
                            SkinTool.ReflushView(mapModel);//文件变化后通过这里来显示颜色
                            //将显示的脑图模型的项目设置为当前的项目，以便设置当前脑图的样式
                            CurrSpaceModel = mapModel.WorkSpaceModel;

                            #region 保存会话，即记住用户最后一次打开的文件

                            if (CurrSpaceModel != null)
                            {
                                CurrSpaceModel.lastOpenFileID = mapModel.identifier;
                                // The last opened file id is written to the database so the
                                // session can reopen on this file.
                                new WorkSpaceRepository(DatabaseType.Normal).SaveToDatabase(CurrSpaceModel);
                            }

                            #endregion
                        }
                    }
                    if (MgrForPage.ContainsPage(mapModel))
                    {
                        //当需要显示的脑图id在pagemgr中已经存在，则直接调出显示
                        MgrForPage.ShowPage(mapModel);
                    }
                    else
                    {
                        //首先将需要打开的脑图创建出脑图界面
                        MgrForPage.CreatePageAndPageTab(mapModel, clientType);
                    }
                    RefreshUndoRedoBtnState();
                    // The saved scroll is restored first; when either axis ends at zero, which is
                    // also what an unsaved page gives, the root node is recentred from the origin
                    // instead.
                    SetCurrPageScrollPos(mapModel);
                    MgrForPage.RefreshPageTabState(mapModel.identifier);
                    if (panel_Main.AutoScrollPosition.X == 0 || panel_Main.AutoScrollPosition.Y == 0)
                    {
                        ScrollRootNodeToPageCenter(mapModel.identifier);
                    }
                }
            }
            catch (Exception ex)
            {
                Infrastucture.EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<Infrastucture.EventNames.SendExceptionEvent>().Publish(ex);
            }
        }

        /// <summary>
        /// Turns history recording on only when a page exists, since RecordPrePageId pushes the id
        /// of the page that is currently showing.
        /// </summary>
        private void OpenRecordShowPageId()
        {
            if (MgrForPage.HasPage)
            {
                _recordShowPageIndex = true;
            }
            else
            {
                _recordShowPageIndex = false;
            }
        }

        /// <summary>
        /// Pushes the current page id onto the back stack when history recording is on and the page
        /// being opened is a different one.
        /// </summary>
        private void RecordPrePageId(string id)
        {
            if (_recordShowPageIndex)
            {
                GraphCanvas canvas = MgrForPage.GetCurrPage();
                if (canvas != null && canvas.Id.Equals(id))
                {
                    //如果当前打开的是项目脑图时，就点了子脑图，然后点了项目脑图它会放俩个id，一个id是项目脑图id，另一个是子脑图id，所以需要判断id不一样才加进去
                    // do nothing
                }
                else if (canvas != null)
                {
                    _preShowPageids.Push(canvas.Id);
                    pictureBtn_Pre.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Removes a tree node and every page below it, optionally moving the data to the recycle
        /// store, then shows a replacement page taken from the back history or else from a
        /// neighbouring sibling.
        /// </summary>
        private void DeleteTreeNode(TreeNode node, bool deleteModel)
        {
            // The siblings are read before Remove, because after removal the node is detached from
            // the tree and its neighbours are no longer reachable through it.
            TreeNode pre = node.PrevNode;
            TreeNode next = node.NextNode;
            // The ids are gathered before the node is removed so that its whole subtree is
            // covered.
            List<string> pageIds = GetAllDeletePageIds(node);
            node.Remove();
            MgrForPage.DeleteTabs(pageIds);
            DeleteShowPageidsFromStack(pageIds);
            DeletePageView(pageIds);

            if (deleteModel)
            {
                MapModel mapModel = node.Tag as MapModel;

                if (mapModel != null)
                {
                    MapRepository mapRepository = new MapRepository(DatabaseType.Normal);
                    //匹配contentmodel，删除相应的文件夹
                    mapRepository.DeleteAllImage(mapModel);
                    if (!mapModel.IsRootMap)//如果不是根目录
                    {
                        //先将数据放入回收站的配置表，再把数据从配置表里面删除
                        RecycleRepository recycleRepository = new RecycleRepository(DatabaseType.Normal);
                        // The data is copied to the recycle store before the recursive database
                        // delete, so it can still be restored afterwards.
                        recycleRepository.RecycleData(mapModel);
                        mapRepository.DeleteByRecursion(mapModel);
                        //找到原本父脑图里面的子脑图资源表进行相应的调整
                        List<MapModel> mapList = DralaTorMgr.GetInstance().SpaceModels.FirstOrDefault(p => p.identifier == mapModel.workSpaceIdentifier).MapModels;
                        var mapModel1 = mapList.FirstOrDefault(p => p.identifier == mapModel.identifier);
                        if (mapModel1 != null)
                            mapList.Remove(mapModel1);

                        if (mapModel.sourceNodeModel != null)
                        {
                            // A map opened from a node of another map is also detached from that
                            // source node's content.
                            new NodeRepository(DatabaseType.Normal).RemoveContentMapModel(mapModel, mapModel.sourceNodeModel);
                        }
                    }
                    else
                    {
                        //空间配置文件删除空间模型
                        DralaTorMgr.GetInstance().DeleteSapceModel(mapModel.WorkSpaceModel);
                        // If the removed workspace is the current one, CurrSpaceModel is cleared
                        // so nothing further is saved into it.
                        if (CurrSpaceModel != null && CurrSpaceModel.identifier.Equals(mapModel.WorkSpaceModel.identifier))
                        {
                            CurrSpaceModel = null;
                        }
                        //删除在数据库中的空间模型就无法恢复，所以改在数据库中把数据清除，把工作空间配置文件的数据也放到回收站配置文件中
                        RecycleRepository recycleRepository = new RecycleRepository(DatabaseType.Normal);
                        recycleRepository.RecycleData(mapModel.WorkSpaceModel);
                    }
                }
            }

            // With no pages left, zoom and navigation controls are disabled, including the View
            // menu entries.
            if (!MgrForPage.HasPage)
            {
                pictureBtn_Enlarge.Enabled = false;
                pictureBtn_Narrow.Enabled = false;
                pictureBtn_Pre.Enabled = false;
                pictureBtn_Next.Enabled = false;

                //禁用"视图"菜单"放大"和"缩小"按钮
                updateViewMenuEnlargeBtnState(false);
                updateViewMenuNarrowBtnState(false);
            }

            string newShowPageid = "";
            // The previous page in history wins; otherwise the previous sibling, else the next
            // one, is used, but only when it is a file map. If neither applies the empty id is
            // passed on.
            if (_preShowPageids.Count > 0)
            {
                newShowPageid = _preShowPageids.Pop();
            }
            else
            {
                MapModel siblingMapModel = null;
                if (pre != null)
                {
                    siblingMapModel = pre.Tag as MapModel;
                }
                else if (next != null)
                {
                    siblingMapModel = next.Tag as MapModel;
                }
                if (siblingMapModel != null && siblingMapModel.fileType != MMMapType.Group)
                {
                    newShowPageid = siblingMapModel.identifier;
                }
            }
            ShowPage(newShowPageid);
        }

        /// <summary>
        /// Removes a node from the recycle-bin tree and drops the pages for it and all its
        /// descendants.
        /// </summary>
        private void DeleteRecycleTreeNode(TreeNode node)
        {
            List<string> pageIds = GetAllDeletePageIds(node);
            tv_localRecycle.Nodes.Remove(node);
            DeletePageView(pageIds);
        }

        /// <summary>
        /// Returns the node's map id followed by those of all its descendants in pre-order, with
        /// duplicates skipped; folder F holding files A and B gives [F, A, B]. A null node gives an
        /// empty list.
        /// </summary>
        private List<string> GetAllDeletePageIds(TreeNode node)
        {
            List<string> pageIds = new List<string>();
            if (node == null)
            {
                return pageIds;
            }

            MapModel currMap = node.Tag as MapModel;
            if (currMap != null)
            {
                pageIds.Add(currMap.identifier);
            }
            foreach (TreeNode child in node.Nodes)
            {
                List<string> childIds = GetAllDeletePageIds(child);
                foreach (string id in childIds)
                {
                    if (!pageIds.Contains(id))
                    {
                        pageIds.Add(id);
                    }
                }
            }
            return pageIds;
        }

        private void DeletePageView(List<string> pageIds)
        {
            foreach (string id in pageIds)
            {
                DeletePageView(id);
            }
        }

        private void DeletePageView(string pageId)
        {
            DeletePageView(pageId, false);
        }

        /// <summary>
        /// Deletes the page and removes the id from the recycle tree manager when isRecycle is
        /// true, otherwise from the main tree manager.
        /// </summary>
        private void DeletePageView(string pageId, bool isRecycle)
        {
            MgrForPage.DeletePage(pageId);
            if (isRecycle)
            {
                _recycleTreeViewMgr.RemoveNode(pageId);
            }
            else
            {
                MgrForTreeView.RemoveNode(pageId);
            }
        }

        /// <summary>
        /// 删除脑图标签时将相应的已经删除了的脑图id移除
        /// </summary>
        /// <param name="ids"></param>
        private void DeleteShowPageidsFromStack(List<string> ids)
        {
            // Both history stacks are rebuilt without the deleted ids, so Back and Forward cannot
            // lead to a page that no longer exists.
            // ToArray lists a stack from its top; reversed, the pushes below rebuild the same order.
            string[] preids = _preShowPageids.ToArray();
            string[] nextids = _nextShowPageids.ToArray();
            Array.Reverse(preids);
            Array.Reverse(nextids);
            List<string> newPreids = new List<string>();
            List<string> newNextids = new List<string>();
            foreach (string s in preids)
            {
                if (!ids.Contains(s))
                {
                    newPreids.Add(s);
                }
            }
            foreach (string s in nextids)
            {
                if (!ids.Contains(s))
                {
                    newNextids.Add(s);
                }
            }
            // Example: pushes of A, B, C give ToArray [C, B, A], reversed [A, B, C]; deleting B
            // leaves [A, C], pushed back so C is again on top.
            _preShowPageids.Clear();
            _nextShowPageids.Clear();
            foreach (string s in newPreids)
            {
                _preShowPageids.Push(s);
            }
            foreach (string s in newNextids)
            {
                _nextShowPageids.Push(s);
            }
        }

        /// <summary>
        /// Returns true only when the dialog closes with OK; any other result, including closing
        /// the window, counts as cancel.
        /// </summary>
        private bool ShowDeleteMapTipForm()
        {
            DeleteMapTipForm realDel = new DeleteMapTipForm();
            realDel.Location = GetDeleteTipFormShowPos(realDel.Height);
            realDel.SetAnimateWindow();
            DialogResult result = realDel.ShowDialog();
            if (result == DialogResult.OK)
            {
                return true;
            }
            DialogResult copyResult = realDel.DialogResult;
            return false;
        }

        private bool ShowDeleteProjectTipForm()
        {
            DeleteProjectTipForm realDel = new DeleteProjectTipForm();
            realDel.Location = GetDeleteProjectTipFormShowPos(realDel.Width);
            DialogResult result = realDel.ShowDialog();
            if (result == DialogResult.OK)
            {
                return true;
            }
            DialogResult copyResult = realDel.DialogResult;
            return false;
        }

        /// <summary>
        /// Places the tip 10 pixels right of the selected tree node's screen position and 5 pixels
        /// above it; if that would go above the screen top it goes just below the node instead.
        /// Example: node at screen Y 100, form 150 high gives -55, so Y becomes 100 plus the node
        /// height. A selected node is required.
        /// </summary>
        private Point GetDeleteTipFormShowPos(int tipFormHeight)
        {
            Point selectNodePos = new Point(0, FileTreeView.SelectedNode.Bounds.Y);
            Point screenPos = FileTreeView.PointToScreen(selectNodePos);
            int x = screenPos.X + 10;
            int y = screenPos.Y - 5 - tipFormHeight;
            if (y < 0)
            {
                y = screenPos.Y + FileTreeView.SelectedNode.Bounds.Height;
            }
            return new Point(x, y);
        }

        private Point GetDeleteProjectTipFormShowPos(int tipFormWidth)
        {
            // Centred horizontally on the main window and aligned with its top edge.
            int x = Left + (Width - tipFormWidth) / 2;
            int y = Top;
            return new Point(x, y);
        }

        /// <summary>
        /// Builds the file-tree context menu; in the Guide client no menu is created and null is
        /// returned. Items that act on a node are disabled when the click landed on blank tree
        /// space.
        /// </summary>
        private ContextMenu CreateTreeViewMenu()
        {
            if (MgrForPage.CurrClientType == ClientType.Guide)
            {
                return null;
            }
            ContextMenu menu = new ContextMenu();

            MenuItem item_AddVerDralaTor = BriraTix.Util.CreateMenuItem("新建纵向知识结构图", new EventHandler(item_AddVertiDralaTor_Click));
            menu.MenuItems.Add(item_AddVerDralaTor);

            MenuItem item_AddHoriDralaTor = BriraTix.Util.CreateMenuItem("新建横向知识结构图", new EventHandler(item_AddHoriDralaTor_Click));
            menu.MenuItems.Add(item_AddHoriDralaTor);

            MenuItem item_AddFolder = BriraTix.Util.CreateMenuItem("新建文件夹", new EventHandler(item_AddFolder_Click));
            menu.MenuItems.Add(item_AddFolder);

            MenuItem item_Splitor = new MenuItem("-");
            menu.MenuItems.Add(item_Splitor);

            MenuItem item_Import = BriraTix.Util.CreateMenuItem("导入文件", new EventHandler(item_ImportFile_Click));
            item_Import.Enabled = !_isClickInTreeViewBlank;
            menu.MenuItems.Add(item_Import);

            MenuItem item_Export = BriraTix.Util.CreateMenuItem("导出文件", new EventHandler(item_ExportFile_Click));
            item_Export.Enabled = !_isClickInTreeViewBlank;
            menu.MenuItems.Add(item_Export);

            MenuItem item_Splitor1 = new MenuItem("-");
            menu.MenuItems.Add(item_Splitor1);

            //复制不是回收状态命令
            MenuItem item_Copy = BriraTix.Util.CreateMenuItem("复制", new EventHandler(item_Copy_Click));
            item_Copy.Enabled = !_isClickInTreeViewBlank;
            menu.MenuItems.Add(item_Copy);
            //粘贴不是回收状态命令
            MenuItem item_Paste = BriraTix.Util.CreateMenuItem("粘贴", new EventHandler(item_Paste_Click));
            // Paste is enabled whenever no project was copied; when a project was copied it is
            // enabled only for a click on blank space, and disabled for a click on a node.
            if (_isClickInTreeViewBlank && _isCopyProject)
            {
                item_Paste.Enabled = true;
            }
            else if (!_isCopyProject)
            {
                item_Paste.Enabled = true;
            }
            else
            {
                item_Paste.Enabled = false;
            }
            menu.MenuItems.Add(item_Paste);

            MenuItem item_Splitor2 = new MenuItem("-");
            menu.MenuItems.Add(item_Splitor2);

            MenuItem item_ReName = BriraTix.Util.CreateMenuItem("重命名", new EventHandler(item_ReName_Click));
            item_ReName.Enabled = !_isClickInTreeViewBlank;
            menu.MenuItems.Add(item_ReName);

            MenuItem item_Splitor3 = new MenuItem("-");
            menu.MenuItems.Add(item_Splitor3);

            MenuItem item_Delete = BriraTix.Util.CreateMenuItem("删除", new EventHandler(item_Delete_Click));
            item_Delete.Enabled = !_isClickInTreeViewBlank;
            menu.MenuItems.Add(item_Delete);

            MenuItem item_Splitor4 = new MenuItem("-");
            menu.MenuItems.Add(item_Splitor4);

            MenuItem ExpendAllTreeNode = BriraTix.Util.CreateMenuItem("全部展开", new EventHandler(item_ExpendAllNode_Click));
            menu.MenuItems.Add(ExpendAllTreeNode);

            MenuItem CollapseAllTreeNode = BriraTix.Util.CreateMenuItem("全部收起", new EventHandler(item_CollapseAllNode_Click));
            menu.MenuItems.Add(CollapseAllTreeNode);
            return menu;
        }

        /// <summary>
        /// Lists every workspace whose CanSave is true; each item's Tag holds the workspace
        /// identifier for the click handler.
        /// </summary>
        private ContextMenu CreateProjectMenu()
        {
            ContextMenu menu = new ContextMenu();
            menu.Collapse += Menu_Collapse;

            foreach (WorkSpaceModel spaceModel in DralaTorMgr.GetInstance().SpaceModels)
            {
                if (spaceModel.CanSave)
                {
                    MenuItem item = BriraTix.Util.CreateMenuItem(spaceModel.name, new EventHandler(Menuitem_ShowProject_Click));
                    item.Tag = spaceModel.identifier;
                    menu.MenuItems.Add(item);
                }
            }
            return menu;
        }

        #endregion

        #region 支持方法

        /// <summary>
        /// Stores the current page's scroll position after a wheel scroll, in the same form that
        /// SetCurrPageScrollPos reads back.
        /// </summary>
        private void Panel_Main_MouseWheel(object sender, MouseEventArgs e)
        {
            Point pos = panel_Main.AutoScrollPosition;
            GraphCanvas currPage = MgrForPage.GetCurrPage();
            if (currPage != null)
            {
                ConfigHelper.UpdatePageScrollPos(currPage.Id, pos.X, pos.Y);
            }
        }

        private void panel_Main_Scroll(object sender, ScrollEventArgs e)
        {
            Point pos = panel_Main.AutoScrollPosition;
            GraphCanvas currPage = MgrForPage.GetCurrPage();
            if (currPage != null)
            {
                ConfigHelper.UpdatePageScrollPos(currPage.Id, pos.X, pos.Y);
                // Repainting is skipped while printing. While the thumb is dragged, window updates
                // are unlocked, the panel is repainted at once and then locked again; other scroll
                // events unlock and only invalidate.
                if (!PrintMgr.IsOnPrint)
                {
                    if (e.Type == ScrollEventType.ThumbTrack)
                    {
                        LockWindowUpdate(IntPtr.Zero);
                        panel_Main.Refresh();
                        LockWindowUpdate(panel_Main.Handle);
                    }
                    else
                    {
                        LockWindowUpdate(IntPtr.Zero);
                        panel_Main.Invalidate();
                    }
                }
            }
        }

        private Point GetPageScrollPos(MapModel map)
        {
            return ConfigHelper.GetPageScrollPos(map);
        }

        /// <summary>
        /// Updates the cloud login panels and fetches the school information on a worker thread
        /// when a token exists; with state false the user is treated as logged out first.
        /// Exceptions are only written to the console.
        /// </summary>
        private async void GetUserInformation(bool state)
        {
            try
            {
                SchoolInfoModel modelInfo = new SchoolInfoModel();
                User user = User.Instance;
                if (user != null && !string.IsNullOrEmpty(user.token))
                {
                    if (!state)//该参数用于判断第三方直接登录状态，为了解决当直接打开程序时发现用户未登录显示账号密码的bug
                    {
                        user.token = null;
                        // An expired login ends here too (204/205/206): the cloud tool must show
                        // the login panel again, which it picks by isOnline.
                        user.isOnline = false;
                        CloudToolBeforeLogin.Show();
                        CloudToolAfterLogin.Hide();
                        uploadBtn.Visible = false;
                    }
                    else
                    {
                        CloudToolBeforeLogin.Hide();
                        CloudToolAfterLogin.Show();
                        uploadBtn.Visible = true;
                    }
                    string code = "";
                    // The result list holds the school model at index 0 and the status code at
                    // index 1; only code "200" changes schoolInfo, any other code leaves it as it
                    // was.
                    ArrayList info = await GetSchoolInfoAsync(code);
                    modelInfo = info[0] as SchoolInfoModel;
                    code = info[1].ToString();
                    if (code.Equals("200"))
                    {
                        if (modelInfo != null)
                        {
                            User.Instance.schoolInfo = modelInfo;
                            //记录第三方登陆日志
                            ConfigHelper.UpdateUserLog();
                        }
                        else
                        {
                            User.Instance.schoolInfo = null;
                        }
                    }
                }
                else
                {
                    User.Instance.schoolInfo = null;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Runs the blocking GetSchoolInfo call on the thread pool; the status code it writes back
        /// through the ref parameter is returned as the second list element.
        /// </summary>
        private async Task<ArrayList> GetSchoolInfoAsync(string state)
        {
            try
            {
                ArrayList result = await Task.Run(() =>
                {
                    ArrayList rs = new ArrayList();
                    SchoolInfoModel modelInfo = ServerSessionUtil.GetSchoolInfo(ref state);
                    rs.Add(modelInfo);
                    rs.Add(state);
                    return rs;
                });
                return result;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Returns the folder that new maps go into: the one GetFirstFolderMap resolves from the
        /// selected node, or from the current workspace's root node when nothing is selected. Null
        /// only when the tree is empty; CurrSpaceModel must be set when no node is selected.
        /// </summary>
        private MapModel GetCurrGroupMap()
        {
            if (FileTreeView.Nodes.Count == 0)
            {
                return null;
            }
            TreeNode selectNode = FileTreeView.SelectedNode;
            if (selectNode == null)
            {
                selectNode = MgrForTreeView.GetTreeNode(CurrSpaceModel.rootFileIdentifier);
            }
            MapModel mapModel = selectNode.Tag as MapModel;
            MapModel map = mapModel.GetFirstFolderMap();
            return map;
        }

        #endregion

        /// <summary>
        /// Forward maps to redo and Back to undo; each button is enabled with its normal icon only
        /// when a current page has an undo manager that allows the action, otherwise the disabled
        /// icon is shown.
        /// </summary>
        private void RefreshUndoRedoBtnState()
        {
            var canvase = MgrForPage.GetCurrPage();
            if (canvase != null && canvase.UndoMG != null && canvase.UndoMG.CanRedo())
            {
                pictureBtn_Forward.Enabled = true;
                pictureBtn_Forward.Image = Resources.tool_forward_icon;
            }
            else
            {
                pictureBtn_Forward.Image = Resources.tool_forward_icon_disabled;
                pictureBtn_Forward.Enabled = false;
            }
            if (canvase != null && canvase.UndoMG != null && canvase.UndoMG.CanUndo())
            {
                pictureBtn_Back.Enabled = true;
                pictureBtn_Back.Image = Resources.tool_back_icon;
            }
            else
            {
                pictureBtn_Back.Image = Resources.tool_back_icon_disabled;
                pictureBtn_Back.Enabled = false;
            }
        }
        /// <summary>
        /// Renames the workspace, re-registers it with the manager and saves it to the database;
        /// the label update step runs even when spaceModel is null.
        /// </summary>
        private void RefreshSpaceModelName(WorkSpaceModel spaceModel, string name)
        {
            UpdatProjectNameLableText(name);
            if (spaceModel != null)
            {
                spaceModel.name = name;
                DralaTorMgr.GetInstance().AddSpaceModel(spaceModel);
                new WorkSpaceRepository(DatabaseType.Normal).SaveToDatabase(spaceModel);
            }
        }

        private void UpdatProjectNameLableText(string name)
        {
        }

        public Point GetNewDralaTorPos()
        {
            // The new window is offset 100 pixels right and 20 pixels down from the main window's
            // top-left corner.
            int x = Left + 100;
            int y = Top + 20;
            return new Point(x, y);
        }

        private void ChangeCurrPageSkin(int tabID, int skinIndex)
        {
            GraphCanvas currPage = MgrForPage.GetCurrPage();
            if (currPage == null)
            {
                return;
            }
            // Without a current page nothing changes; otherwise the skin is applied and the skin
            // panel is redrawn for the page's map.
            currPage.ChangeSkin(tabID, skinIndex);
            // Only the chosen thumbnail keeps its frame, in its own tab.
            SkinTool.ReflushView(currPage.MapModel);
        }

        #endregion

        #endregion
    }
}
