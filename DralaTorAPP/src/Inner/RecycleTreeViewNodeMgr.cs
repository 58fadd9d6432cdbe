/*
 * Builds and indexes the tree nodes for a recycle list of workspace projects and map files. Each
 * public AddNewNode call creates a TreeNode whose Tag is the model and picks its icon and font. It
 * can also give the node a restore/delete context menu wired to handlers on the DralaTor target.
 * It then attaches the node under its parent folder, its workspace node or the root list, and
 * records it by identifier. Parents must be added before their children, because attaching a node
 * looks its parent up in the node table. GetTreeNode, GetMapModel and RemoveNode read or trim
 * those tables afterwards.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Business.BusinessModel;

namespace DralaTorAPP.Inner
{
    public class RecycleTreeViewNodeMgr
    {
        /// <summary>
        /// Image for an unselected Item-type map node; when selected it switches to index 2.
        /// </summary>
        private int NormalTreeViewNodeImageIndex = 0;

        /// <summary>
        /// 文件夹未选中时的图片索引
        /// </summary>
        private int FolderTreeViewNodeImageIndex = 1;

        /// <summary>
        /// 文件选中时的图片索引
        /// </summary>
        private int NormalTreeViewNodeClickImageIndex = 2;

        /// <summary>
        /// 项目选中时的图片索引
        /// </summary>
        private int ProjectTreeViewNodeClickImageIndex = 3;

        /// <summary>
        /// Root-level nodes: projects, and maps with neither a parent nor a workspace.
        /// AddNodeToTreeView only appends to this list; this class never puts these nodes into
        /// _treeView.Nodes.
        /// </summary>
        public List<TreeNode> treeNodes = new List<TreeNode>();
        private TreeView _treeView;
        private DralaTor _target;
        /// <summary>
        /// Identifier to TreeNode, for both projects and maps. AddNodeToTreeView finds parents
        /// through it, so if a parent is absent here its children go to the workspace node or are
        /// left out of the tree.
        /// </summary>
        private Dictionary<string, TreeNode> _nodesTable;
        private Dictionary<string, MapModel> _mapTable;
        private Dictionary<string, WorkSpaceModel> _projectTable;

        private Font defNormalNodeFont = new Font("宋体", 9, FontStyle.Regular);
        private Font defFolderNodeFont = new Font("宋体", 9, FontStyle.Regular);

        public RecycleTreeViewNodeMgr(DralaTor target, TreeView treeView)
        {
            this._target = target;
            this._treeView = treeView;
            this._nodesTable = new Dictionary<string, TreeNode>();
            this._mapTable = new Dictionary<string, MapModel>();
            this._projectTable = new Dictionary<string, WorkSpaceModel>();
        }

        /// <summary>
        /// A project node always goes to the root list. Add each project before the maps of that
        /// workspace, because those maps find its node by workSpaceIdentifier.
        /// </summary>
        public void AddNewNode(WorkSpaceModel spaceModel, bool needCreateMenu)
        {
            TreeNode addTreeNode = this.CreateNewNode(spaceModel, needCreateMenu);
            this.AddNodeToTreeView(spaceModel, addTreeNode);
            this.AddNodeToTable(spaceModel.identifier, addTreeNode);
            this.AddProject(spaceModel);
        }

        /// <summary>
        /// The map's parent folder or workspace must already have been added. Otherwise the node is
        /// still created and indexed but is not attached anywhere in the tree.
        /// </summary>
        public void AddNewNode(MapModel mapModel, bool needCreateMenu)
        {
            TreeNode addTreeNode = this.CreateNewNode(mapModel, needCreateMenu);
            this.AddNodeToTreeView(mapModel, addTreeNode);
            this.AddNodeToTable(mapModel.identifier, addTreeNode);
            this.AddMap(mapModel);
        }

        private ContextMenu CreateProjectMenu(TreeNode node)
        {
            ContextMenu ctMenu = new ContextMenu();
            ctMenu.MenuItems.AddRange(new MenuItem[] 
            {
                new MenuItem("还原项目", 
                new EventHandler(_target.Item_RestoreProjectClick))
                {
                    // The menu item carries the same model as the node, so the click handler can
                    // get it from the sender's Tag. This relies on node.Tag being set before the
                    // menu is built.
                    Tag = node.Tag
                },
                new MenuItem("彻底删除", 
                new EventHandler(_target.Item_DeleteProjectClick))
                {
                    Tag = node.Tag
                }
            });
            return ctMenu;
        }

        private ContextMenu CreateFileMenu(TreeNode node)
        {
            ContextMenu ctMenu = new ContextMenu();
            ctMenu.MenuItems.AddRange(new MenuItem[] {
                new MenuItem("还原文件",new EventHandler(_target.Item_RestoreFileClick))
                {
                     // Same as the project menu: the model travels in the item's Tag, so node.Tag
                     // must already be assigned.
                     Tag = node.Tag
                },
                new MenuItem("彻底删除",new EventHandler(_target.Item_DeleteFileClick))
                {
                     Tag = node.Tag
                }
            });
            return ctMenu;
        }

        private TreeNode CreateNewNode(MapModel mapModel, bool needCreateMenu)
        {
            TreeNode node = new TreeNode();
            node.Text = mapModel.name;
            node.Tag = mapModel;

            // Group maps show as folders, with one icon for both states. Item maps switch from
            // image 0 to image 2 when selected. Any other file type keeps the TreeNode's default
            // image and font.
            if (mapModel.fileType == Business.Enum.MMMapType.Group)
            {
                node.ImageIndex = FolderTreeViewNodeImageIndex;
                node.SelectedImageIndex = FolderTreeViewNodeImageIndex;
                node.NodeFont = defFolderNodeFont;
            }
            else if (mapModel.fileType == Business.Enum.MMMapType.Item)
            {
                node.ImageIndex = NormalTreeViewNodeImageIndex;
                node.SelectedImageIndex = NormalTreeViewNodeClickImageIndex;
                node.NodeFont = defNormalNodeFont;
            }

            if (needCreateMenu)
            {
                node.ContextMenu = this.CreateFileMenu(node);
            }

            node.EndEdit(true);

            return node;
        }

        private TreeNode CreateNewNode(WorkSpaceModel spaceModel, bool needCreateMenu)
        {
            TreeNode node = new TreeNode();
            node.Text = spaceModel.name;
            node.Tag = spaceModel;
            // Projects use index 3 whether or not they are selected.
            node.ImageIndex = ProjectTreeViewNodeClickImageIndex;
            node.SelectedImageIndex = ProjectTreeViewNodeClickImageIndex;
            node.NodeFont = defFolderNodeFont;

            if (needCreateMenu)
            {
                node.ContextMenu = this.CreateProjectMenu(node);
            }
            node.EndEdit(true);
            return node;
        }

        #region 内部接口

        private void AddNodeToTable(string mapId, TreeNode node)
        {
            if (node == null)
            {
                return;
            }
            // A duplicate id replaces the stored node, but the earlier TreeNode stays wherever it
            // was attached in the tree.
            if (!_nodesTable.ContainsKey(mapId))
            {
                _nodesTable.Add(mapId, node);
            }
            else
            {
                _nodesTable[mapId] = node;
            }
        }

        private void AddMap(MapModel map)
        {
            if (map == null)
            {
                return;
            }
            if (!this._mapTable.ContainsKey(map.identifier))
            {
                this._mapTable.Add(map.identifier, map);
            }
            else
            {
                this._mapTable[map.identifier] = map;
            }
        }

        private void AddProject(WorkSpaceModel project)
        {
            if (project == null)
            {
                return;
            }
            if (!_projectTable.ContainsKey(project.identifier))
            {
                _projectTable.Add(project.identifier, project);
            }
            else
            {
                _projectTable[project.identifier] = project;
            }
        }

        private void AddNodeToTreeView(object model, TreeNode node)
        {
            // With no TreeView the node is neither attached to a parent nor added to treeNodes,
            // although AddNewNode still indexes it.
            if (_treeView == null)
            {
                return;
            }
            if (model == null)
            {
                return;
            }
            if (node == null)
            {
                return;
            }

            if (model is MapModel)
            {
                MapModel mapModel = (MapModel)model;
                //如果模型的父模型不为null
                if (mapModel.ParentFileModel != null)
                {
                    //拿到该父模型的Id
                    string parentId = mapModel.ParentFileModel.identifier;
                    //根据父模型的Id拿到其树节点
                    TreeNode parentNode = this.GetTreeNode(parentId);
                    //如果节点为null，则获取该模型的workSpaceIdentifier对应的节点
                    if (parentNode == null)
                    {
                        // The parent folder is not indexed, for example because it was not added
                        // yet or was dropped by RemoveNode. The map then falls back to sitting
                        // directly under its workspace node.
                        string workspaceId = mapModel.workSpaceIdentifier;
                        TreeNode workspaceNode = this.GetTreeNode(workspaceId);
                        if (workspaceNode == null)
                        {
                            return;
                        }
                        else
                        {
                            workspaceNode.Nodes.Add(node);
                            return;
                        }
                    }
                    else
                    {
                        parentNode.Nodes.Add(node);
                        return;
                    }
                }
                else
                {
                    // Top-level map inside a workspace. The check uses WorkSpaceModel but the
                    // lookup uses workSpaceIdentifier, so that identifier must belong to an
                    // already added project.
                    if (mapModel.WorkSpaceModel != null)
                    {
                        string workspaceId = mapModel.workSpaceIdentifier;
                        TreeNode workspaceNode = this.GetTreeNode(workspaceId);
                        if (workspaceNode == null)
                        {
                            return;
                        }
                        else
                        {
                            workspaceNode.Nodes.Add(node);
                            return;
                        }
                    }
                    // A map with no parent and no workspace becomes a root node.
                    treeNodes.Add(node);
                    return;
                }
            }
            else if (model is WorkSpaceModel)
            {
                //当模型是WorkSpaceModel时,作为项目节点加入根节点列表
                this.treeNodes.Add(node);
            }
        }

        #endregion
        #region 外部接口

        public MapModel GetMapModel(string id)
        {
            // Linear scan with ordinal string equality, giving the same result as a keyed lookup.
            // A null id matches no key and yields null rather than throwing.
            foreach (string key in _mapTable.Keys)
            {
                if (key.Equals(id))
                {
                    return _mapTable[key];
                }
            }
            return null;
        }

        public TreeNode GetTreeNode(string id)
        {
            // A null id throws from ContainsKey. An unknown id returns null, which
            // AddNodeToTreeView treats as "parent not present".
            if (_nodesTable.ContainsKey(id))
            {
                return _nodesTable[id];
            }
            return null;
        }

        public void RemoveNode(string pageId)
        {
            // Only forgets the id-to-node mapping: the TreeNode stays in the tree, and the map and
            // project tables keep their entries. Maps added later with this id as parent attach to
            // their workspace instead.
            if (this._nodesTable.ContainsKey(pageId))
            {
                this._nodesTable.Remove(pageId);
            }
        }

        #endregion

    }
}
