/*
 * Keeps the local file tree in step with map models. Maps are loaded depth-first from workspace
 * roots or guide-map lists, each parent registered before its children so they can find its node,
 * and the view expands as nodes are added. Two identifier tables, one for tree nodes and one for
 * models, back lookups, selection and text updates. A map is moved under a new parent by cloning
 * its node subtree, removing the original, re-registering the clone under the same identifiers and
 * remeasuring the map's page through the DralaTor target. CanDrag rejects drops into a node's own
 * subtree, and RecordProjectSortList saves the top-level order as workspace identifiers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Business;
using Business.BusinessModel;
using Business.Enum;
using Common;
using GraphicsLayoutHelper;
using Newtonsoft.Json.Serialization;

namespace DralaTorAPP.Inner
{
    public class FileTreeViewNodeMgr
    {
        /// <summary>
        /// Never assigned, so unselected Item nodes use image index 0.
        /// </summary>
        private int NormalTreeViewNodeImageIndex;
        private TreeView _treeView;
        private DralaTor _target;
        private Dictionary<string, TreeNode> _nodesTable;
        private Dictionary<string, MapModel> _mapTable;

        public void LoadData(List<WorkSpaceModel> workSpaceModels)
        {
            if (workSpaceModels == null) return;
            foreach (var workSpaceModel in workSpaceModels) LoadData(workSpaceModel);


        }

        /// <summary>
        /// The order follows the dictionary's enumeration, not the tree's.
        /// </summary>
        public List<MapModel> GetAllMapModels()
        {
            return _mapTable.Values.ToList();
        }

        private void LoadData(WorkSpaceModel workSpaceModel)
        {
            if (workSpaceModel == null) return;
            var map = workSpaceModel.rootFileModel;
            LoadMapNode(map);
        }

        /// <summary>
        /// Each model is loaded together with its children; any already loaded are skipped by
        /// LoadMapNode.
        /// </summary>
        public void LoadGuideMaps(List<MapModel> models)
        {
            foreach (var model in models)
            {
                LoadMapNode(model);
            }
        }

        public void LoadMapNode(MapModel mapModel)
        {
            if (mapModel == null) return;
            // A map that is already loaded is skipped, which also keeps a child reached twice from
            // appearing twice.
            if (_mapTable.ContainsKey(mapModel.identifier)) return;
            var node = CreateNewNode(mapModel);
            AddNodeToTreeView(mapModel, node);
            AddNodeToTable(mapModel.identifier, node);
            AddMap(mapModel);
            foreach (var childModel in mapModel.ChildFileModels) LoadMapNode(childModel);

        }

        private Font defNormalNodeFont = new Font("微软雅黑", 9f, FontStyle.Regular); //默认的字体
        private Font defFolderNodeFont = new Font("微软雅黑", 9, FontStyle.Regular); //默认的字体
        private int FolderTreeViewNodeImageIndex = 1;
        private int NormalTreeViewNodeClickImageIndex = 2;

        public FileTreeViewNodeMgr(DralaTor target, TreeView treeView)
        {
            _target = target;
            _treeView = treeView;
            _nodesTable = new Dictionary<string, TreeNode>();
            _mapTable = new Dictionary<string, MapModel>();
        }

        /// <summary>
        /// Group maps show the folder image in both states, Item maps change image on selection,
        /// and any other type keeps the TreeNode defaults.
        /// </summary>
        private TreeNode CreateNewNode(MapModel mapModel)
        {
            var node = new TreeNode();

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

            return node;
        }

        /// <summary>
        /// The node's descendants are registered too, so a cloned subtree replaces the nodes it was
        /// cloned from.
        /// </summary>
        public void AddNodeToTable(string mapId, TreeNode node)
        {
            if (node == null) return;
            if (!_nodesTable.ContainsKey(mapId))
                _nodesTable.Add(mapId, node);
            else
                _nodesTable[mapId] = node;
            // A new node from LoadMapNode has no children yet, so only cloned subtrees reach this
            // recursion; a child whose Tag isn't a MapModel is skipped together with its own
            // subtree.
            foreach (TreeNode child in node.Nodes)
                if (child.Tag is MapModel childMap) AddNodeToTable(childMap.identifier, child);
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
                // Adding a root expands the whole tree, while adding a child expands only its
                // parent.
                _treeView.ExpandAll();
                return;
            }

            var pId = mapModel.ParentFileModel.identifier;
            var pnode = GetTreeNode(pId);
            // A child whose parent isn't registered stays out of the view, but the caller still
            // registers it.
            if (pnode == null)
                return;
            pnode.Nodes.Add(node);
            pnode.Expand();
        }

        public void SetSelectNode(string mapId)
        {
            if (string.IsNullOrEmpty(mapId)) return;
            // An unknown id gives null, which clears the selection.
            _treeView.SelectedNode = GetTreeNode(mapId);
        }

        public MapModel GetMapModel(string id)
        {
            // Scans the keys linearly using ordinal string equality; a null id matches nothing, so
            // the method returns null.
            foreach (var mapId in _mapTable.Keys)
            {
                if (mapId.Equals(id))
                {
                    return _mapTable[mapId];
                }
            }

            return null;
        }

        public MapModel GetMapModel(TreeNode node)
        {
            if (node?.Tag is MapModel map)
                return map;
            return null;
        }

        public TreeNode GetTreeNode(string id)
        {
            if (_nodesTable.ContainsKey(id)) return _nodesTable[id];
            return null;
        }

        public TreeNode GetCurrSelectNode()
        {
            return _treeView.SelectedNode;
        }

        /// <summary>
        /// A node without a MapModel Tag counts as a non-folder.
        /// </summary>
        public bool IsFolderNode(TreeNode node)
        {
            var map = GetMapModel(node);
            if (map == null)
                return false;

            return map.fileType == MMMapType.Group;
        }

        public void Clear()
        {
            _treeView.Nodes.Clear();
            _nodesTable = new Dictionary<string, TreeNode>();
            _mapTable = new Dictionary<string, MapModel>();
        }

        /// <summary>
        /// 将子节点拖动到指定的节点下面
        /// </summary>
        /// <param name="targetMapModel"></param>
        /// <param name="childMaps"></param>
        public void DragChildMapsToParent(MapModel targetMapModel, List<MapModel> childMaps)
        {
            // The target node is looked up only once; any child without a registered node, or a
            // missing target, is skipped inside DragNodeToTarget.
            var targetNode = GetTreeNode(targetMapModel.identifier);
            foreach (var childMap in childMaps)
            {
                var mapNode = GetTreeNode(childMap.identifier);
                DragNodeToTarget(mapNode, targetNode);
            }
        }

        /// <summary>
        ///  拖动节点
        /// </summary>
        /// <param name="dragNode"></param>
        /// <param name="targetNode"></param>
        private void DragNodeToTarget(TreeNode dragNode, TreeNode targetNode)
        {
            if (dragNode == null || targetNode == null)
                return;

            // The clone is taken before removal; TreeNode.Clone copies the child nodes as well and
            // keeps the same Tag object, so the clone still points to the dragged model.
            var cloneNode = (TreeNode)dragNode.Clone();

            var dragMapModel = GetMapModel(dragNode);
            if (dragMapModel == null)
                return;
            var pageId = dragMapModel.identifier;

            // The node leaves the view first, then its identifier is taken out of both tables, and
            // then the clone and its map are registered under the same id.
            dragNode.Remove();

            // Removes the dragged identifier from both tables; the children's entries are
            // overwritten when the clone is registered.
            RemoveNode(dragNode);

            targetNode.Nodes.Add(cloneNode);
            targetNode.Expand();

            // The clone's descendants replace the detached originals in the table too.
            AddNodeToTable(pageId, cloneNode);
            // Puts the model back into the map table that RemoveNode cleared.
            AddMap(dragMapModel);

            // The page is fetched by the map's identifier, and its root node is remeasured and
            // laid out again only when both the page and its root exist.
            var pageGraphic = _target.MgrForPage.GetPage(pageId);

            if (pageGraphic?.RootNode != null)
            {
                pageGraphic.RootNode.MeasureNodeSize();
                pageGraphic.RootNode.RefreshInnerLayout();
            }
        }

        private void RemoveNode(TreeNode node)
        {
            // Finds this node's key with Equals. The loop breaks right after the removal because
            // enumerating a dictionary after it has been modified throws.
            foreach (var id in _nodesTable.Keys)
            {
                if (_nodesTable[id].Equals(node))
                {
                    RemoveNode(id);
                    break;
                }
            }
        }

        /// <summary>
        /// An identifier that is missing from either table is ignored.
        /// </summary>
        public void RemoveNode(string pageId)
        {
            if (_nodesTable.ContainsKey(pageId))
                _nodesTable.Remove(pageId);

            if (_mapTable.ContainsKey(pageId))
                _mapTable.Remove(pageId);
        }

        public void UpdateNodeText(MapModel mapModel)
        {
            var treeNode = GetTreeNode(mapModel.identifier);
            if (treeNode == null)
            {
                return;
            }

            treeNode.Text = mapModel.name;
        }

        /// <summary>
        /// Rejects a drop onto the node itself or onto one of its descendants, which would make the
        /// node its own ancestor.
        /// </summary>
        public bool CanDrag(TreeNode dragNode, TreeNode targetNode)
        {
            if (dragNode == targetNode)
                return false;

            if (IsContains(dragNode, targetNode))
                return false;

            return true;
        }

        /// <summary>
        /// Returns true as soon as the view holds any top-level node.
        /// </summary>
        public bool HasProjectNode()
        {
            if (_treeView == null)
                return false;
            if (_treeView.Nodes.Count == 0)
                return false;

            return true;
        }

        /// <summary>
        /// Searches dragNode's subtree depth-first, checking direct children before recursing into
        /// them.
        /// </summary>
        private bool IsContains(TreeNode dragNode, TreeNode targetNode)
        {
            if (dragNode.Nodes.Contains(targetNode))
                return true;

            foreach (TreeNode node in dragNode.Nodes)
            {
                if (IsContains(node, targetNode))
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Walks the top-level nodes in display order; a node whose Tag isn't a MapModel, or whose
        /// map has no workspace, is left out of the list passed to ConfigHelper.
        /// </summary>
        public void RecordProjectSortList()
        {
            List<string> projectIdList = new List<string>();

            foreach (TreeNode projectNode in _treeView.Nodes)
            {
                if (projectNode.Tag is MapModel mapModel)
                {
                    WorkSpaceModel projectModel = mapModel.WorkSpaceModel;

                    if (projectModel != null)
                    {
                        projectIdList.Add(projectModel.identifier);
                    }
                }
            }

            ConfigHelper.UpdateSortedProjectIdList(projectIdList);
        }
    }
}
