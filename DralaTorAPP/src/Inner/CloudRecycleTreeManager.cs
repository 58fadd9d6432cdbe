/*
 * Builds the recycle-bin tree from workspace models. Each workspace becomes a node, and its maps
 * are added beneath it recursively, parent before child, so every child can find its parent's node
 * through the identifier table. A workspace node is registered at once, but it reaches the view
 * only through one of its top-level maps. Recycle menus come from the CloudAfterlogin target and
 * go only on the node the caller asks for, never on its descendants. Clear empties the view and
 * every table before a rebuild.
 */
using System.Collections.Generic;
using System.Linq;
using Business.BusinessModel;
using Business.Enum;
using Common;
using DralaTorAPP;
using DralaTorAPP.Inner;
using System.Windows.Forms;
using System.Drawing;
using GraphicsLayoutHelper;
using Business;

namespace DralaTorAPP.Inner
{
    public class CloudRecycleTreeManager
    {
        private readonly Dictionary<string, MapModel> _mapTable;
        /// <summary>
        /// Maps identifiers to tree nodes; AddNodeToTreeView reads it to find parent and workspace
        /// nodes, so an entry must exist before its children are added.
        /// </summary>
        private readonly Dictionary<string, TreeNode> _nodesTable;
        private readonly Dictionary<string, WorkSpaceModel> _projectTable;
        private CloudAfterlogin _target;
        private readonly TreeView _treeView;
        /// <summary>
        /// Never assigned, so unselected Item nodes use image index 0.
        /// </summary>
        private readonly int NormalTreeViewNodeImageIndex;
        private readonly Font defFolderNodeFont = new Font("宋体", 9f, FontStyle.Regular);
        private readonly Font defNormalNodeFont = new Font("宋体", 9f, FontStyle.Regular);
        private readonly int FolderTreeViewNodeImageIndex = 1;
        private readonly int NormalTreeViewNodeClickImageIndex = 2;
        private readonly int ProjectTreeViewNodeClickImageIndex = 3;
        private readonly List<TreeNode> treeNodes = new List<TreeNode>();

        public CloudRecycleTreeManager(CloudAfterlogin target, TreeView treeView)
        {
            _target = target;
            _treeView = treeView;
            _nodesTable = new Dictionary<string, TreeNode>();
            _mapTable = new Dictionary<string, MapModel>();
            _projectTable = new Dictionary<string, WorkSpaceModel>();
        }

        /// <summary>
        /// The tables must be emptied together with the view; otherwise stale entries would let a
        /// later load attach children to nodes that are no longer shown.
        /// </summary>
        public void Clear()
        {
            _treeView.Nodes.Clear();
            _nodesTable.Clear();
            _mapTable.Clear();
            _projectTable.Clear();
        }

        /// <summary>
        ///     添加工程节点构建时用
        /// </summary>
        /// <param name="spaceModel"></param>
        public void AddNewNode(WorkSpaceModel spaceModel, bool needCreateMenu)
        {
            var node = CreateNewNode(spaceModel);
            AddNodeToTreeView(spaceModel, node);
            // Registration has to happen before the loop over maps, because top-level maps look
            // this node up by workspace identifier to attach themselves.
            AddNodeToTable(spaceModel.identifier, node);
            AddProject(spaceModel);
            // The menu is built for the workspace's root map rather than for the workspace model
            // itself.
            if (needCreateMenu)
                node.ContextMenu = _target.CreateRecycleMenu(spaceModel.rootFileModel);
            // MapModels holds every map of the project; each brings its children, so only the top ones start.
            foreach (var childModel in spaceModel.MapModels.Where(m => m.ParentFileModel == null))
                AddNewNode(childModel, false);
        }

        /// <summary>
        ///     添加导图节点节点构建时用
        /// </summary>
        /// <param name="mapModel"></param>
        public void AddNewNode(MapModel mapModel, bool needCreateMenu)
        {
            var node = CreateNewNode(mapModel, needCreateMenu);
            AddNodeToTreeView(mapModel, node);
            AddNodeToTable(mapModel.identifier, node);
            AddMap(mapModel);
            if (needCreateMenu)
                node.ContextMenu = _target.CreateRecycleMenu(mapModel);

            // Recursion is depth-first with the parent already registered, so each child's lookup
            // by its ParentFileModel identifier succeeds; children are always passed false and get
            // no menu.
            foreach (var childModel in mapModel.ChildFileModels)
                AddNewNode(childModel, false);
        }

