/*
 * Handles the project window's side features. These are the drag-and-drop reordering of the left
 * file tree, the project menu, the sliding right tool panel, import and export of zipped project
 * files, and the recycle-bin list with its restore and permanent-delete actions. A drag keeps its
 * state in _currMouseHoverNode and _dragNodeOrBackColor, which DragOver sets and DragDrop
 * restores; DragDrop then moves a clone of the entry and updates the map repository to match.
 * Import, whether from a menu or a WM_COPYDATA path sent by another process, and export both use
 * ZipPath.tempFilePath, emptying it first: export writes a "json" file and an "image" folder there
 * and zips them, and import unzips into it and reads the JSON back. The recycle list is built on a
 * BackgroundWorker into _recycleTreeViewMgr.treeNodes and attached to tv_localRecycle only when
 * the worker completes.
 */
using Business.BusinessModel;
using Business.BusinessModel.Extension;
using Business.BusinessModel.Repository;
using Business.Enum;
using DAL;
using GraphicsLayoutHelper;
using Infrastucture;
using Infrastucture.EventNames;
using DralaTorAPP.Inner;
using BriraTix;
using BriraTix.FormAndCtrls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace DralaTorAPP
{
    public partial class DralaTor
    {
        //左边树移动节点完成
        #region
        /// <summary>
        /// 左边树移动节点完成
        /// </summary>
        private void nodeTreeView_DragDrop(System.Object sender, System.Windows.Forms.DragEventArgs e)
        {
            // The drop point arrives in screen coordinates, so it is converted to tree-client
            // coordinates before the hit test; GetNodeAt gives null over empty space below the
            // last entry.
            System.Drawing.Point pt = this.FileTreeView.PointToClient(new System.Drawing.Point(e.X, e.Y));
            TreeNode dropTargetNode = this.FileTreeView.GetNodeAt(pt);
            //还原移动完成的背景色
            if (_currMouseHoverNode != null)
            {
                // DragOver left the last hovered entry highlighted, so its colour is put back
                // first, before any check can return early and leave the highlight in place.
                _currMouseHoverNode.BackColor = _dragNodeOrBackColor;
            }
            TreeNode dragNode = (TreeNode)e.Data.GetData(typeof(TreeNode));//获得自定义传递过来的节点对象
            // The clone, with its child entries, is what goes back into the tree; the dragged
            // entry itself is removed below.
            TreeNode TD_cloneNode = dragNode.Clone() as TreeNode;//克隆对象
            MapRepository _mapDAL = new MapRepository(DatabaseType.Normal);
            if (dropTargetNode != null)
            {
                // The same CanDrag rule DragOver uses is checked again here, since a drop is not
                // limited to the effect DragOver last set.
                if (!this.MgrForTreeView.CanDrag(dragNode, dropTargetNode))
                {
                    return;
                }
                // Indexes, levels and expansion states are read before any Remove call, because
                // removing the dragged entry shifts the indexes of the siblings after it.
                int DragIndex = dragNode.Index;
                int TargetNodeindex = dropTargetNode.Index;
                int DragLevel = dragNode.Level;
                int TargetLevel = dropTargetNode.Level;
                bool dragNodeExpanded = dragNode.IsExpanded;
                bool targetNodeExpanded = dropTargetNode.IsExpanded;
                MapModel MD_mapModel = this.MgrForTreeView.GetMapModel(dragNode);
                // The parent identifier from before the move is kept so the content-map step below
                // can tell whether the map ended up under a different parent.
                string oldParentId = MD_mapModel.parentIdentifier;
                if (MD_mapModel?.ParentFileModel != null)
                {
                    // The map is detached from its old parent in the repository before it is
                    // inserted again under the new one.
                    _mapDAL.RemoveModel(MD_mapModel, true, MD_mapModel.ParentFileModel);
                }
                // A root-level entry only moves when dropped onto another root-level entry;
                // dropped anywhere else, the tree is left as it was.
                if (DragLevel == 0)
                {
                    if (TargetLevel == 0)
                    {
                        dragNode.Remove();
                        // Moving down lands after the target and moving up lands before it. Roots
                        // A,B,C,D with A dragged onto C: after the remove C is at 1, the clone
                        // goes in at 2, giving B,C,A,D. D dragged onto B: B stays at 1, the clone
                        // goes in at 1, giving A,D,B,C.
                        dropTargetNode.TreeView.Nodes.Insert((DragIndex < TargetNodeindex ? dropTargetNode.Index + 1 : dropTargetNode.Index), TD_cloneNode);
                    }
                }
                else
                {
                    dragNode.Remove();
                    // A target whose ImageIndex is 1 takes the dragged entry as its last child;
                    // any other target gets it as a sibling in its own parent.
                    if (dropTargetNode.ImageIndex == 1)
                    {
                        // Mono does not clamp an index past the end as .NET does, so the last
                        // place is asked for.
                        dropTargetNode.Nodes.Insert(dropTargetNode.Nodes.Count, TD_cloneNode);
                        MapModel parent = this.MgrForTreeView.GetMapModel(dropTargetNode);
                        if (parent != null)
                        {
                            // The position passed is counted after the insert: a target that had
                            // two children now has three, so 4 is passed.
                            _mapDAL.InsertSubModel(MD_mapModel, dropTargetNode.Nodes.Count + 1, true, parent);
                        }
                    }
                    else
                    {
                        // For a non-container target, the clone becomes a sibling of the target,
                        // under the target's parent.
                        TreeNode prentNode = dropTargetNode.Parent;
                        // Same index rule as the root case: dragging down within the parent places
                        // the clone after the target, dragging up places it before.
                        prentNode.Nodes.Insert((DragIndex < TargetNodeindex ? dropTargetNode.Index + 1 : dropTargetNode.Index), TD_cloneNode);
                        MapModel prentModel = this.MgrForTreeView.GetMapModel(prentNode);
                        if (prentModel != null)
                        {
                            // The clone's own place after the insert is stored, whether it went in
                            // ahead of the target or after it. Dragging 4 onto 2: the clone is at 2.
                            _mapDAL.InsertSubModel(MD_mapModel, TD_cloneNode.Index, true, prentModel);
                        }
                    }
                }
                //添加到映射列表里面
                this.MgrForTreeView.AddNodeToTable(MD_mapModel.identifier, TD_cloneNode);
                //为内容地图
                if (MD_mapModel.sourceNodeModel != null && !MD_mapModel.parentIdentifier.Equals(oldParentId))
                {
                    // A content map is one made from a node (sourceNodeModel set). When its parent
                    // changed, the source node's link to it is removed, and if its page is open,
                    // the root node's return button is deleted.
                    NodeRepository nodeRepository = new NodeRepository(DatabaseType.Normal);
                    nodeRepository.RemoveContentMapModel(MD_mapModel, MD_mapModel.sourceNodeModel);
                    // GetPage gives null when the map has no open page, and then only the
                    // repository link is removed.
                    GraphCanvas canvas = this.MgrForPage.GetPage(MD_mapModel.identifier);
                    if (canvas != null && canvas.RootNode != null)
                    {
                        canvas.RootNode.DeleteChildMapReturnBtn();
                    }
                }

                // Both entries are set back to the expansion states captured before the move.
                if (dragNodeExpanded)
                {
                    TD_cloneNode.Expand();
                }
                else
                {
                    TD_cloneNode.Collapse();
                }

                if (targetNodeExpanded)
                {
                    dropTargetNode.Expand();
                }
                else
                {
                    dropTargetNode.Collapse();
                }
            }
            // The moved entry is selected so it stays in view after the drop.
            this.FileTreeView.SelectedNode = TD_cloneNode;
        }

        /// <summary>
        /// 当拖放操作进入控件的工作区时发生
        /// </summary>
        private void nodeTreeView_DragEnter(System.Object sender, System.Windows.Forms.DragEventArgs e)
        {
            // Every offered effect is accepted on entry for a tree entry, none for other data.
            // DragOver narrows it for each target.
            e.Effect = e.Data.GetDataPresent(typeof(TreeNode)) ? e.AllowedEffect : DragDropEffects.None;
        }

        /// <summary>
        /// 将被拖移的数据拖过控件的工作区
        /// </summary>
        private void nodeTreeView_DragOver(System.Object sender, System.Windows.Forms.DragEventArgs e)
        {
            // The dragged entry is read from the drag data and the hovered entry from the pointer,
            // just as in DragDrop.
            TreeNode dragNode = (TreeNode)e.Data.GetData(typeof(TreeNode));//获得自定义传递过来的节点对象
            System.Drawing.Point pt = this.FileTreeView.PointToClient(new System.Drawing.Point(e.X, e.Y));
            TreeNode dropTargetNode = this.FileTreeView.GetNodeAt(pt);

            //获取当前鼠标移动到的节点时 
            if (_currMouseHoverNode != dropTargetNode)
            {
                // When the pointer reaches a different entry or empty space, the entry painted
                // last gets its colour back, and _currMouseHoverNode then tracks the new one.
                if (_currMouseHoverNode != null)
                {
                    _currMouseHoverNode.BackColor = _dragNodeOrBackColor;
                }
                _currMouseHoverNode = dropTargetNode;
            }

            // The highlight is applied on every DragOver event while the pointer stays over an
            // entry.
            if (dropTargetNode != null)
            {
                //设置鼠标碰到某个节点时，背景色变亮
                dropTargetNode.BackColor = _dragOverNodeBackColor;
            }

            // Over empty space or over the dragged entry itself, the effect stays as DragEnter or
            // the previous DragOver left it.
            if (dropTargetNode != null && dragNode != null && dragNode != dropTargetNode)
            {
                // Each tree entry's Tag holds its MapModel; the workspace identifiers in them tell
                // whether the drag crosses projects.
                MapModel dragMap = dragNode.Tag as MapModel;
                MapModel targetMap = dropTargetNode.Tag as MapModel;
                //添加对工作区不一样的处理
                //拖出一个根地图
                if (!dragMap.workSpaceIdentifier.Equals(targetMap.workSpaceIdentifier) && dragMap.IsRootMap)
                {
                    // A root map dragged into another project is given Move only over another root
                    // map; over any other entry it gets Scroll, as do targets CanDrag refuses.
                    if (targetMap.IsRootMap)
                    {
                        e.Effect = DragDropEffects.Move;
                    }
                    else
                    {
                        e.Effect = DragDropEffects.Scroll;
                    }
                    return;
                }
                if (!this.MgrForTreeView.CanDrag(dragNode, dropTargetNode))
                {
                    e.Effect = DragDropEffects.Scroll;
                    return;
                }


                // A target that passes every check receives every effect the drag source offered.
                e.Effect = e.AllowedEffect;
            }
        }
        #endregion

        private void pictureBox_ProjectMenu_Click(object sender, EventArgs e)
        {
            // _projectMenuShow decides between opening and clearing. Each opening builds a new
            // menu and shows it at the picture box's right edge, level with its top (x = Width, y
            // = 0).
            if (!_projectMenuShow)
            {
                _projectMenuShow = true;
                pictureBox_ProjectMenu.ContextMenu = CreateProjectMenu();
                int x = pictureBox_ProjectMenu.Width;
                int y = 0;
                pictureBox_ProjectMenu.ContextMenu.Show(pictureBox_ProjectMenu, new Point(x, y));
            }
            else
            {
                // A second click while the flag is set only detaches the menu and clears the flag.
                pictureBox_ProjectMenu.ContextMenu = null;
                _projectMenuShow = false;
            }
        }

        /// <summary>
        ///菜单栏收回事件
        /// </summary>
        private void Menu_Collapse(object sender, EventArgs e)
        {
            // Clearing the flag when the menu closes lets the next click on the picture box open
            // the menu again, instead of taking the clearing branch.
            _projectMenuShow = false;
        }

        /// <summary>
        /// 展示某个工程
        /// </summary>
        private void Menuitem_ShowProject_Click(object sender, EventArgs e)
        {
            // The menu item's Tag carries the workspace identifier as a string.
            MenuItem menuItem = (MenuItem)sender;
            WorkSpaceModel spaceModel = DralaTorMgr.GetInstance().GetWorkSpaceModel((string)(menuItem.Tag));
            if (spaceModel == null)
            {
                return;
            }
            DralaTor dralaTor = DralaTorMgr.GetInstance().GetDralaTor(spaceModel);
            // Choosing this window's own project does nothing else; another project's window is
            // moved to a new position, brought to front and shown.
            if (!spaceModel.identifier.Equals(CurrSpaceModel.identifier))
            {
                dralaTor.Location = this.GetNewDralaTorPos();
                dralaTor.BringToFront();
                dralaTor.Show();
            }
            _projectMenuShow = false;
        }

        private void openToolPanel()
        {
            // The flag only picks the direction; _toolPaneTimer_Tick does the actual resizing on
            // each tick.
            if (_toolPaneClosed)
            {
                _toolPaneClosed = false;
            }
            _toolPaneTimer.Start();
        }

        private void closeToolPanel()
        {
            // Same as openToolPanel in the other direction: set the flag, then let the timer
            // animate.
            if (!_toolPaneClosed)
            {
                _toolPaneClosed = true;
            }
            _toolPaneTimer.Start();
        }

        private void refFlushCloseButtonLocation()
        {
            // The expand button overlaps the panel's left edge by one pixel, and by none when the
            // panel is closed. With panel Left 800 and button width 16, x is 785 when open and 786
            // when closed; y centres the button vertically on the panel.
            int x = panel_Right.Left - pictureBox_Expend.Size.Width + 1;
            if (_toolPaneClosed)
            {
                x = x + 1;
            }
            int y = panel_Right.Top + (panel_Right.Height - pictureBox_Expend.Size.Height) / 2;
            pictureBox_Expend.Location = new Point(x, y);
        }

        /// <summary>
        /// 缩放右边工具栏
        /// </summary>
        private void _toolPaneTimer_Tick(object sender, EventArgs e)
        {
            // Each tick changes the width by 18, clamped to 0..201, and the timer stops at the
            // limit. From 201, closing runs 183, 165, ... 21, 3, 0, which is twelve ticks; opening
            // from 0 runs 18 ... 198, 201, also twelve.
            if (_toolPaneClosed)
            {
                // 关闭右侧工具栏
                _toolBtnStateInfo.OnClick(ToolButtonType.None);
                // While closing, the pressed tool is cleared on every tick and the button states
                // are redrawn.
                reflushToolButtonState();
                pictureBox_Expend.Image = Properties.Resources.right_open;
                int width = panel_Right.Width - 18;
                if (width <= 0)
                {
                    width = 0;
                }
                panel_Right.Width = width;
                refFlushCloseButtonLocation();
                if (width <= 0)
                {
                    _toolPaneTimer.Stop();
                }
            }
            else
            {
                // Opening with no tool pressed selects the font tool, so the panel does not open
                // with no tool chosen.
                if (_toolBtnStateInfo.CurrPressedBtnType == ToolButtonType.None)
                {
                    _toolBtnStateInfo.OnClick(ToolButtonType.FontTool);
                    reflushToolButtonState();
                }
                pictureBox_Expend.Image = Properties.Resources.right_hide;
                int width = panel_Right.Width + 18;
                if (width >= 201)
                {
                    width = 201;
                }
                panel_Right.Width = width;
                refFlushCloseButtonLocation();
                if (panel_Right.Width >= 201)
                {
                    _toolPaneTimer.Stop();
                }
            }
        }

        /// <summary>
        /// 隐藏显示工具栏
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pictureBox_Expend_Click(object sender, EventArgs e)
        {
            // Clicking during an animation reverses it: the timer keeps running from the current
            // width toward the other limit.
            _toolPaneClosed = !_toolPaneClosed;
            _toolPaneTimer.Start();
        }

        /// <summary>
        /// 用来接收外部传入数据
        /// </summary>
        protected override void DefWndProc(ref Message m)
        {
            // WM_COPYDATA is taken here as a file path sent by another process; every other
            // message goes on to the base handler.
            switch (m.Msg)
            {
                case WM_COPYDATA:
                    ImportFile(ref m);
                    break;
                default:
                    base.DefWndProc(ref m);
                    break;
            }
        }

        private void ImportFile(ref Message m)
        {
            try
            {
                // lParam points to a COPYDATASTRUCT, which GetLParam marshals into the managed
                // struct; its lpData string is the path.
                COPYDATASTRUCT cds = new COPYDATASTRUCT();
                Type mytype = cds.GetType();
                cds = (COPYDATASTRUCT)m.GetLParam(mytype);
                string path = cds.lpData;
                // A null workspace, from an unreadable file or a cancelled choice in
                // GetWorkSpaceFromFile, loads nothing.
                WorkSpaceModel spaceMode = GetWorkSpaceFromFile(path);
                if (spaceMode != null)
                {
                    LoadPageByWorkSpaceModel(spaceMode, ClientType.Student);
                }
            }
            catch (Exception ex)
            {
                // Failures are published as exception events and also shown to the user.
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<SendExceptionEvent>().Publish(ex);
                MessageBox.Show(ex.Message);
            }
        }

        private void showDralaTor(WorkSpaceModel spaceModel)
        {
            // The workspace is registered before GetDralaTor is called, so that the manager can
            // return a window for it.
            DralaTorMgr.GetInstance().AddSpaceModel(spaceModel);
            DralaTor dralaTor = DralaTorMgr.GetInstance().GetDralaTor(spaceModel);
            // For another project, that window is restored from minimised, shown if hidden and
            // opened on its last file. For this window's project, only the page is shown here.
            if (!spaceModel.identifier.Equals(CurrSpaceModel.identifier))
            {
                dralaTor.Location = this.GetNewDralaTorPos();
                dralaTor.BringToFront();
                dralaTor.WindowState = FormWindowState.Normal;
                if (!dralaTor.Visible)
                {
                    dralaTor.Show();
                }
                dralaTor.ShowPage(spaceModel.lastOpenFileID);
            }
            else
            {
                this.ShowPage(spaceModel.lastOpenFileID);
            }
            UpdateProjectCount();
        }

        /// <summary>
        /// 查看工程文件导出内容
        /// </summary>
        /// <param name="path"></param>
        private MMMapExportModel GetExportModelFromFile(string path)
        {
            // An empty or null path gives null without touching the temp folder.
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            try
            {
                // The temp folder is deleted first, so that files from an earlier import or export
                // cannot be read as part of this archive.
                string tempDir = ZipPath.tempFilePath;
                if (Directory.Exists(tempDir))
                {
                    Directory.Delete(tempDir, true);
                }
                string[] unzipPaths = ZipHelper.GetInstance().UnZip(path, tempDir);
                foreach (string unzipPath in unzipPaths)
                {
                    // The test is a substring match on the whole extracted path, which matches the
                    // "json" file that ExportFile writes.
                    if (unzipPath.Contains("json"))
                    {//文本
                        using (StreamReader sr = new StreamReader(unzipPath, Encoding.UTF8))
                        {
                            string json = sr.ReadToEnd();
                            if (json.Length > 0)
                            {
                                try
                                {
                                    // The first file whose JSON deserializes to a non-null model
                                    // is returned; empty files and parse errors are logged and the
                                    // loop moves on to the next path.
                                    MMMapExportModel exportModel = Newtonsoft.Json.JsonConvert.DeserializeObject<MMMapExportModel>(json);
                                    if (exportModel != null)
                                    {
                                        // The reader is disposed before returning, and the finally
                                        // block and the using block dispose it again; repeated
                                        // Dispose on a StreamReader does nothing more.
                                        sr.Dispose();
                                        sr.Close();
                                        return exportModel;
                                    }
                                }
                                catch (Exception exp)
                                {
                                    Console.WriteLine(exp.Message);
                                }
                                finally
                                {
                                    sr.Dispose();
                                    sr.Close();
                                }

                            }

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in deleting, unzipping or reading is logged, and the method gives
                // null.
                Console.WriteLine(ex.ToString());
            }
            return null;
        }


        private void ExportFile(string filePath, MapModel mapModel)
        {
            // Export uses the same temp folder as import. It is deleted and recreated, so the
            // archive holds only this map's JSON and images.
            string tempDir = ZipPath.tempFilePath;
            if (Directory.Exists(tempDir))
            {
                Directory.Delete(tempDir, true);
            }
            if (!Directory.Exists(tempDir))
            {
                Directory.CreateDirectory(tempDir);
            }
            // The map is turned into its export entity before serializing; GetExportModelFromFile
            // reads the same shape back as MMMapExportModel.
            string json = Newtonsoft.Json.JsonConvert.SerializeObject(mapModel.ToExportEntity());
            // The JSON goes into a file named just "json" and the images into an "image"
            // subfolder, both inside the folder that gets zipped.
            string tempPath = tempDir + "\\json";
            string tempImageDir = tempDir + "\\image";
            Directory.CreateDirectory(tempImageDir);
            MapRepository mapRepository = new MapRepository(DatabaseType.Normal);
            mapRepository.SaveAllImageToLocal(mapModel, tempImageDir);
            //需要取出所有的数据
            using (StreamWriter sw = File.CreateText(tempPath))
            {
                //添加json数据
                sw.WriteLine(json);
                // The writer is closed inside the using block, so the JSON is flushed to disk
                // before the folder is zipped below.
                sw.Close();
            }
            // The whole temp folder is packed into the chosen file path; afterwards a tracking
            // event records the export.
            ZipHelper.GetInstance().ZipFileFromDirectory(tempDir, filePath, 1);
            EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<TrackMessageEvent>().Publish(LANVOTRA.Business.Enum.EventType.Event_Export_CurrFile);
        }

        /// <summary>
        /// 在某个根地图下添加子地图
        /// </summary>
        /// <param name="newMap"></param>
        /// <param name="parentModel"></param>
        private void AddMapModel(MapModel newMap, MapModel parentModel)
        {
            // With no parent given, the parent comes from the selected tree entry. With nothing
            // selected, only the first root entry is selected, parentModel stays null, and the
            // check below returns.
            if (parentModel == null)
            {
                if (FileTreeView.SelectedNode == null)
                {
                    FileTreeView.SelectedNode = FileTreeView.Nodes[0];
                }
                else
                {
                    parentModel = this.MgrForTreeView.GetMapModel(this.FileTreeView.SelectedNode);
                }
            }
            if (parentModel == null)
            {
                return;
            }
            MapRepository _mapDAL = new MapRepository(DatabaseType.Normal);
            // A Group parent takes the new map as a child. Any other parent passes it to its own
            // parent, so it becomes a sibling; a parent with no parent of its own adds nothing.
            if (parentModel.fileType == MMMapType.Group)
            {
                _mapDAL.AddSubModel(newMap, false, parentModel);
                // The parent is saved to the database first, then the new map's data is saved.
                _mapDAL.SaveToDatabase(parentModel);
                _mapDAL.SaveData(newMap);
            }
            else
            {
                if (parentModel.ParentFileModel != null)
                {
                    _mapDAL.AddSubModel(newMap, false, parentModel.ParentFileModel);
                    _mapDAL.SaveToDatabase(parentModel.ParentFileModel);
                    _mapDAL.SaveData(newMap);
                }
                else
                {
                    return;
                }
            }
            // The new map's page is opened, and its tree entry is selected by identifier.
            LoadPageByMapModel(newMap, false, ClientType.Student);

            this.MgrForTreeView.SetSelectNode(newMap.identifier);
        }

        /// <summary>
        /// 添加地图
        /// </summary>
        /// <param name="newMap"></param>
        public void AddMapModel(MapModel newMap)
        {
            // Passing null makes the parent come from the current tree selection.
            this.AddMapModel(newMap, null);
        }


        /// <summary>
        /// 从文件中获取数据
        /// </summary>
        public WorkSpaceModel GetWorkSpaceFromFile(string path)
        {
            //文件内容
            MMMapExportModel exportModel = GetExportModelFromFile(path);
            // Null, from an empty path or an unreadable archive, ends the import with nothing
            // created.
            if (exportModel == null)
            {
                return null;
            }
            DralaTorMgr dralaTorMgr = DralaTorMgr.GetInstance();
            WorkSpaceModel oldSpaceModel = null;
            // An export carries its workspace identifier; a workspace already loaded with the same
            // identifier means this file was imported or exported from it before.
            if (dralaTorMgr.SpaceModels != null)
            {
                foreach (WorkSpaceModel spaceModel in dralaTorMgr.SpaceModels)
                {
                    if (spaceModel.identifier.Equals(exportModel.workSpaceIdentifier))
                    {
                        oldSpaceModel = spaceModel;//空间是间信息
                        break;
                    }
                }
            }
            WorkSpaceModel newSpaceModel = null;
            if (oldSpaceModel != null)
            {
                // The last open file is set to the exported map before the dialog is shown, so it
                // stays changed whatever the user chooses.
                oldSpaceModel.lastOpenFileID = exportModel.identifier;
                LoadFileTipForm loadTip = new LoadFileTipForm();
                // CreateNew copies the export into a new workspace and LoadCurrent reuses the
                // existing one. Any other result, or closing the dialog without OK, leaves
                // newSpaceModel null.
                if (loadTip.ShowDialog() == DialogResult.OK)
                {
                    ActionResult result = loadTip.ActionResult;
                    switch (result)
                    {
                        // 当再次导入同一导出文件时，选择继续，旧文件存储位置
                        case ActionResult.CreateNew:
                            MapModel rootFileModel = exportModel.ToModel();
                            MapRepository mapRepository = new MapRepository(DatabaseType.Normal);
                            // The temp folder is passed because the archive's images were unzipped
                            // there by GetExportModelFromFile.
                            newSpaceModel = mapRepository.CopyAndCreateSpaceModel(rootFileModel, ZipPath.tempFilePath, true);
                            break;
                        case ActionResult.LoadCurrent:
                            newSpaceModel = oldSpaceModel;
                            break;
                        default:
                            break;
                    }
                }
            }
            else
            {
                // With no matching workspace, a new copy is always created without asking.
                MapModel rootFileModel = exportModel.ToModel();
                MapRepository mapRepository = new MapRepository(DatabaseType.Normal);
                newSpaceModel = mapRepository.CopyAndCreateSpaceModel(rootFileModel, ZipPath.tempFilePath, true);
            }
            return newSpaceModel;
        }

        #region 回收站事件
        private void PictureBox_RecycleListClose_Click(object sender, EventArgs e)
        {
            // Opening sets the splitter 200 pixels above the bottom, reloads the list and lets the
            // user move the splitter. Closing fixes the splitter and moves it to the full height,
            // which hides the list.
            if (!RecycleShow)
            {
                this.pictureBox_recycleListClose.Image = Properties.Resources.wasteList_close;
                this.splitContainer_left.SplitterDistance = (this.splitContainer_left.Height - 200);
                RecycleShow = true;
                LoadRecycleData();
                this.splitContainer_left.IsSplitterFixed = false;
            }
            else
            {
                this.splitContainer_left.IsSplitterFixed = true;
                this.pictureBox_recycleListClose.Image = Properties.Resources.wasteList_open;
                this.splitContainer_left.SplitterDistance = this.splitContainer_left.Height;
                RecycleShow = false;
            }
        }


        public void LoadRecycleData()
        {
            // The loading panel covers the list until the worker's completion handler swaps it
            // back.
            panel_LoadingContainer.Visible = true;
            this.panel_loading.Visible = true;
            this.tv_localRecycle.Visible = false;
            // A new worker is made on each call. DoWork builds the nodes off the UI thread, and
            // RunWorkerCompleted attaches them on the thread that started the worker.
            BackgroundWorker backgroundWorker = new BackgroundWorker();
            backgroundWorker.DoWork += new DoWorkEventHandler(BackgroundWorker_DoWork);
            backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(BackgroundWorker_RunWorkerCompleted);
            if (!backgroundWorker.IsBusy)
            {
                backgroundWorker.RunWorkerAsync();
            }
        }

        private void BackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.tv_localRecycle.Visible = true;


            // The old entries are cleared before the newly built ones are attached, so the list
            // holds exactly what the last load built.
            this.tv_localRecycle.Nodes.Clear();
            // treeNodes may be empty after a load that found no records or hit an error, and then
            // the list stays empty.
            if (_recycleTreeViewMgr.treeNodes != null && _recycleTreeViewMgr.treeNodes.Count > 0)
            {
                this.tv_localRecycle.Nodes.AddRange(_recycleTreeViewMgr.treeNodes.ToArray());
            }
            this.panel_loading.Visible = false;
            panel_LoadingContainer.Visible = false;
            this.tv_localRecycle.Scrollable = true;
        }

        private void BackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The record list is read from the normal database; the recycled items themselves are
            // then read from the Recycle database.
            RecycleRepository recycleRepository = new RecycleRepository(DatabaseType.Normal);
            List<RecycleRecord> records = recycleRepository.GetAll();
            LoadRecycleTreeView(records);
        }

        private void LoadRecycleTreeView(List<RecycleRecord> records)
        {
            try
            {
                // The list is built again on every load, even from an unchanged record list: a
                // deleted project's maps are still being written when the delete loads the list.
                _recycleRecord = records;
                // isdataDelete records whether a stale record was removed during this load.
                bool isdataDelete = false;
                DatabaseType database = DatabaseType.Recycle;
                // A new list replaces the previous one on the manager before any entry is added.
                _recycleTreeViewMgr.treeNodes = new List<TreeNode>();
                if (records != null && records.Count > 0)
                {
                    foreach (RecycleRecord record in records)
                    {
                        // Project records become a workspace entry with its maps below it; any
                        // other record type becomes a map entry.
                        if (record.type == RecycleRecordType.Project)
                        {
                            #region WorkSpace
                            WorkSpaceRepository _spaceDAL = new WorkSpaceRepository(database);
                            // This local variable hides the window's CurrSpaceModel inside this
                            // block.
                            WorkSpaceModel CurrSpaceModel = _spaceDAL.GetWorkSpaceModel(record.identifier);
                            LoadRecycleTreeViewNode(CurrSpaceModel, true);
                            #endregion
                        }
                        else
                        {
                            #region MapModel
                            MapRepository _mapDAL = new MapRepository(database);
                            List<MapModel> rootMapModels = new List<MapModel>();
                            // GetMapModel is given an empty list; the root is appended to it after
                            // the lookup, and node models are then loaded for every map in the
                            // list.
                            MapModel rootMapModel = _mapDAL.GetMapModel(record.identifier, rootMapModels);

                            // A record whose map is no longer in the Recycle database is removed
                            // from the record store, and the break ends the whole loop, so records
                            // after it are not listed on this load.
                            if (rootMapModel == null)
                            {
                                RecycleRepository deletrecycleRepository = new RecycleRepository(DatabaseType.Normal);
                                deletrecycleRepository.DeleteByRecursion(record);
                                isdataDelete = true;
                                break;
                            }
                            rootMapModels.Add(rootMapModel);
                            NodeRepository _nodeDAL = new NodeRepository(database);
                            foreach (MapModel mapModel in rootMapModels)
                            {
                                List<NodeModel> nodeModels = _nodeDAL.GetNodeModelsByMap(mapModel);
                                mapModel.NodeModels = nodeModels;
                            }
                            if (rootMapModel != null)
                                LoadRecycleTreeViewNode(rootMapModel, true);
                            #endregion
                        }
                    }

                    // The project count is refreshed only when a stale record was removed.
                    if (isdataDelete)
                    {
                        UpdateProjectCount();
                    }
                }
            }
            catch
            {
            }

        }

        /// <summary> 
        /// 加载树节点以及子节点 
        /// </summary> 
        private void LoadRecycleTreeViewNode(MapModel mapModel, bool needCreateMenu)
        {
            try
            {
                // needCreateMenu is true only for the top call; descendants are added depth-first
                // with false.
                _recycleTreeViewMgr.AddNewNode(mapModel, needCreateMenu);
                //加载子级节点
                if (mapModel.ChildFileModels != null)
                {
                    foreach (MapModel chMapModel in mapModel.ChildFileModels)
                    {
                        if (chMapModel != null)
                            LoadRecycleTreeViewNode(chMapModel, false);
                    }
                }
            }
            catch
            {
            }

        }
        /// <summary> 
        /// 工程节点
        /// </summary> 
        private void LoadRecycleTreeViewNode(WorkSpaceModel spaceModel, bool needCreateMenu)
        {
            try
            {
                // For a project, the root map's children are added below the workspace entry; the
                // root map gets no entry of its own.
                _recycleTreeViewMgr.AddNewNode(spaceModel, needCreateMenu);
                if (spaceModel.rootFileModel != null && spaceModel.rootFileModel.ChildFileModels != null)
                {
                    foreach (MapModel chMapModel in spaceModel.rootFileModel.ChildFileModels)
                    {
                        if (chMapModel != null)
                            LoadRecycleTreeViewNode(chMapModel, false);
                    }
                }
            }
            catch
            {
            }

        }
        public void Item_RestoreFileClick(object sender, EventArgs e)
        {
            // Nothing changes unless the user confirms the restore.
            if (ShowRestoreDataTipForm())
            {
                try
                {
                    TreeNode currentNode = RecycleNodeOf(sender);
                    MenuItem menuItem = sender as MenuItem;
                    // The menu item's Tag holds the recycled map; a null Tag returns without
                    // change.
                    MapModel mMMap = (MapModel)menuItem.Tag;
                    MapModel parentModel = null;
                    if (mMMap == null) { return; }
                    // The owning project is looked up among the workspaces the manager holds, by
                    // the map's workspace identifier.
                    WorkSpaceModel workSpaceModel = DralaTorMgr.GetInstance().SpaceModels.Find(w => w.identifier == mMMap.workSpaceIdentifier);
                    MapRepository _mapDAL = new MapRepository(DatabaseType.Normal);
                    if (workSpaceModel == null)
                    {
                        #region 恢复前工程已删除并且回收站里也不见了
                        // With the project gone, the recycle entry, its record and its
                        // Recycle-database copy are removed, and a new workspace is built from the
                        // map, opened and saved.
                        DeleteRecycleTreeNode(currentNode);
                        RecycleRepository _recycleDAL = new RecycleRepository(DatabaseType.Normal);
                        _recycleDAL.DeleteByRecursion(_recycleDAL.GetModel(mMMap.identifier));
                        MapRepository delmMapDAL = new MapRepository(DatabaseType.Recycle);
                        delmMapDAL.DeleteByRecursion(mMMap);
                        WorkSpaceRepository _spaceDAL = new WorkSpaceRepository(DatabaseType.Normal);
                        workSpaceModel = _spaceDAL.CreateNewByMap(mMMap);
                        LoadPageByWorkSpaceModel(workSpaceModel, ClientType.Student);
                        _spaceDAL.SaveData(workSpaceModel);
                        #endregion
                    }
                    else
                    {
                        // The map goes back under its old parent when that parent is still in the
                        // workspace; otherwise under the root map, which is loaded from the
                        // repository if not yet in memory.
                        MapModel findparentModel = workSpaceModel.MapModels.Find(s => s.identifier == mMMap.parentIdentifier);
                        if (findparentModel != null)
                        {
                            parentModel = findparentModel;
                        }

                        if (parentModel == null)
                        {
                            if (workSpaceModel.rootFileModel == null)
                            {
                                workSpaceModel.rootFileModel = _mapDAL.GetModel(workSpaceModel.rootFileIdentifier);
                            }
                            parentModel = workSpaceModel.rootFileModel;
                        }
                        // The recycle entry, its record and the Recycle-database copy are removed
                        // before the map is added back to the normal database.
                        DeleteRecycleTreeNode(currentNode);
                        RecycleRepository _recycleDAL = new RecycleRepository(DatabaseType.Normal);
                        _recycleDAL.DeleteByRecursion(_recycleDAL.GetModel(mMMap.identifier));
                        MapRepository delmMapDAL = new MapRepository(DatabaseType.Recycle);
                        delmMapDAL.DeleteByRecursion(mMMap);
                        // Restoring into this window's project opens the restored map here, as
                        // an editable page again. For another project, its last open file is set
                        // and saved so that it opens on the restored map.
                        if (workSpaceModel.identifier == CurrSpaceModel.identifier)
                        {
                            CurrSpaceModel = workSpaceModel;
                            _mapDAL.AddSubModel(mMMap, true, parentModel);
                            _mapDAL.SaveData(mMMap);
                            LoadPageByMapModel(mMMap, false, ClientType.Student);
                        }
                        else
                        {
                            _mapDAL.AddSubModel(mMMap, true, parentModel);
                            _mapDAL.SaveData(mMMap);
                            workSpaceModel.lastOpenFileID = mMMap.identifier;
                            WorkSpaceRepository _spaceDAL = new WorkSpaceRepository(DatabaseType.Normal);
                            _spaceDAL.SaveToDatabase(workSpaceModel);
                            LoadPageByMapModel(mMMap, false, ClientType.Student);
                        }
                    }
                    // The project count is refreshed after either branch.
                    UpdateProjectCount();
                }
                catch
                {
                    // Any exception shows this message; steps completed before the failure are not
                    // undone.
                    MessageBox.Show("恢复数据失败");
                }
            }
        }

        public void Item_DeleteFileClick(object sender, EventArgs e)
        {
            // Deleting a map and deleting a project share RecycleItemDelete, which decides by the
            // entry's Tag.
            RecycleItemDelete(sender);
        }

        public void Item_RestoreProjectClick(object sender, EventArgs e)
        {
            if (ShowRestoreDataTipForm())
            {
                // The entry's Tag must be a WorkSpaceModel. Anything else returns without
                // change.
                TreeNode treeNode = RecycleNodeOf(sender);
                WorkSpaceModel spaceModel = treeNode.Tag as WorkSpaceModel;
                if (spaceModel == null)
                {
                    return;
                }
                // Order: the entry is removed, the root map's page is opened, the record is
                // deleted, the workspace is saved to the normal database, and then its copy is
                // removed from the Recycle database.
                DeleteRecycleTreeNode(treeNode);
                LoadPageByMapModel(spaceModel.rootFileModel, false, ClientType.Student);
                RecycleRepository _recycleDAL = new RecycleRepository(DatabaseType.Normal);
                _recycleDAL.DeleteByRecursion(_recycleDAL.GetModel(spaceModel.identifier));
                WorkSpaceRepository _spaceDAL = new WorkSpaceRepository(DatabaseType.Normal);
                _spaceDAL.SaveData(spaceModel);
                WorkSpaceRepository _spaceDAL2 = new WorkSpaceRepository(DatabaseType.Recycle);
                _spaceDAL2.DeleteByRecursion(spaceModel);
                // The project count is refreshed once the restore is done.
                UpdateProjectCount();
            }
        }

        public void Item_DeleteProjectClick(object sender, EventArgs e)
        {
            RecycleItemDelete(sender);
        }

        private void RecycleItemDelete(object sender)
        {
            try
            {
                TreeNode treeNode = RecycleNodeOf(sender);
                // A null Tag, and later a Tag that is neither a workspace nor a map, throws into
                // the catch, which shows the failure message.
                object obj = treeNode.Tag;
                if (obj == null)
                    throw new Exception();
                // Nothing is deleted unless the user confirms in CompleteDeleteTipForm.
                if (ShowCompleteDelete())
                {
                    RecycleRepository _recycleDAL = new RecycleRepository(DatabaseType.Normal);
                    if (obj is WorkSpaceModel)
                    {
                        WorkSpaceModel spaceModel = obj as WorkSpaceModel;
                        // A project's images are deleted through a normal-database repository
                        // using its root map; a map's images are deleted through the
                        // Recycle-database repository.
                        if (spaceModel.rootFileModel != null)
                        {
                            MapRepository mapRepository = new MapRepository(DatabaseType.Normal);
                            mapRepository.DeleteAllImage(spaceModel.rootFileModel);
                        }
                        // The recycle record is removed first, then the project's data in the
                        // Recycle database.
                        RecycleRecord record = _recycleDAL.GetModel(spaceModel.identifier);
                        _recycleDAL.DeleteByRecursion(record);
                        WorkSpaceRepository _spaceDAL2 = new WorkSpaceRepository(DatabaseType.Recycle);
                        _spaceDAL2.DeleteByRecursion(spaceModel);
                    }
                    else if (obj is MapModel)
                    {
                        MapModel mapModel = obj as MapModel;
                        RecycleRecord record = _recycleDAL.GetModel(mapModel.identifier);
                        _recycleDAL.DeleteByRecursion(record);
                        MapRepository _mapDAL = new MapRepository(DatabaseType.Recycle);
                        _mapDAL.DeleteAllImage(mapModel);
                        _mapDAL.DeleteByRecursion(mapModel);
                    }
                    else
                    {
                        throw new Exception();
                    }
                    // The tree entry is removed and the count refreshed only after every delete
                    // step has succeeded.
                    DeleteRecycleTreeNode(treeNode);
                    UpdateProjectCount();
                }
            }
            catch (Exception)
            {
                MessageBox.Show("彻底删除失败");
            }
        }

        private bool ShowCompleteDelete()
        {
            CompleteDeleteTipForm deleteTip = new CompleteDeleteTipForm();
            // The dialog is centred horizontally on this window and aligned to its top: with Left
            // 100, Width 1000 and a dialog 400 wide, x is 400.
            int x = this.Left + (this.Width - deleteTip.Width) / 2;
            int y = this.Top;
            deleteTip.Location = new Point(x, y);
            // Only OK counts as confirmation; any other result gives false.
            if (deleteTip.ShowDialog() == DialogResult.OK)
            {
                return true;
            }
            return false;
        }
        #endregion
    }
}
