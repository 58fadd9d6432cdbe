/*
 * Keeps a mind-map node tree in memory in step with its database rows and image files. Each node
 * carries paired lists: model objects and their identifiers, one pair for all children, one for
 * the left side and one for the right side. Most edits here change both lists of a pair together,
 * then save through a NodeTableDal that is created fresh for each call with the stored database
 * type. Loading starts at a map's root and walks subNodeIdentifiers downward, while copying,
 * saving, deleting, searching and map collection recurse through SubNodeModels. Single-node saves
 * run on a pool thread that callers cannot await, and many methods publish failures on the shared
 * SendExceptionEvent before rethrowing them, swallowing them or returning an empty result.
 */
using Business.BusinessModel.Extension;
using Business.BusinessModel.Model;
using Business.Enum;
using Business.JsonData;
using Business.Model;
using DAL;
using Entity;
using Infrastucture;
using Infrastucture.EventNames;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Business.BusinessModel.Repository
{
    public class NodeRepository : BaseRepository<NodeModel>, IDisposable
    {
        /// <summary>
        /// The base class is given default(DatabaseType), and the argument is stored in
        /// _databaseType afterwards. Every DAL and transaction object created in this class is
        /// built from _databaseType.
        /// </summary>
        public NodeRepository(DatabaseType database) : base(default(DatabaseType))
        {
            _databaseType = database;
        }

        /// <summary>
        /// Starts deleting obj and its whole subtree on a pool thread. Because the method is async
        /// void, the caller returns at the first await and can neither wait for the work nor see
        /// its errors. An exception escaping the transaction surfaces at the await and is published
        /// instead of being passed on.
        /// </summary>
        public async override void DeleteByRecursion(NodeModel obj)
        {
            try
            {
                await Task.Run(() =>
                {
                    // The parent's identifier list is edited and the rows are deleted inside one
                    // transaction scope.
                    new TransactionManager(_databaseType).ExecuteTransaction(() =>
                    {
                        // A root or detached node has no parent, so only rows are deleted. The
                        // parent's identifier list changes in memory only, and nothing here saves
                        // the parent row.
                        if (obj.ParentNodeModel != null)
                        {
                            obj.ParentNodeModel.subNodeIdentifiers.Remove(obj.identifier);
                        }
                        RemoveData(obj);
                    });
                });
            }
            catch (Exception ex)
            {
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<SendExceptionEvent>().Publish(ex);
            }
        }

        /// <summary>
        /// Deletes this node first, then its children depth-first.
        /// </summary>
        private void RemoveData(NodeModel obj)
        {
            Delete(obj);
            foreach (var item in obj.SubNodeModels)
            {
                RemoveData(item);
            }
        }

        /// <summary>
        /// Deletes node rows through DeleteByFile, keyed by the map's identifier. This method does
        /// not call DeleteImage, so image files are not removed here.
        /// </summary>
        public void DeleteNodeByMap(MapModel mapModel)
        {
            NodeTableDal nodeTableDal = new NodeTableDal(_databaseType);
            nodeTableDal.DeleteByFile(mapModel.identifier);
        }

        public override List<NodeModel> GetAll()
        {
            try
            {
                // This method links nothing: the converted models get no parent, child or map
                // links here. Any failure is published and an empty list is returned, so an error
                // and an empty table look the same to the caller.
                return new NodeTableDal(_databaseType).GetAll().ToList().ToModelList();
            }
            catch (Exception ex)
            {
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<SendExceptionEvent>().Publish(ex);
                return new List<NodeModel>();
            }
        }

        /// <summary>
        /// Nodes whose CanSave is false are skipped. The image file is written synchronously on the
        /// caller's thread, and only then is the row write started on a pool thread. Since the
        /// method is async void, the caller continues before the row is stored.
        /// </summary>
        public async override void SaveToDatabase(NodeModel obj)
        {
            if (!obj.CanSave) return;
            SaveImage(obj);
            await SaveToDatabaseAsync(obj);
        }
        private async Task SaveToDatabaseAsync(NodeModel obj)
        {
            try
            {
                // Conversion with ToTable and the save both happen on the pool thread, so they
                // read the node as it is when the task runs, which is not necessarily how it was
                // when SaveToDatabase was called.
                await Task.Run(() =>
                {
                    var nodeTable = obj.ToTable();
                    new NodeTableDal(_databaseType).Save(nodeTable);
                });
            }
            catch (Exception ex)
            {
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<SendExceptionEvent>().Publish(ex);
            }

        }

        /// <summary>
        /// Writes contentImage as a .png named by the node identifier under a fixed subfolder of
        /// the roaming application-data folder, creating that folder when needed. Only Image nodes
        /// that have image bytes are written.
        /// </summary>
        private void SaveImage(NodeModel obj)
        {
            try
            {
                if (obj.nodeType == Enum.MMNodeType.Image && obj.contentImage != null)
                {
                    string appdataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                    string folderName = "DralaTorAPP\\DralaTor\\1.0.0.0\\Images";
                    string fileName = obj.identifier + ".png";

                    // 文件夹不存在则创建
                    if (!Directory.Exists(appdataPath + "\\" + folderName))
                        Directory.CreateDirectory(appdataPath + "\\" + folderName);
                    //文件路径
                    string saveImagePath = Path.Combine(appdataPath + "\\" + folderName, fileName);
                    // An existing file is never overwritten, so after a later change to
                    // contentImage under the same identifier, the first file stays on disk.
                    if (!File.Exists(saveImagePath))
                        File.WriteAllBytes(saveImagePath, obj.contentImage);
                }
            }
            catch (Exception ex)
            {
                // Any folder, path or write failure ends the method silently, so the row save in
                // SaveToDatabase still runs.
                return;
            }
        }

        /// <summary>
        /// Saves the node, then its subtree in pre-order. A node whose CanSave is false stops the
        /// walk for its whole subtree: with a savable root R whose unsavable child A has a child B,
        /// only R is saved. Each row write is started without waiting, so rows may be stored in any
        /// order.
        /// </summary>
        public void SaveData(NodeModel obj)
        {
            if (!obj.CanSave) return;
            SaveToDatabase(obj);
            if (obj.SubNodeModels == null || obj.SubNodeModels.Count <= 0)
                return;
            foreach (var subnode in obj.SubNodeModels)
            {
                SaveData(subnode);
            }
        }

        /// <summary>
        /// The row is deleted before the image file, on the caller's thread, so the delete belongs
        /// to the caller's transaction. A failure is published and passed on, so the transaction
        /// rolls back.
        /// </summary>
        private void Delete(NodeModel nodeModel)
        {
            try
            {
                NodeTableDal nodeTableDal = new NodeTableDal(_databaseType);
                nodeTableDal.Delete(nodeModel.identifier);
            }
            catch (Exception ex)
            {
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<SendExceptionEvent>().Publish(ex);
                throw;
            }
            // Reached only when the row delete succeeded. DeleteImage swallows its own errors, so
            // a file problem never rolls back the transaction.
            DeleteImage(nodeModel);
        }
        #region 通过图片
        /// <summary>
        /// Only Image nodes have a file. Its path comes from LocalConfigHelper.GetImageNodeResFile,
        /// and any failure while checking for or deleting the file is ignored.
        /// </summary>
        public void DeleteImage(NodeModel nodeModel)
        {
            if (nodeModel.nodeType == Enum.MMNodeType.Image)
            {
                try
                {
                    string fileName = LocalConfigHelper.GetImageNodeResFile(nodeModel.identifier);
                    if (File.Exists(fileName))
                    {
                        File.Delete(fileName);
                    }
                }
                catch (Exception ex)
                {
                    return;
                }
            }
        }
        #endregion

        #region 复制节点及相关子级

        /// <summary>
        /// Builds a deep copy of the node and its subtree with fresh identifiers, optionally saving
        /// every copy. Children are copied first and, when saveToDatabase is set, saved inside
        /// their own recursive call, so each child's save starts before its parent's. An exception
        /// is published and rethrown at every level it passes through: a failure while copying a
        /// grandchild is published three times, by the grandchild, the child and the top call.
        /// </summary>
        public NodeModel CopyNodeModel(NodeModel source, bool saveToDatabase)
        {
            try
            {
                NodeModel copyNode = new NodeModel();
                // Keeps the first ancestor of a copy chain. Copying A, which has no
                // sourceIdentifier, gives B with A's identifier; copying B gives C, whose
                // sourceIdentifier is still A's identifier.
                if (!string.IsNullOrEmpty(source.sourceIdentifier))
                    copyNode.sourceIdentifier = source.sourceIdentifier;
                else
                    copyNode.sourceIdentifier = source.identifier;

                copyNode.mapIdentifier = source.mapIdentifier;
                copyNode.identifier = Guid.NewGuid().ToString();
                copyNode.nodeType = source.nodeType;
                copyNode.nodeString = source.nodeString;
                copyNode.fontname = source.fontname;
                copyNode.fontsize = source.fontsize;
                copyNode.fontstyle = source.fontstyle;
                copyNode.textColor = source.textColor;
                copyNode.contentColor = source.contentColor;
                copyNode.borderColor = source.borderColor;
                copyNode.imageSize = source.imageSize;
                copyNode.alignment = source.alignment;
                // contentImage is a byte array, so the copy refers to the same array as the
                // source.
                copyNode.contentImage = source.contentImage;
                copyNode.hideSubNode = source.hideSubNode;
                copyNode.customContentWidth = source.customContentWidth;
                copyNode.MapModel = source.MapModel;
                // The FormulaModels list is assigned, not rebuilt, so the copy and the source
                // share one list instance. CopyFormulaModels produces separate formula objects.
                copyNode.FormulaModels = source.FormulaModels;


                if (source.contentImage != null)
                {
                    copyNode.contentImage = source.contentImage;
                }
                // The block runs when either the child models or the stored identifiers are
                // non-empty. When only identifiers exist, no copies are made, because copying
                // reads SubNodeModels only, and the copy ends up with empty child and identifier
                // lists.
                if (source.SubNodeModels.Count > 0 || (source.subNodeIdentifiers != null && source.subNodeIdentifiers.Any()))
                {
                    List<NodeModel> subNodeModels = new List<NodeModel>();
                    List<string> subNodeIdentifiers = new List<string>();
                    // Copies are appended in the same order as source.SubNodeModels. The side
                    // mapping below relies on this: position i in the source list matches position
                    // i in subNodeModels.
                    foreach (var item in source.SubNodeModels)
                    {
                        NodeModel temp = CopyNodeModel(item, saveToDatabase);
                        temp.parentIdentifier = copyNode.identifier;
                        temp.ParentNodeModel = copyNode;
                        subNodeModels.Add(temp);
                        subNodeIdentifiers.Add(temp.identifier);
                    }
                    if (source.leftNodeIDs != null && source.leftNodeIDs.Count > 0)
                    {
                        List<string> newLefts = new List<string>();
                        List<NodeModel> leftModels = new List<NodeModel>();
                        foreach (string identifier in source.leftNodeIDs)
                        {
                            int index = source.SubNodeModels.FindIndex(p => p.identifier.Equals(identifier));
                            // Example: source children [x, y, z] with leftNodeIDs [z]. FindIndex
                            // gives 2, so the new left identifier is subNodeModels[2].identifier
                            // and that copy joins LeftNodeModels. An identifier that is not among
                            // the source children gets a fresh GUID that matches no copy, so it
                            // appears in leftNodeIDs with no model.
                            string newIdentifier = index >= 0 && index < subNodeModels.Count ? subNodeModels[index].identifier : Guid.NewGuid().ToString();
                            newLefts.Add(newIdentifier);
                            foreach (var item in subNodeModels)
                            {
                                if (item.identifier.Equals(newIdentifier))
                                {
                                    leftModels.Add(item);
                                    break;
                                }
                            }
                        }
                        copyNode.leftNodeIDs = newLefts;
                        copyNode.LeftNodeModels = leftModels;
                    }

                    // Same positional mapping as the left side.
                    if (source.rightNodeIDs != null && source.rightNodeIDs.Count > 0)
                    {
                        List<string> newRights = new List<string>();
                        List<NodeModel> rightModels = new List<NodeModel>();
                        foreach (string identifier in source.rightNodeIDs)
                        {
                            int index = source.SubNodeModels.FindIndex(p => p.identifier.Equals(identifier));
                            string newIdentifier = index >= 0 && index < subNodeModels.Count ? subNodeModels[index].identifier : Guid.NewGuid().ToString();
                            newRights.Add(newIdentifier);
                            foreach (var item in subNodeModels)
                            {
                                if (item.identifier.Equals(newIdentifier))
                                {
                                    rightModels.Add(item);
                                    break;
                                }
                            }
                        }
                        copyNode.rightNodeIDs = newRights;
                        copyNode.RightNodeModels = rightModels;
                    }
                    // These are assigned only inside this block, so a source without children
                    // leaves the copy's lists as a new NodeModel has them.
                    copyNode.subNodeIdentifiers = subNodeIdentifiers;
                    copyNode.SubNodeModels = subNodeModels;
                }
                if (source.ContentMapModels != null && source.ContentMapModels.Count > 0)
                {
                    List<MapModel> contentMapModels = new List<MapModel>();
                    List<string> contentMapIdentifiers = new List<string>();
                    foreach (var item in source.ContentMapModels)
                    {
                        // Each attached content map is copied through a new MapRepository with the
                        // same database type, and the saveToDatabase flag is passed on. Each
                        // copied map points back at the new node through sourceNodeModel.
                        MapRepository mapRepository = new MapRepository(_databaseType);
                        MapModel temp = mapRepository.CopyMapModel(item, saveToDatabase);
                        contentMapModels.Add(temp);
                        contentMapIdentifiers.Add(temp.identifier);
                        temp.sourceNodeModel = copyNode;
                    }
                    copyNode.ContentMapModels = contentMapModels;
                    copyNode.contentMapIdentifiers = contentMapIdentifiers;
                }

                // The copy itself is saved after all its children and content maps have been
                // copied. The save is started and not awaited.
                if (saveToDatabase)
                    SaveToDatabase(copyNode);
                return copyNode;
            }
            catch (Exception ex)
            {
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<SendExceptionEvent>().Publish(ex);
                throw;
            }

        }

        /// <summary>
        /// Collects the content maps of the node and all its descendants in pre-order, so a node's
        /// own maps come before those of its children. A null node yields an empty list.
        /// </summary>
        public List<MapModel> GetAllChildMapModels(NodeModel node)
        {
            List<MapModel> mapModels = new List<MapModel>();
            if (node == null)
            {
                return mapModels;
            }
            if (node.ContentMapModels != null && node.ContentMapModels.Count > 0)
            {
                mapModels.AddRange(node.ContentMapModels);
            }
            foreach (var item in node.SubNodeModels)
            {
                mapModels.AddRange(GetAllChildMapModels(item));
            }
            return mapModels;
        }

        /// <summary>
        /// Follows the same pre-order walk as GetAllChildMapModels but returns
        /// contentMapIdentifiers, and it has no null check on the node. The identifiers are read
        /// only when ContentMapModels is non-empty, so a node with identifiers but no loaded map
        /// models adds nothing.
        /// </summary>
        public List<string> GetAllChildMapModelIds(NodeModel node)
        {
            List<string> mapModels = new List<string>();
            if (node.ContentMapModels != null && node.ContentMapModels.Count > 0)
            {
                mapModels.AddRange(node.contentMapIdentifiers);
            }
            foreach (var item in node.SubNodeModels)
            {
                mapModels.AddRange(GetAllChildMapModelIds(item));
            }
            return mapModels;
        }
        #endregion

        #region

        /// <summary>
        /// Reads one row and converts it. This method sets no parent, child or map links.
        /// </summary>
        public override NodeModel GetModel(string identifier)
        {
            var nodeTable = new NodeTableDal(_databaseType).GetModel(identifier);
            return nodeTable.ToModel();
        }

        /// <summary>
        /// The batch save runs synchronously on the caller's thread with no error handling. Unlike
        /// the single-node save, it writes no image files and ignores CanSave.
        /// </summary>
        public override void SaveToDatabase(List<NodeModel> list)
        {
            var nodeTableList = list.ToTableList();
            new NodeTableDal(_databaseType).Save(nodeTableList);
        }

        /// <summary>
        /// The result follows the order of idlist, not the order in which rows come back from the
        /// DAL. Identifiers with no row are skipped, and an identifier listed twice yields two
        /// separate models converted from the same entity. Each lookup scans the whole fetched
        /// list, so the cost grows with the product of the two list sizes.
        /// </summary>
        public override List<NodeModel> GetListByIdList(List<string> idlist)
        {
            NodeTableDal nodeTableDal = new NodeTableDal(_databaseType);
            List<NodeModel> nodeModels = new List<NodeModel>();

            var list = nodeTableDal.GetListByIdList(idlist);
            foreach (var id in idlist)
            {
                var entity = list.FirstOrDefault(p => p.identifier == id);
                if (entity != null)
                {
                    nodeModels.Add(entity.ToModel());
                }
            }

            return nodeModels;
        }

        /// <summary>
        /// Recursively loads the subtree under parentModel. Each child is linked to its parent and
        /// the parent's MapModel, and its own subtree is loaded before the level is appended. The
        /// level is added to parentModel.SubNodeModels and to the flat list only at the end.
        /// Example: root R has children A and B, and A has child C. The list grows from [R] to [R,
        /// C], then to [R, C, A, B].
        /// </summary>
        private void GetListByIdList(List<string> idlist, List<NodeModel> list, NodeModel parentModel, MapModel mapModel)
        {
            var subNodeModels = GetListByIdList(idlist);
            foreach (var subNodeModel in subNodeModels)
            {
                subNodeModel.ParentNodeModel = parentModel;
                subNodeModel.MapModel = parentModel.MapModel;
                if (subNodeModel.subNodeIdentifiers.Any())
                {
                    GetListByIdList(subNodeModel.subNodeIdentifiers, list, subNodeModel, mapModel);
                }
                // The side lists are filled by a separate database read. LeftNodeModels and
                // RightNodeModels therefore hold different object instances from those in
                // SubNodeModels, and those instances get no parent or map links here.
                // ConfigLeftAndRightModel rebuilds the side lists from SubNodeModels.
                if (subNodeModel.leftNodeIDs.Any())
                {
                    var llist = GetListByIdList(subNodeModel.leftNodeIDs);
                    subNodeModel.LeftNodeModels.AddRange(llist);
                }
                if (subNodeModel.rightNodeIDs.Any())
                {
                    var rlist = GetListByIdList(subNodeModel.rightNodeIDs);
                    subNodeModel.RightNodeModels.AddRange(rlist);
                }
                // Content maps are not read from the database. They are matched by identifier
                // against the ChildFileModels of the map passed to GetNodeModelsByMap, the same
                // map at every level, and an identifier with no match is dropped.
                if (subNodeModel.contentMapIdentifiers != null && subNodeModel.contentMapIdentifiers.Count > 0)
                {
                    foreach (var item in subNodeModel.contentMapIdentifiers)
                    {
                        //匹配当前节点映射内容映射
                        foreach (var mapm in mapModel.ChildFileModels)
                        {
                            if (mapm.identifier.Equals(item))
                            {
                                subNodeModel.ContentMapModels.Add(mapm);
                                break;
                            }
                        }
                    }
                }
            }

            parentModel.SubNodeModels.AddRange(subNodeModels);
            list.AddRange(subNodeModels);
        }

        /// <summary>
        /// Copies only the appearance fields into a new node with a fresh identifier. No children,
        /// sides, content maps, formulas, parent, map or sourceIdentifier are carried over, and
        /// nothing is saved. The image array is shared with the original.
        /// </summary>
        public NodeModel CopySelf(NodeModel nodeModel)
        {
            NodeModel copyNode = new NodeModel();
            copyNode.identifier = Guid.NewGuid().ToString();
            copyNode.nodeType = nodeModel.nodeType;
            copyNode.nodeString = nodeModel.nodeString;
            copyNode.fontname = nodeModel.fontname;
            copyNode.fontsize = nodeModel.fontsize;
            copyNode.fontstyle = nodeModel.fontstyle;
            copyNode.textColor = nodeModel.textColor;
            copyNode.contentColor = nodeModel.contentColor;
            copyNode.borderColor = nodeModel.borderColor;
            copyNode.imageSize = nodeModel.imageSize;
            copyNode.alignment = nodeModel.alignment;
            copyNode.customContentWidth = nodeModel.customContentWidth;
            if (nodeModel.contentImage != null)
            {
                copyNode.contentImage = nodeModel.contentImage;
            }
            return copyNode;
        }


        #endregion

        #region 节点SubNodeModel删除及添加

        /// <summary>
        /// 将节点从其父节点下移除，同时从其左右侧集合中移除
        /// </summary>
        /// <param name="subModel"></param>
        /// <param name="source"></param>
        private void DeleteSubModel(NodeModel subModel, NodeModel source)
        {
            try
            {
                // A null parent makes the whole call a no-op, and no row is deleted.
                if (source != null)
                {
                    // The child is taken off the right side first, and the left side is checked
                    // only if it is absent there. A child listed on both sides therefore loses
                    // only its right entry.
                    if (source.RightNodeModels.Contains(subModel))
                    {
                        source.RightNodeModels.Remove(subModel);
                        source.rightNodeIDs.Remove(subModel.identifier);
                    }
                    else if (source.LeftNodeModels.Contains(subModel))
                    {
                        source.LeftNodeModels.Remove(subModel);
                        source.leftNodeIDs.Remove(subModel.identifier);
                    }
                    if (source.SubNodeModels.Contains(subModel))
                    {
                        source.SubNodeModels.Remove(subModel);
                        source.subNodeIdentifiers.Remove(subModel.identifier);
                    }
                    // DeleteByRecursion is async void, so this call returns once its background
                    // transaction has started, and the parent save below is issued without waiting
                    // for the deletes. If subModel.ParentNodeModel is source, the identifier
                    // removal there finds nothing left to remove.
                    DeleteByRecursion(subModel);
                    SaveToDatabase(source);
                }
            }
            catch (Exception ex)
            {
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<SendExceptionEvent>().Publish(ex);
                throw;
            }
        }


        /// <summary>
        /// parentNodeModel is the node whose lists lose preDeleteModel. preDeleteModel and its
        /// whole subtree are deleted from the database.
        /// </summary>
        public void Delete(NodeModel parentNodeModel, NodeModel preDeleteModel)
        {
            DeleteSubModel(preDeleteModel, parentNodeModel);
        }

        /// <summary>
        /// Appends the child with the side chosen automatically, and saves both nodes.
        /// </summary>
        public void AddSubModel(NodeModel subModel, NodeModel source)
        {
            AddSubModel(subModel, null, source);
        }

        /// <summary>
        /// Same as the full overload, with saveData set to true.
        /// </summary>
        public void AddSubModel(NodeModel subModel, NodeIndex nodeIndex, NodeModel source)
        {
            AddSubModel(subModel, nodeIndex, true, source);
        }

        /// <summary>
        /// Attaches subModel under source at the positions given in nodeIndex, or at the end with
        /// an automatic side when nodeIndex is null, then points the child at source and its map.
        /// When saveData is true, the child's whole subtree is saved and then source; when false,
        /// nothing is written here. Exceptions are published and rethrown.
        /// </summary>
        public void AddSubModel(NodeModel subModel, NodeIndex nodeIndex, bool saveData, NodeModel source)
        {
            try
            {
                // A child still listed under another parent is detached first. RemoveSubModel
                // saves both the child and the old parent at that point, whatever saveData says.
                if (subModel.ParentNodeModel != null)
                {
                    if (subModel.ParentNodeModel.SubNodeModels != null && subModel.ParentNodeModel.SubNodeModels.Contains(subModel))
                    {
                        NodeModel parentNodeModel = subModel.ParentNodeModel;
                        RemoveSubModel(subModel, parentNodeModel);
                    }
                }

                // Side lists are created in pairs, so each model list and its identifier list
                // start at the same length.
                if (source.LeftNodeModels == null)
                {
                    source.LeftNodeModels = new List<NodeModel>();
                    source.leftNodeIDs = new List<string>();
                }
                if (source.RightNodeModels == null)
                {
                    source.RightNodeModels = new List<NodeModel>();
                    source.rightNodeIDs = new List<string>();
                }

                if (nodeIndex != null)
                {
                    int totalIndex = nodeIndex.TotalIndex;
                    int leftIndex = nodeIndex.LeftIndex;
                    int rightIndex = nodeIndex.RightIndex;
                    // A negative value skips that list. TotalIndex places the child among all
                    // children, and an index at or past the end appends, so TotalIndex 5 on three
                    // children adds it as the fourth. A negative TotalIndex leaves the child out
                    // of SubNodeModels, though it can still join a side.
                    if (totalIndex >= 0)
                    {
                        if (totalIndex < source.SubNodeModels.Count)
                        {
                            source.SubNodeModels.Insert(totalIndex, subModel);
                            source.subNodeIdentifiers.Insert(totalIndex, subModel.identifier);
                        }
                        else
                        {
                            source.SubNodeModels.Add(subModel);
                            source.subNodeIdentifiers.Add(subModel.identifier);
                        }
                    }
                    // LeftIndex wins over RightIndex: the right side is used only when LeftIndex
                    // is negative, so the child never joins both sides here.
                    if (leftIndex >= 0)
                    {
                        if (source.LeftNodeModels == null)
                        {
                            source.LeftNodeModels = new List<NodeModel>();
                            source.leftNodeIDs = new List<string>();
                        }
                        if (source.LeftNodeModels.Count > leftIndex)
                        {
                            source.LeftNodeModels.Insert(leftIndex, subModel);
                            source.leftNodeIDs.Insert(leftIndex, subModel.identifier);
                        }
                        else
                        {
                            source.LeftNodeModels.Add(subModel);
                            source.leftNodeIDs.Add(subModel.identifier);
                        }
                    }
                    else if (rightIndex >= 0)
                    {
                        if (source.RightNodeModels == null)
                        {
                            source.RightNodeModels = new List<NodeModel>();
                            source.rightNodeIDs = new List<string>();
                        }
                        if (source.RightNodeModels.Count > rightIndex)
                        {
                            source.RightNodeModels.Insert(rightIndex, subModel);
                            source.rightNodeIDs.Insert(rightIndex, subModel.identifier);
                        }
                        else
                        {
                            source.RightNodeModels.Add(subModel);
                            source.rightNodeIDs.Add(subModel.identifier);
                        }
                    }
                }
                else
                {
                    source.SubNodeModels.Add(subModel);
                    source.subNodeIdentifiers.Add(subModel.identifier);
                    // Balance rule: the child goes left only when the right side has at least two
                    // identifiers and more than the left. With right 2 and left 1 it goes left;
                    // with right 1 and left 0, or right 2 and left 2, it goes right.
                    if (source.rightNodeIDs.Count >= 2 && source.rightNodeIDs.Count > source.leftNodeIDs.Count)
                    {
                        source.leftNodeIDs.Add(subModel.identifier);
                        source.LeftNodeModels.Add(subModel);
                    }
                    else
                    {
                        source.rightNodeIDs.Add(subModel.identifier);
                        source.RightNodeModels.Add(subModel);
                    }
                }
                // Links are set after placement, so a child moved from another map takes on
                // source's map identifier and map object.
                subModel.parentIdentifier = source.identifier;
                subModel.mapIdentifier = source.mapIdentifier;
                subModel.ParentNodeModel = source;
                subModel.MapModel = source.MapModel;
                // Saving of the subtree starts before the save of source, but each row write runs
                // on its own pool task and is not awaited.
                if (saveData)
                {
                    SaveData(subModel);
                    SaveToDatabase(source);
                }
            }
            catch (Exception ex)
            {
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<SendExceptionEvent>().Publish(ex);
                throw;
            }

        }



        /// <summary>
        /// Detaches the child from source's lists and saves both nodes; no rows are deleted. The
        /// child's parentIdentifier and ParentNodeModel are left as they are.
        /// </summary>
        public void RemoveSubModel(NodeModel subModel, NodeModel source)
        {
            try
            {
                source.SubNodeModels.Remove(subModel);
                source.subNodeIdentifiers.Remove(subModel.identifier);
                // As in DeleteSubModel, right is checked before left and only one side is cleared.
                // source must have non-null side lists.
                if (source.RightNodeModels.Contains(subModel))
                {
                    source.RightNodeModels.Remove(subModel);
                    source.rightNodeIDs.Remove(subModel.identifier);
                }
                else if (source.LeftNodeModels.Contains(subModel))
                {
                    source.LeftNodeModels.Remove(subModel);
                    source.leftNodeIDs.Remove(subModel.identifier);
                }
                SaveToDatabase(subModel);
                SaveToDatabase(source);
            }
            catch (Exception ex)
            {
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<SendExceptionEvent>().Publish(ex);
                throw;
            }
        }
        #endregion

        #region 节点SubnodeModel，删除与添加
        /// <summary>
        /// Reorders or reparents source under parentModel.
        /// </summary>
        public void MoveToParentModel(NodeModel parentModel, NodeIndex nodeIndex, bool saveData, NodeModel source)
        {
            try
            {
                // For a new parent, parentIdentifier is set before RemoveSubModel runs, so the
                // child saved there already carries the new identifier. source.ParentNodeModel
                // must be non-null at this point. The old parent is saved by RemoveSubModel and
                // once more on the next line.
                if (source.ParentNodeModel != parentModel)
                {
                    source.parentIdentifier = parentModel.identifier;
                    RemoveSubModel(source, source.ParentNodeModel);
                    SaveToDatabase(source.ParentNodeModel);
                    source.ParentNodeModel = parentModel;
                }

                if (parentModel.SubNodeModels == null)
                {
                    parentModel.SubNodeModels = new List<NodeModel>();
                }
                if (parentModel.subNodeIdentifiers == null)
                {
                    parentModel.subNodeIdentifiers = new List<string>();
                }
                // Removing source from parentModel's lists first makes a reorder under the same
                // parent work. Example: children [a, b, c] with a moved to TotalIndex 2 become [b,
                // c] and then [b, c, a]. Removing from a list that lacks the item does nothing.
                parentModel.SubNodeModels.Remove(source);
                parentModel.subNodeIdentifiers.Remove(source.identifier);

                if (parentModel.leftNodeIDs != null && parentModel.leftNodeIDs.Contains(source.identifier))
                {
                    parentModel.leftNodeIDs.Remove(source.identifier);
                    parentModel.LeftNodeModels.Remove(source);
                }
                if (parentModel.rightNodeIDs != null && parentModel.rightNodeIDs.Contains(source.identifier))
                {
                    parentModel.rightNodeIDs.Remove(source.identifier);
                    parentModel.RightNodeModels.Remove(source);
                }
                // Unlike AddSubModel, LeftIndex and RightIndex are applied independently here, so
                // when both are non-negative the child is placed on both sides. Indexes at or past
                // the end append.
                if (nodeIndex != null)
                {
                    if (nodeIndex.TotalIndex >= 0)
                    {
                        if (nodeIndex.TotalIndex < parentModel.SubNodeModels.Count)
                        {
                            parentModel.SubNodeModels.Insert(nodeIndex.TotalIndex, source);
                            parentModel.subNodeIdentifiers.Insert(nodeIndex.TotalIndex, source.identifier);
                        }
                        else
                        {
                            parentModel.SubNodeModels.Add(source);
                            parentModel.subNodeIdentifiers.Add(source.identifier);
                        }
                    }
                    if (nodeIndex.LeftIndex >= 0)
                    {
                        if (nodeIndex.LeftIndex < parentModel.LeftNodeModels.Count)
                        {
                            parentModel.LeftNodeModels.Insert(nodeIndex.LeftIndex, source);
                            parentModel.leftNodeIDs.Insert(nodeIndex.LeftIndex, source.identifier);
                        }
                        else
                        {
                            parentModel.LeftNodeModels.Add(source);
                            parentModel.leftNodeIDs.Add(source.identifier);
                        }
                    }
                    if (nodeIndex.RightIndex >= 0)
                    {
                        if (nodeIndex.RightIndex < parentModel.RightNodeModels.Count)
                        {
                            parentModel.RightNodeModels.Insert(nodeIndex.RightIndex, source);
                            parentModel.rightNodeIDs.Insert(nodeIndex.RightIndex, source.identifier);
                        }
                        else
                        {
                            parentModel.RightNodeModels.Add(source);
                            parentModel.rightNodeIDs.Add(source.identifier);
                        }
                    }
                }
                else
                {
                    parentModel.SubNodeModels.Add(source);
                    parentModel.subNodeIdentifiers.Add(source.identifier);
                    // Same balance rule as AddSubModel, but counted on the model lists rather than
                    // the identifier lists. Unlike AddSubModel, this method does not update
                    // mapIdentifier or MapModel.
                    if (parentModel.RightNodeModels.Count >= 2 && parentModel.RightNodeModels.Count > parentModel.LeftNodeModels.Count)
                    {
                        parentModel.LeftNodeModels.Add(source);
                        parentModel.leftNodeIDs.Add(source.identifier);
                    }
                    else
                    {
                        parentModel.RightNodeModels.Add(source);
                        parentModel.rightNodeIDs.Add(source.identifier);
                    }
                }
                // With saveData false, nothing is written for the new parent or for source here. A
                // change of parent has already saved the old parent and source through
                // RemoveSubModel.
                if (saveData)
                {
                    SaveToDatabase(parentModel);
                    SaveToDatabase(source);
                }
            }
            catch (Exception ex)
            {
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<SendExceptionEvent>().Publish(ex);
                throw;
            }
        }
        #endregion

        #region 节点添加移除 查找映射内容

        /// <summary>
        /// Both lists are created only when the identifier list is null, so ContentMapModels is
        /// expected to exist whenever contentMapIdentifiers does. Duplicates are not checked, so
        /// adding the same map twice lists it twice. The map is linked back to source, and source
        /// is saved.
        /// </summary>
        public void AddContentMapModel(MapModel contentMapModel, NodeModel source)
        {
            if (source.contentMapIdentifiers == null)
            {
                source.contentMapIdentifiers = new List<string>();
                source.ContentMapModels = new List<MapModel>();
            }
            source.contentMapIdentifiers.Add(contentMapModel.identifier);
            source.ContentMapModels.Add(contentMapModel);
            contentMapModel.sourceNodeModel = source;
            SaveToDatabase(source);
        }

        /// <summary>
        /// Removes the map only when its identifier is listed, and saves nothing, so the caller has
        /// to persist source. The map's sourceNodeModel link is left as it is.
        /// </summary>
        public void RemoveContentMapModel(MapModel contentMapModel, NodeModel source)
        {
            if (source.contentMapIdentifiers.Contains(contentMapModel.identifier))
            {
                source.contentMapIdentifiers.Remove(contentMapModel.identifier);
                source.ContentMapModels.Remove(contentMapModel);
            }
        }

        #endregion

        #region 节点集合查找

        /// <summary>
        /// 某一节点 所属 子级集
        /// </summary>
        public List<NodeModel> GetNodeModelsByMap(MapModel map)
        {
            List<NodeModel> nodeModels = new List<NodeModel>();
            // Returns an empty list when the map has no root identifier or no root row is found.
            // Otherwise the root is linked to the map both ways, placed first in the list, and the
            // rest of the tree is loaded below it.
            if (!string.IsNullOrEmpty(map.rootNodeIdentifier))
            {
                var rootNode = GetModel(map.rootNodeIdentifier);
                if (rootNode != null)
                {
                    rootNode.MapModel = map;
                    map.RootNodeModel = rootNode;
                    nodeModels.Add(rootNode);

                    GetListByIdList(rootNode.subNodeIdentifiers, nodeModels, rootNode, map);
                }
            }
            return nodeModels;
        }

        #endregion

        #region 加载图像 保存图像

        /// <summary>
        /// Replaces contentImage with the file's bytes when the file exists; a missing file leaves
        /// the node unchanged, and nothing is saved. The buffer is sized from the stream length and
        /// filled by a single Read call.
        /// </summary>
        public void LoadImage(NodeModel node, string filePath)
        {
            if (File.Exists(filePath))
            {
                FileStream fileStream = new FileStream(filePath, FileMode.Open);
                byte[] image = new byte[fileStream.Length];
                fileStream.Read(image, 0, image.Length);
                fileStream.Close();
                node.contentImage = image;
            }
        }

        /// <summary>
        /// Null or empty image data writes nothing. Otherwise File.WriteAllBytes creates or
        /// overwrites the file at filePath.
        /// </summary>
        public void SaveImageToLocal(NodeModel node, string filePath)
        {
            if (node.contentImage == null || node.contentImage.Length == 0)
            {
                return;
            }
            File.WriteAllBytes(filePath, node.contentImage);
        }

        #endregion

        #region 搜索

        /// <summary>
        /// 返回符合的节点
        /// </summary>
        /// <param name="key"></param>
        /// <param name="source"></param>
        /// <returns></returns>
        public List<NodeModel> SearchResultForNodeWithKey(string key, NodeModel source)
        {
            List<NodeModel> nodeModels = new List<NodeModel>();
            try
            {
                // Matches case-insensitively by lower-casing both sides, over the node and its
                // subtree in pre-order; key "Ab" matches "cab". An empty key matches every node
                // with non-empty text, since Contains of an empty string is true. A null key
                // throws, and the exception is published and rethrown at every level.
                if (!string.IsNullOrEmpty(source.nodeString) && source.nodeString.ToLower().Contains(key.ToLower()))
                {
                    nodeModels.Add(source);
                }
                if (source.SubNodeModels != null)
                {
                    foreach (var child in source.SubNodeModels)
                    {
                        var arr = SearchResultForNodeWithKey(key, child);
                        if (arr.Count > 0)
                            nodeModels.AddRange(arr);
                    }
                }
            }
            catch (Exception ex)
            {
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<SendExceptionEvent>().Publish(ex);
                throw;
            }
            return nodeModels;
        }

        #endregion

        #region SubNodeModel Left&Right Convert

        /// <summary>
        /// Repairs the side lists for the identifiers in subNodeIdentifiers. An identifier on both
        /// sides keeps only its left entry, and one on neither side is queued and placed afterwards
        /// by the balance rule, with the counts rechecked after each placement. Example: right
        /// holds 2, left 0, and two children are unplaced. The first goes left (2 &gt; 0), the
        /// second also goes left (2 &gt; 1), ending at 2 and 2. Side identifiers that are not
        /// children are left untouched.
        /// </summary>
        public void ValidateChildModel(NodeModel nodeModel)
        {
            try
            {
                if (nodeModel.SubNodeModels != null && nodeModel.SubNodeModels.Count > 0)
                {
                    if (nodeModel.leftNodeIDs == null)
                    {
                        nodeModel.leftNodeIDs = new List<string>();
                    }
                    if (nodeModel.rightNodeIDs == null)
                    {
                        nodeModel.rightNodeIDs = new List<string>();
                    }
                    List<string> unplacedIdentifiers = new List<string>();
                    foreach (var item in nodeModel.subNodeIdentifiers)
                    {
                        bool hasReady = nodeModel.leftNodeIDs.Contains(item);
                        if (nodeModel.rightNodeIDs.Contains(item))
                        {
                            if (hasReady)
                            {
                                //移除右边
                                nodeModel.rightNodeIDs.Remove(item);
                                // A copy of RightNodeModels is iterated so entries can be removed
                                // from the real list during the loop. Every model with that
                                // identifier is removed.
                                List<NodeModel> rightModels = new List<NodeModel>();
                                rightModels.AddRange(nodeModel.RightNodeModels);
                                foreach (var temp in rightModels)
                                {
                                    if (temp.identifier.Equals(item))
                                    {
                                        nodeModel.RightNodeModels.Remove(temp);
                                    }
                                }
                            }
                            else
                            {
                                hasReady = true;
                            }
                        }
                        if (!hasReady)
                        {
                            unplacedIdentifiers.Add(item);
                        }
                    }

                    foreach (var item in unplacedIdentifiers)
                    {
                        if (nodeModel.rightNodeIDs.Count >= 2 && nodeModel.rightNodeIDs.Count > nodeModel.leftNodeIDs.Count)
                        {
                            nodeModel.leftNodeIDs.Add(item);
                            foreach (var temp in nodeModel.SubNodeModels)
                            {
                                if (temp.identifier.Equals(item))
                                {
                                    nodeModel.LeftNodeModels.Add(temp);
                                }
                            }
                        }
                        else
                        {
                            nodeModel.rightNodeIDs.Add(item);
                            foreach (var temp in nodeModel.SubNodeModels)
                            {
                                if (temp.identifier.Equals(item))
                                {
                                    nodeModel.RightNodeModels.Add(temp);
                                }
                            }
                        }
                    }



                }
            }
            catch (Exception ex)
            {
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<SendExceptionEvent>().Publish(ex);
                throw;
            }
        }

        /// <summary>
        /// 设置左右子级
        /// </summary>
        /// <param name="node"></param>
        public void ConfigLeftAndRightModel(NodeModel node)
        {
            // Rebuilds each side's model list from its identifiers, in identifier order, using the
            // objects in SubNodeModels, so side models and children become the same instances.
            // Identifiers with no matching child drop out of the model list but stay in the
            // identifier list. A null or empty identifier list leaves that side's model list as it
            // was.
            if (node.leftNodeIDs != null && node.leftNodeIDs.Count > 0)
            {
                node.LeftNodeModels = new List<NodeModel>();
                foreach (var id in node.leftNodeIDs)
                {
                    foreach (var item in node.SubNodeModels)
                    {
                        if (item.identifier.Equals(id))
                        {
                            node.LeftNodeModels.Add(item);
                        }
                    }
                }
            }
            if (node.rightNodeIDs != null && node.rightNodeIDs.Count > 0)
            {
                node.RightNodeModels = new List<NodeModel>();
                foreach (var id in node.rightNodeIDs)
                {
                    foreach (var item in node.SubNodeModels)
                    {
                        if (item.identifier.Equals(id))
                        {
                            node.RightNodeModels.Add(item);
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Pairs each image identifier from the DAL with its file path. The files are not checked
        /// for existence.
        /// </summary>
        public List<JsonData.ImageRecord> GetAllImages()
        {
            List<string> list = new NodeTableDal(_databaseType).GetAllImage();
            List<ImageRecord> images = new List<ImageRecord>();
            foreach (var item in list)
            {
                ImageRecord imageRecord = new ImageRecord
                {
                    identifier = item,
                    imagePath = LocalConfigHelper.GetImageNodeResFile(item),
                };
                images.Add(imageRecord);
            }
            return images;
        }

        /// <summary>
        /// Makes new FormulaModel objects with the same four field values, including formulaId, so
        /// the copies are separate objects that keep their identifiers. A null or empty list gives
        /// an empty list.
        /// </summary>
        public List<FormulaModel> CopyFormulaModels(NodeModel model)
        {
            List<FormulaModel> list = new List<FormulaModel>();
            if (model.FormulaModels != null && model.FormulaModels.Count > 0)
            {
                foreach (var item in model.FormulaModels)
                {
                    FormulaModel fm = new FormulaModel();
                    fm.formulaLatex = item.formulaLatex;
                    fm.formulaId = item.formulaId;
                    fm.formulaLocation = item.formulaLocation;
                    fm.formulaBase64 = item.formulaBase64;
                    list.Add(fm);
                }
            }

            return list;
        }

        /// <summary>
        /// Performs the same deletion as DeleteNodeByMap, taking the map identifier directly.
        /// </summary>
        public void DeleteNodeByMapId(string id)
        {
            NodeTableDal nodeTableDal = new NodeTableDal(_databaseType);
            nodeTableDal.DeleteByFile(id);
        }

        public void ClearColor(NodeModel model)
        {
            // Saves only when at least one color differs from the empty string. A null color
            // counts as different, so a node with null colors is written once and then holds empty
            // strings.
            if (model.borderColor != String.Empty || model.contentColor != String.Empty || model.textColor != String.Empty)
            {
                model.borderColor = String.Empty;
                model.contentColor = String.Empty;
                model.textColor = String.Empty;
                SaveToDatabase(model);
            }
        }

        /// <summary>
        /// Updates the first formula whose formulaId equals imageID; with no match, nothing changes
        /// and nothing is added. A null list falls through to AddFormulaModel. Nothing is saved in
        /// either case.
        /// </summary>
        public void UpdateFormulaModel(string formulaCode, string imageID, int location, string image, NodeModel nodeModel)
        {
            if (nodeModel.FormulaModels == null)
            {
                AddFormulaModel(formulaCode, imageID, location, image, nodeModel);
                return;
            }
            foreach (var item in nodeModel.FormulaModels)
            {
                if (item.formulaId.Equals(imageID))
                {
                    item.formulaLatex = formulaCode;
                    item.formulaLocation = location;
                    item.formulaBase64 = image;
                    break;
                }
            }
        }
        /// <summary>
        /// Appends without checking for an existing formulaId, so calling it twice with one imageID
        /// gives two entries, and UpdateFormulaModel would then change only the first. Nothing is
        /// saved.
        /// </summary>
        public void AddFormulaModel(string formulaCode, string imageID, int location, string image, NodeModel nodeModel)
        {
            if (nodeModel.FormulaModels == null)
            {
                nodeModel.FormulaModels = new List<FormulaModel>();
            }
            FormulaModel fm = new FormulaModel();
            fm.formulaLatex = formulaCode;
            fm.formulaId = imageID;
            fm.formulaLocation = location;
            fm.formulaBase64 = image;
            nodeModel.FormulaModels.Add(fm);
        }

        /// <summary>
        /// Creates a centered Root node with a fixed default caption, takes its font settings from
        /// the map, and links node and map both ways, by object and by identifier. The creation
        /// time uses the "G" format of the current culture. The node is saved only when isSave is
        /// true, and then without waiting.
        /// </summary>
        public NodeModel CreateRootModel(MapModel mapModel, bool isSave)
        {
            NodeModel nodeModel = new NodeModel();
            nodeModel.nodeType = MMNodeType.Root;
            nodeModel.nodeString = "中心节点";
            nodeModel.identifier = Guid.NewGuid().ToString();
            nodeModel.alignment = MMTextAlignment.Center;
            nodeModel.CreateTime = DateTime.Now.ToString("G");

            nodeModel.MapModel = mapModel;
            nodeModel.mapIdentifier = mapModel.identifier;

            nodeModel.fontname = mapModel.fontName;
            nodeModel.fontsize = mapModel.fontSize;
            nodeModel.fontstyle = mapModel.fontStyle;

            mapModel.RootNodeModel = nodeModel;
            mapModel.rootNodeIdentifier = nodeModel.identifier;
            if (isSave)
                SaveToDatabase(nodeModel);
            return nodeModel;

        }

        /// <summary>
        /// A null or empty layout name is ignored. Otherwise the width is added, or replaces the
        /// existing value for that layout. customContentWidth must already exist, and nothing is
        /// saved.
        /// </summary>
        public void AddCustomContentWidth(string layoutName, int width, NodeModel model)
        {
            if (string.IsNullOrEmpty(layoutName))
            {
                return;
            }
            if (!model.customContentWidth.ContainsKey(layoutName))
            {
                model.customContentWidth.Add(layoutName, width);
                return;
            }
            model.customContentWidth[layoutName] = width;
        }

        /// <summary>
        /// Nothing to release: each DAL object is created and dropped inside the method that uses
        /// it.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