        private TreeNode CreateNewNode(MapModel mapModel, bool needCreateMenu)
        {
            var node = new TreeNode();
            node.Text = mapModel.name;
            node.Tag = mapModel;

            // Group maps show the folder image in both states, and Item maps switch from image 0
            // to the click image when selected; any other file type keeps the TreeNode image
            // defaults and the view's font.
            if (mapModel.fileType == MMMapType.Group)
            {
                node.ImageIndex = FolderTreeViewNodeImageIndex;
                node.SelectedImageIndex = FolderTreeViewNodeImageIndex;
                node.NodeFont = defFolderNodeFont;
            }
            else if (mapModel.fileType == MMMapType.Item)
            {
                node.ImageIndex = NormalTreeViewNodeImageIndex;
                node.SelectedImageIndex = NormalTreeViewNodeClickImageIndex;
                node.NodeFont = defNormalNodeFont;
            }

            node.EndEdit(true);
            return node;
        }

        /// <summary>
        /// Workspace nodes use the project image whether selected or not.
        /// </summary>
        private TreeNode CreateNewNode(WorkSpaceModel spaceModel)
        {
            var node = new TreeNode
            {
                Text = spaceModel.name,
                Tag = spaceModel,
                ImageIndex = ProjectTreeViewNodeClickImageIndex,
                SelectedImageIndex = ProjectTreeViewNodeClickImageIndex,
                NodeFont = defFolderNodeFont
            };

            node.EndEdit(true);
            return node;
        }

        private void AddNodeToTable(string mapId, TreeNode node)
        {
            if (node == null) return;
            // A later registration under the same identifier overwrites the earlier one, so the
            // latest node is the one children attach to.
            if (!_nodesTable.ContainsKey(mapId)) _nodesTable.Add(mapId, node);
            else _nodesTable[mapId] = node;
        }

        private void AddMap(MapModel map)
        {
            if (map == null) return;

            if (!_mapTable.ContainsKey(map.identifier))
                _mapTable.Add(map.identifier, map);
            else
                _mapTable[map.identifier] = map;
        }

        private void AddProject(WorkSpaceModel project)
        {
            if (project == null) return;
            if (!_projectTable.ContainsKey(project.identifier))
                _projectTable.Add(project.identifier, project);
            else
                _projectTable[project.identifier] = project;
        }

        /// <summary>
        /// Picks the parent for a node. A map with a parent goes under that parent's node, or under
        /// its workspace node if the parent isn't registered. A top-level map goes under its
        /// workspace node, and a map with neither goes to the view's root. Where no node is found,
        /// the node stays out of the view but the caller still registers it.
        /// </summary>
        private void AddNodeToTreeView(object model, TreeNode node)
        {
            if (_treeView == null) return;
            if (model == null) return;
            if (node == null) return;

            if (model is MapModel)
            {
                var map = (MapModel) model;
                if (map.ParentFileModel != null)
                {
                    var pId = map.ParentFileModel.identifier;
                    var pnode = GetTreeNode(pId);
                    if (pnode == null)
                    {
                        var workSpaceIdentifier = map.workSpaceIdentifier;
                        var spaceNode = GetTreeNode(workSpaceIdentifier);
                        if (spaceNode == null) return;
                        spaceNode.Nodes.Add(node);
                    }
                    else
                    {
                        pnode.Nodes.Add(node);
                    }
                }
                else if (map.WorkSpaceModel != null)
                {
                    var pId = map.workSpaceIdentifier;
                    var pnode = GetTreeNode(pId);
                    if (pnode == null) return;
                    // The workspace node enters the view with its first top-level map only.
                    if (pnode.TreeView == null)
                        _treeView.Nodes.Add(pnode);
                    pnode.Nodes.Add(node);
                }
                else
                {
                    _treeView.Nodes.Add(node);
                    treeNodes.Add(node);
                }
            }
            else if (model is WorkSpaceModel)
            {
                // Workspace nodes are not put into the view here; the top-level map branch adds
                // them when needed.
                treeNodes.Add(node);
            }
        }

        private TreeNode GetTreeNode(string id)
        {
            if (_nodesTable.ContainsKey(id)) return _nodesTable[id];
            return null;
        }
    }
}
