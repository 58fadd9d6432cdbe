/*
 * Loads workspaces into the cloud tree by walking ChildFileModels depth-first from each
 * workspace's root map. Each map becomes one collapsed node with a context menu from the
 * CloudAfterlogin target. A map already in the map table is skipped, so a map reached twice is
 * shown once. Parents are registered before their children are visited, which lets each child find
 * its parent node by identifier; top-level maps go straight to the view's root.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Business.BusinessModel;
using Business.Enum;

namespace DralaTorAPP.Inner
{
    public class CloudTreeManager
    {
        private Font defNormalNodeFont = new Font("微软雅黑", 9f, FontStyle.Regular); //默认的字体
        private Font defFolderNodeFont = new Font("微软雅黑", 9, FontStyle.Regular); //默认的字体
        private int FolderTreeViewNodeImageIndex = 1;
        private int NormalTreeViewNodeClickImageIndex = 2;
        /// <summary>
        /// Never assigned, so unselected Item nodes use image index 0.
        /// </summary>
        private int NormalTreeViewNodeImageIndex;
        private TreeView _treeView;
        private CloudAfterlogin _target;
        private Dictionary<string, TreeNode> _nodesTable;
        private Dictionary<string, MapModel> _mapTable;

        public void LoadData(List<WorkSpaceModel> workSpaceModels)
        {
            if (workSpaceModels == null) return;
            foreach (var workSpaceModel in workSpaceModels) LoadData(workSpaceModel);
        }

        /// <summary>
        /// Only the root map is read here; the rest of the workspace is reached through its
        /// ChildFileModels.
        /// </summary>
        private void LoadData(WorkSpaceModel workSpaceModel)
        {
            if (workSpaceModel == null) return;
            var map = workSpaceModel.rootFileModel;
            LoadMapNode(map);
        }

        private void LoadMapNode(MapModel mapModel)
        {
            if (mapModel == null) return;
            // AddMap below always records the identifier, even when the node could not be
            // attached, so the identifier stays blocked until Clear.
            if (_mapTable.ContainsKey(mapModel.identifier)) return;
            var node = CreateNewNode(mapModel);
            node.Collapse();
            AddNodeToTreeView(mapModel, node);
            AddNodeToTable(mapModel.identifier, node);
            AddMap(mapModel);
            foreach (var childModel in mapModel.ChildFileModels) LoadMapNode(childModel);
        }

        public CloudTreeManager(CloudAfterlogin target, TreeView treeView)
        {
            _target = target;
            _treeView = treeView;
            _nodesTable = new Dictionary<string, TreeNode>();
            _mapTable = new Dictionary<string, MapModel>();
        }

        private TreeNode CreateNewNode(MapModel mapModel)
        {
            var node = new TreeNode();

            // Group maps show the folder image in both states, Item maps change image on
            // selection, and any other type keeps the TreeNode defaults.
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

            node.Text = mapModel.name;
            node.Tag = mapModel;
            // Each node gets its own menu, built for its map.
            node.ContextMenu = _target.CreateContextMenu(mapModel);
            return node;
        }

        private void AddNodeToTable(string mapId, TreeNode node)
        {
            if (node == null) return;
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

        private void AddNodeToTreeView(MapModel mapModel, TreeNode node)
        {
            if (_treeView == null) return;
            if (mapModel == null) return;
            if (node == null) return;

            if (mapModel.ParentFileModel == null)
            {
                _treeView.Nodes.Add(node);
                return;
            }

            var pId = mapModel.ParentFileModel.identifier;
            var pnode = GetTreeNode(pId);
            // A child whose parent node isn't registered stays out of the view, but LoadMapNode
            // still records it in both tables.
            if (pnode == null)
                return;
            pnode.Nodes.Add(node);
        }

        /// <summary>
        /// Returns null for a null node or for one whose Tag isn't a MapModel.
        /// </summary>
        public MapModel GetMapModel(TreeNode node)
        {
            if (node?.Tag is MapModel map)
                return map;
            return null;
        }

        private TreeNode GetTreeNode(string id)
        {
            if (_nodesTable.ContainsKey(id)) return _nodesTable[id];
            return null;
        }

        /// <summary>
        /// The tables are replaced with new ones, so the duplicate guard in LoadMapNode lets the
        /// same workspaces load again.
        /// </summary>
        public void Clear()
        {
            _treeView.Nodes.Clear();
            _nodesTable = new Dictionary<string, TreeNode>();
            _mapTable = new Dictionary<string, MapModel>();
        }
    }
}
