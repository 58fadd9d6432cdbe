/*
 * Loads, saves, copies, moves and deletes map models, which form a tree of maps where each map may
 * own a tree of nodes. It keeps in-memory parent and child references in step with the identifier
 * lists that are stored, and writes rows through FileTableDal. Reads turn rows into models with
 * ToModel and rebuild the child tree recursively, setting ParentFileModel and WorkSpaceModel on
 * the way down. Writes flatten models with ToTable and usually run on worker threads. Node work
 * (deleting, copying, searching, images) goes to NodeRepository and workspace lookups go to
 * WorkSpaceRepository. Many methods catch exceptions, publish them as a SendExceptionEvent through
 * the shared event aggregator, and fall back to null, an empty list or no result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Drawing;
using System.Threading.Tasks;
using DAL;
using Entity;
using Business.Enum;
using Infrastucture;
using Newtonsoft.Json;
using Business.BusinessModel;
using Infrastucture.EventNames;
using Business.BusinessModel.Model;
using Business.BusinessModel.Extension;

namespace Business.BusinessModel.Repository
{
    public class MapRepository : BaseRepository<MapModel>,IDisposable
    {
        /// <summary>
        /// Reads one row by identifier and converts it with ToModel. This method links no parents
        /// or children itself; GetMapModel and GetAllChildrenMapModels do that. On any failure the
        /// exception is published and null is returned, so callers must check for null.
        /// </summary>
        public override MapModel GetModel(string identifier)
        {
            try
            {
                FileTableDal dal = new FileTableDal(_databaseType);
                return dal.GetModel(identifier).ToModel();
            }
            catch (Exception ex)
            {
                EventAggregatorRepository.GetInstance().eventAggregator
                    .GetEvent<SendExceptionEvent>().Publish(ex);

                return null;
            }
        }

        /// <summary>
        /// Converts the whole list with ToTableList and saves it in a single Save call on a worker
        /// thread. Because the method is async void, callers carry on at once and cannot wait for
        /// the write. Exceptions surfaced by the awaited task are published rather than thrown.
        /// </summary>
        public async override void SaveToDatabase(List<MapModel> list)
        {
            try
            {
                await Task.Run(() =>
                    {
                        FileTableDal dal = new FileTableDal(_databaseType);
                        return dal.Save(list.ToTableList());
                    });
            }
            catch (Exception ex)
            {
                EventAggregatorRepository.GetInstance().eventAggregator
                    .GetEvent<SendExceptionEvent>().Publish(ex);
            }
        }

        /// <summary>
        /// Fetches all requested rows in one DAL call, then walks idlist so the result follows the
        /// caller's order rather than the order the DAL returned. For example, idlist [b, a] with
        /// rows returned as [a, b] gives models [b, a]. Ids with no row are skipped, so the result
        /// can be shorter than idlist. A duplicated id converts the same row twice, giving two
        /// separate models.
        /// </summary>
        public override List<MapModel> GetListByIdList(List<string> idlist)
        {
            try
            {
                FileTableDal dal = new FileTableDal(_databaseType);
                List<MapModel> resultList = new List<MapModel>();
                List<FileTable> dbList = dal.GetListByIdList(idlist);
                foreach (string id in idlist)
                {
                    FileTable table = dbList.FirstOrDefault(p => p.identifier == id);
                    if (table != null)
                    {
                        resultList.Add(table.ToModel());
                    }
                }
                return resultList;
            }
            catch (Exception ex)
            {
                EventAggregatorRepository.GetInstance().eventAggregator
                    .GetEvent<SendExceptionEvent>().Publish(ex);
                return new List<MapModel>();
            }
        }

        /// <summary>
        /// Loads one map and, when it names children that are not yet attached, loads the whole
        /// subtree below it. Each child is linked to its parent, and every loaded descendant is
        /// appended to mapModels. The ChildFileModels check stops an already populated model from
        /// getting its children added a second time.
        /// </summary>
        public MapModel GetMapModel(string id,List<MapModel> mapModels)
        {
            try
            {
                MapModel model = this.GetModel(id);
                if(model.childsIdentifiers.Any()&&!model.ChildFileModels.Any())
                {
                    this.GetListByIdList(model.childsIdentifiers, mapModels, model);
                }
                return model;
            }
            catch (Exception ex)
            {
                EventAggregatorRepository.GetInstance().eventAggregator
                    .GetEvent<SendExceptionEvent>().Publish(ex);
                return null;
            }
        }

        /// <summary>
        /// Recursive loader for one level of the map tree. It loads the models for idlist, sets
        /// each one's parent and workspace from parentModel, recurses into that model's own
        /// children, then attaches this level to the parent in idlist order. Recursion runs before
        /// the current level is added, so list receives the deepest maps first. For example, with
        /// root children [A, B] where A has child C, list gains C, then A and B.
        /// </summary>
        private void GetListByIdList(List<string> idlist, List<MapModel> list,MapModel parentModel)
        {
            try
            {
                List<MapModel> resultList = GetListByIdList(idlist);
                foreach(MapModel item in resultList)
                {
                    if(parentModel!=null)
                    {
                        item.ParentFileModel = parentModel;
                        // The workspace is copied from the parent before the recursive call, so
                        // grandchildren inherit the same WorkSpaceModel.
                        item.WorkSpaceModel = parentModel.WorkSpaceModel;
                    }
                    if(item.childsIdentifiers.Any())
                    {
                        GetListByIdList(item.childsIdentifiers, list, item);
                    }
                }
                List<MapModel> SortedModels = new List<MapModel>();
                foreach(string id in idlist)
                {
                    MapModel model = resultList.FirstOrDefault(p => p.identifier == id);
                    if(model!=null)
                    {
                        SortedModels.Add(model);
                    }
                }

                if (parentModel != null)
                {
                    // Children are appended, not replaced. GetMapModel only calls in when
                    // ChildFileModels is empty, which keeps entries from appearing twice there.
                    parentModel.ChildFileModels.AddRange(SortedModels);
                }
                list.AddRange(SortedModels);

            }
            catch(Exception ex)
            {
                EventAggregatorRepository.GetInstance().eventAggregator
                    .GetEvent<SendExceptionEvent>().Publish(ex); 
            }
        }

        /// <summary>
        /// A top-level map (one with no parent) is removed in a single TransactionManager
        /// transaction on a worker thread. That covers every map that GetAllMapModel returns: each
        /// map's row and, where a root node is loaded, its nodes. A map that has a parent is
        /// instead detached and deleted through DeleteSubModel, which also saves the parent.
        /// </summary>
        public async override void DeleteByRecursion(MapModel obj)
        {
            try
            {
                if (obj.ParentFileModel == null)
                {
                    await Task.Run(() =>
                        {
                            TransactionManager tm = new TransactionManager(_databaseType);
                            tm.ExecuteTransaction(() =>
                                {
                                    foreach (MapModel mm in obj.GetAllMapModel())
                                    {
                                        // The rows are deleted here on this thread, not through
                                        // the async void Delete, so they belong to the transaction.
                                        new FileTableDal(_databaseType).Delete(mm.identifier);
                                        if (mm.RootNodeModel != null)
                                        {
                                            new NodeRepository(this._databaseType).DeleteNodeByMap(mm);
                                        }
                                    }
                                });
                        });
                }
                else
                {
                    // This overload passes deleteFromSourceNode as true, so the map is also
                    // removed from the content list of the node that embeds it.
                    this.DeleteSubModel(obj, true, obj.ParentFileModel);
                }
            }
            catch (Exception ex)
            {
                EventAggregatorRepository.GetInstance().eventAggregator
                    .GetEvent<SendExceptionEvent>().Publish(ex);
            }
        }


        /// <summary>
        /// Works depth-first: deletes the images of this map's nodes through NodeRepository, then
        /// repeats for every child map. No rows are deleted and no exceptions are caught here.
        /// </summary>
        public void DeleteAllImage(MapModel map)
        {
            NodeRepository noderepository = new NodeRepository(this._databaseType);
            foreach (NodeModel node in map.NodeModels)
            {
                noderepository.DeleteImage(node);
            }
            foreach (MapModel model in map.ChildFileModels)
            {
                this.DeleteAllImage(model);
            }

        }

        /// <summary>
        /// Returns every stored map as a flat list; this method wires no parent or child
        /// references. On failure an empty list is returned, so an empty result may mean either no
        /// rows or a failed read.
        /// </summary>
        public override List<MapModel> GetAll()
        {
            try
            {
                FileTableDal dal = new FileTableDal(_databaseType);
                return dal.GetAll().ToList().ToModelList();
            }
            catch (Exception ex)
            {
                EventAggregatorRepository.GetInstance().eventAggregator
                    .GetEvent<SendExceptionEvent>().Publish(ex);
                return new List<MapModel>();
            }
        }

        /// <summary>
        /// Skips models whose CanSave is false. Otherwise it converts the map with ToTable and
        /// saves just that row on a worker thread. Child maps and nodes are not saved here;
        /// SaveData handles those. Errors are caught inside the task and published.
        /// </summary>
        public async override void SaveToDatabase(MapModel obj)
        {
            if(!obj.CanSave)
            {
                return;
            }
            await Task.Run(()=>
                {
                    try
                    {
                        FileTableDal mapDal = new FileTableDal(_databaseType);
                        FileTable table = obj.ToTable();
                        mapDal.Save(table);
                    }
                    catch (Exception ex)
                    {
                        EventAggregatorRepository.GetInstance().eventAggregator
                            .GetEvent<SendExceptionEvent>().Publish(ex);
                    }
                    return;
                });
           
        }

        /// <summary>
        /// Saves the map, then every descendant map depth-first, then the map's node tree through
        /// NodeRepository.SaveData. A map with CanSave false stops the walk at that point, so its
        /// children and nodes are not saved either. Each map's own row goes through the async void
        /// SaveToDatabase, so this method can return before those rows are stored.
        /// </summary>
        public void SaveData(MapModel obj)
        {
            if(!obj.CanSave)
            {
                return;
            }
            try
            {
                SaveToDatabase(obj);
                // A null or empty child list is simply skipped.
                if (obj.ChildFileModels != null && obj.ChildFileModels.Count > 0)
                {
                    foreach (MapModel fm in obj.ChildFileModels)
                    {
                        SaveData(fm);
                    }
                }
                if (obj.RootNodeModel != null)
                {
                    NodeRepository repository = new NodeRepository(_databaseType);
                    repository.SaveData(obj.RootNodeModel);
                }
            }
            catch (Exception ex)
            {
                EventAggregatorRepository.GetInstance().eventAggregator.
   GetEvent<SendExceptionEvent>().Publish(ex);
            }
        }



        /// <summary>
        /// Builds a copy with a fresh identifier. Display settings and the workspace are carried
        /// over, child maps are copied recursively, and the node tree is copied with every node
        /// moved onto the new map. With saveToDatabase false nothing is written. On failure the
        /// exception is published and also rethrown to the caller.
        /// </summary>
        public MapModel CopyMapModel(MapModel mapModel, bool saveToDatabase)
        {
            try
            {
                MapModel tm = new MapModel
                {
                    type = mapModel.type,
                    name = mapModel.name,
                    fileType = mapModel.fileType,
                    expanded = mapModel.expanded,
                    workSpaceIdentifier = mapModel.workSpaceIdentifier,
                    WorkSpaceModel = mapModel.WorkSpaceModel,
                    lineType = mapModel.lineType,
                    layoutType = mapModel.layoutType,
                    skinIndex = mapModel.skinIndex,
                    fontName = mapModel.fontName,
                    fontStyle = mapModel.fontStyle,
                    fontSize = mapModel.fontSize,
                    backColor = mapModel.backColor
                };
                // A copy of a copy keeps pointing at the first map in the chain. If A is copied to
                // B (source A), copying B gives C with source A, not B.
                if (!string.IsNullOrEmpty(mapModel.sourceIdentifier))
                {
                    tm.sourceIdentifier = mapModel.sourceIdentifier;
                }
                else
                {
                    tm.sourceIdentifier = mapModel.identifier;
                }
                tm.identifier = Guid.NewGuid().ToString();

                tm.workSpaceIdentifier = mapModel.workSpaceIdentifier;

                NodeRepository rp = new NodeRepository(this._databaseType);
                // Child maps that also appear among the maps NodeRepository finds under the
                // source's root node are skipped in the loop below. The maps found under the
                // copied root node are attached further down instead.
                List<MapModel> childMapNodes = rp.GetAllChildMapModels(mapModel.RootNodeModel);

                foreach (MapModel childFileModel in mapModel.ChildFileModels)
                {
                    if (childMapNodes.Find(m => m.identifier.Equals(childFileModel.identifier)) == null)
                    {
                        // Nested copies are not saved on their own. When saveToDatabase is true,
                        // SaveData on the new map saves them as part of its tree.
                        MapModel childMap=CopyMapModel(childFileModel,false);
                        // saveData is false, so no parent is written. The fresh copy has no parent
                        // yet, so nothing is detached first.
                        AddSubModel(childMap, false, tm);
                    }
                }
                NodeModel rootNodeModel = mapModel.RootNodeModel;
                if (rootNodeModel != null)
                {
                    // Points the source root node at its own map before CopyNodeModel reads it.
                    rootNodeModel.MapModel = mapModel;
                    NodeModel tn = rp.CopyNodeModel(rootNodeModel, false);

                    // Every copied node is moved onto the new map, both by reference and by
                    // mapIdentifier. Saving the copy therefore stores its nodes under the new
                    // identifier rather than the source's.
                    tn.GetAllNodes().ForEach(n => { n.MapModel = tm; n.mapIdentifier = tm.identifier; });
                    tm.RootNodeModel = tn;
                    tm.rootNodeIdentifier = tn.identifier;

                    // NodeModels is replaced by the flat list of all copied nodes, so it matches
                    // the new root's tree.
                    tm.NodeModels = tn.GetAllNodes();
                    var allContentMap = rp.GetAllChildMapModels(tm.RootNodeModel);
                    foreach(MapModel cilidMap in allContentMap)
                    {
                        AddSubModel(cilidMap, false, tm);
                    }
                }
                // Nothing is saved until the copy is complete; then the new map is saved with its
                // child maps and node trees.
                if (saveToDatabase)
                {
                    SaveData(tm);
                }
                return tm;
            }
            catch (System.Exception ex)
            {
                EventAggregatorRepository.GetInstance().eventAggregator
                    .GetEvent<SendExceptionEvent>().Publish(ex);
                throw;
            }
        }

        /// <summary>
        /// Moves subModel under sourceModel. If the map is currently listed under a parent, it is
        /// first detached with RemoveModel. It is then appended to both child lists and takes the
        /// new parent's identifier and workspace. A map that is already a child of sourceModel is
        /// removed and appended again, which moves it to the end of the list. With saveData true,
        /// RemoveModel saves the map and its old parent, and the new parent is saved at the end.
        /// </summary>
        public void AddSubModel(MapModel subModel, bool saveData, MapModel sourceModel)
        {
            if (subModel.ParentFileModel != null)
            {
                if (subModel.ParentFileModel.ChildFileModels != null 
                    && subModel.ParentFileModel.ChildFileModels.Contains(subModel))
                {
                    MapModel parentModel = subModel.ParentFileModel;
                    this.RemoveModel(subModel, saveData, parentModel);
                }
            }
           
            sourceModel.ChildFileModels.Add(subModel);
            sourceModel.childsIdentifiers.Add(subModel.identifier);
            subModel.ParentFileModel = sourceModel;
            subModel.parentIdentifier = sourceModel.identifier;
            subModel.WorkSpaceModel = sourceModel.WorkSpaceModel;
            subModel.workSpaceIdentifier = sourceModel.workSpaceIdentifier;

            if (saveData)
            {
                this.SaveToDatabase(sourceModel);
            }

        }

        /// <summary>
        /// Deletes one map row and, if its node tree is loaded, its nodes, on a worker thread.
        /// Child maps and parent lists are left untouched; callers such as DeleteSubModel deal with
        /// those.
        /// </summary>
        public async void Delete(MapModel mapModel)
        {
            await Task.Run(() =>
                {
                    try
                    {
                        FileTableDal mapDal = new FileTableDal(_databaseType);
                        mapDal.Delete(mapModel.identifier);
                        if (mapModel.RootNodeModel != null)
                        {
                            NodeRepository rp = new NodeRepository(this._databaseType);
                            rp.DeleteNodeByMap(mapModel);
                        }
                    }
                    catch (Exception ex)
                    {
                        EventAggregatorRepository.GetInstance().eventAggregator
                            .GetEvent<SendExceptionEvent>().Publish(ex);
                    }
                });
        }

        /// <summary>
        /// Detaches subModel from mapModel in memory and clears its parent and workspace links,
        /// without deleting any row. With saveData, both the detached map and the former parent are
        /// saved, so the stored child list drops the identifier.
        /// </summary>
        public void RemoveModel(MapModel subModel, bool saveData, MapModel mapModel)
        {
            mapModel.ChildFileModels.Remove(subModel);
            mapModel.childsIdentifiers.Remove(subModel.identifier);
            subModel.parentIdentifier = null;
            subModel.ParentFileModel = null;
            subModel.workSpaceIdentifier = null;
            subModel.WorkSpaceModel = null;

            if (saveData)
            {
                this.SaveToDatabase(subModel);
                this.SaveToDatabase(mapModel);
            }
        }

        //插入到数组某个位置
        public void InsertSubModel(MapModel subModel, int index, bool isSave, MapModel source)
        {
            try
            {
                // An index at or past the end appends instead of throwing. With 3 children, index
                // 3 or index 7 both add the map as the fourth child. A negative index throws from
                // Insert; the exception is published and rethrown. childsIdentifiers gets the same
                // position only when the identifier is new, so an identifier that is already
                // present keeps its old slot while the model is inserted again.
                if (index < source.ChildFileModels.Count)
                {
                    source.ChildFileModels.Insert(index, subModel);
                    if (!source.childsIdentifiers.Contains(subModel.identifier))
                    {
                        source.childsIdentifiers.Insert(index, subModel.identifier);
                    }
                }
                else
                {
                    source.ChildFileModels.Add(subModel);
                    if (!source.childsIdentifiers.Contains(subModel.identifier))
                    {
                        source.childsIdentifiers.Add(subModel.identifier);
                    }
                }
                // Unlike AddSubModel, this does not detach the map from a previous parent. A
                // caller moving a map must remove it from its old parent first.
                subModel.ParentFileModel = source;
                subModel.parentIdentifier = source.identifier;

                subModel.workSpaceIdentifier = source.workSpaceIdentifier;
                subModel.WorkSpaceModel = source.WorkSpaceModel;

                // The parent is saved before the child, and both saves run on worker threads
                // without being awaited.
                if (isSave)
                {
                    this.SaveToDatabase(source);
                    this.SaveToDatabase(subModel);
                }
            }
            catch (Exception ex)
            {
                EventAggregatorRepository.GetInstance().eventAggregator
                    .GetEvent<SendExceptionEvent>().Publish(ex);
                throw;
            }
        }

        /// <summary>
        /// Rebuilds a node subtree from the database. It loads the node and recursively builds and
        /// links each child named in subNodeIdentifiers. It then attaches those child maps of
        /// source whose identifiers are in the node's contentMapIdentifiers and points each one
        /// back at the node. Each level runs on a worker thread and blocks on task.Result, so the
        /// caller gets a finished tree. A node that is missing or fails to load yields null, and
        /// its parent simply leaves it out.
        /// </summary>
        public NodeModel CreateNodeTreeFromDB(string identifier, MapModel source)
        {
            try
            {
                Task<NodeModel> task = Task.Run(() =>
                    {
                        NodeRepository nr = new NodeRepository(this._databaseType);
                        NodeModel model = nr.GetModel(identifier);
                        if (model != null)
                        {
                            foreach (string tid in model.subNodeIdentifiers)
                            {
                                NodeModel childNode = this.CreateNodeTreeFromDB(tid, source);
                                if (childNode != null)
                                {
                                    childNode.ParentNodeModel = model;
                                    model.SubNodeModels.Add(childNode);
                                }
                            }
                            // Content maps are searched only among source's direct children, so a
                            // content map that sits deeper in the tree is not linked here.
                            List<MapModel> contentList = source.ChildFileModels.FindAll(
                                    s => model.contentMapIdentifiers.Contains(s.identifier));
                            model.ContentMapModels.AddRange(contentList);
                            contentList.ForEach(s =>
                                    {
                                        s.sourceNodeModel = model;
                                    });
                            model.MapModel = source;
                        }
                        return model;
                    });
                return task.Result;
            }
            catch (Exception ex)
            {
                EventAggregatorRepository.GetInstance().eventAggregator
                    .GetEvent<SendExceptionEvent>().Publish(ex);
                return null;
            }
        }

        //创建根MapModel
        public MapModel CreateRootModel(WorkSpaceModel workspace)
        {
            // Builds a new Group-type root folder with a fresh identifier, expanded, with a white
            // background and a default name. It is linked to the workspace in both directions but
            // not saved here.
            MapModel root = new MapModel();
            root.identifier = Guid.NewGuid().ToString();
            root.type = (int)MMMapType.Group;
            root.name = "新建文件夹";
            root.expanded = true;
            root.backColor = "#FFFFFF";
            //设置工作空间与根文件夹的关系
            workspace.rootFileModel = root;
            workspace.rootFileIdentifier = root.identifier;

            root.workSpaceIdentifier = workspace.identifier;
            root.WorkSpaceModel = workspace;

            return root;
        }

        /// <summary>
        /// Shortcut that always removes the map from its embedding node's content list
        /// (deleteFromSourceNode true).
        /// </summary>
        private void DeleteSubModel(MapModel subModel, bool saveData, MapModel source)
        {
            this.DeleteSubModel(subModel, true, saveData, source);
        }

        /// <summary>
        /// Removes subModel from source's lists, recursively deletes its child maps, and optionally
        /// removes it from the node that embeds it. It then deletes its row and nodes through
        /// Delete and, with saveData, saves source. Each descendant is deleted with source as its
        /// parent argument and saveData true, so source is saved again for each of them.
        /// </summary>
        public void DeleteSubModel(MapModel subModel, bool deleteFromSourceNode, bool saveData, MapModel source)
        {
            try
            {
                // The list removal is skipped for a map with no parent reference, even if source
                // lists it.
                if (subModel.ParentFileModel != null)
                {
                    if (source.ChildFileModels.Contains(subModel))
                    {
                        source.ChildFileModels.Remove(subModel);
                        source.childsIdentifiers.Remove(subModel.identifier);
                    }
                }
                if (subModel.ChildFileModels.Count > 0)
                {
                    List<MapModel> childSuMapModels = new List<MapModel>();
                    // Iterates over a snapshot, so changes to ChildFileModels during the recursive
                    // deletes cannot break the enumeration.
                    childSuMapModels.AddRange(subModel.ChildFileModels);
                    foreach (MapModel childSubModel in childSuMapModels)
                    {
                        this.DeleteSubModel(childSubModel, true, source);
                    }
                }
                if (deleteFromSourceNode
                    && subModel.sourceNodeModel != null)
                {
                    if (subModel.sourceNodeModel.ContentMapModels.Count > 0)
                    {
                        subModel.sourceNodeModel.ContentMapModels.Remove(subModel);
                    }
                    if (source.sourceNodeModel!=null && source.sourceNodeModel.contentMapIdentifiers.Count > 0)
                    {
                        source.sourceNodeModel.contentMapIdentifiers.Remove(subModel.identifier);
                    }

                }
                // Delete runs on a worker thread, so the row may still exist when this method
                // returns.
                this.Delete(subModel);
                if (saveData)
                {
                    this.SaveToDatabase(source);
                }

            }
            catch (Exception ex)
            {
                EventAggregatorRepository.GetInstance().eventAggregator
                     .GetEvent<SendExceptionEvent>().Publish(ex);
            }
        }

        /// <summary>
        /// Creates a child map under parentModel with a fresh identifier and a default name. It
        /// copies the parent's workspace, font and background, and takes skin, layout, line type
        /// and map type from the arguments. The new map is registered in the workspace's MapModels
        /// and in both of the parent's child lists. For an Item map a root node is created through
        /// NodeRepository. With isSave, only the new map's row is saved, and that save starts
        /// before the root node is created.
        /// </summary>
        public MapModel AddNewMapModelFromMap(MapModel parentModel, int skinIndex, PageLayoutType layoutType,
            MMLineType lineType, MMMapType mapType, bool isSave)
        {
            try
            {
                MapModel fileModel = new MapModel();
                fileModel.identifier = Guid.NewGuid().ToString();
                fileModel.workSpaceIdentifier = parentModel.workSpaceIdentifier;
                fileModel.parentIdentifier = parentModel.identifier;
                fileModel.name = "新建文件";
                fileModel.skinIndex = skinIndex;
                fileModel.layoutType = layoutType;
                fileModel.lineType = lineType;
                fileModel.fileType = mapType;
                fileModel.type = (int)mapType;
                fileModel.expanded = false;
                fileModel.WorkSpaceModel = parentModel.WorkSpaceModel;
                fileModel.fontName = parentModel.fontName;
                fileModel.fontSize = parentModel.fontSize;
                fileModel.fontStyle = parentModel.fontStyle;
                fileModel.backColor = parentModel.backColor;
                fileModel.ParentFileModel = parentModel;

                // The parent must have a WorkSpaceModel. If it is null this line throws, the error
                // is published and null is returned, and the parent's child lists are left
                // unchanged.
                fileModel.WorkSpaceModel.MapModels.Add(fileModel);
          
                parentModel.childsIdentifiers.Add(fileModel.identifier);
                parentModel.ChildFileModels.Add(fileModel);

                if (isSave)
                {
                    this.SaveToDatabase(fileModel);
                }
                if (mapType == MMMapType.Item)
                {
                    //添加新地图时，根节点默认是可以编辑的
                    NodeRepository nr = new NodeRepository(this._databaseType);
                    NodeModel root = nr.CreateRootModel(fileModel, true);
                    fileModel.NodeModels.Add(root);
                }

                return fileModel;
            }
            catch (Exception ex)
            {
                EventAggregatorRepository.GetInstance().eventAggregator
                    .GetEvent<SendExceptionEvent>().Publish(ex);
                return null;
            }
        }

        /// <summary>
        /// Loads a workspace's whole map tree from its root folder identifier and returns it as a
        /// flat list. The root comes first, followed by the descendants in the order
        /// GetListByIdList adds them, deepest levels of each branch first. The loaded root is also
        /// set as the workspace's rootFileModel. An empty root identifier or a missing root row
        /// gives an empty list.
        /// </summary>
        public List<MapModel> GetAllChildrenMapModels(WorkSpaceModel workSpaceModel)
        {
            if (string.IsNullOrEmpty(workSpaceModel.rootFileIdentifier))
            {
                return new List<MapModel>();
            }
            // GetModel stays outside the try because it publishes its own errors and returns null,
            // which the null check below handles.
            MapModel root = this.GetModel(workSpaceModel.rootFileIdentifier);
            List<MapModel> list = new List<MapModel>();
            try
            {
                if (root != null)
                {
                    workSpaceModel.rootFileModel = root;
                    root.WorkSpaceModel = workSpaceModel;
                    root.workSpaceIdentifier = workSpaceModel.identifier;
                    list.Add(root);
                    if (root.childsIdentifiers.Any())
                    {
                        this.GetListByIdList(root.childsIdentifiers, list, root);
                    }
                }
            }
            catch (Exception ex)
            {
                EventAggregatorRepository.GetInstance().eventAggregator
                    .GetEvent<SendExceptionEvent>().Publish(ex);
            }
            return list;
        }

        /// <summary>
        /// Collects the Item maps under source that the node could take as content maps, walking
        /// depth-first with children before their parent. For the tree R &gt; A &gt; B with the
        /// node in B, searching from R skips B and its whole subtree. It rejects A and R because
        /// they are ancestors of B, and returns any other Item maps. A top-level call where source
        /// is the node's own map returns null rather than an empty list.
        /// </summary>
        public List<MapModel> SearchFitContentMapForNodeModel(NodeModel nodeModel, MapModel source)
        {
            // The node's own map, and the maps below it, are not offered.
            if (nodeModel.MapModel.Equals(source))
            {
                return null;
            }
            List<MapModel> toReturn = new List<MapModel>();
            try
            {
                if (source.ChildFileModels != null && source.ChildFileModels.Count > 0)
                {
                    foreach (MapModel item in source.ChildFileModels)
                    {
                        List<MapModel> models = this.SearchFitContentMapForNodeModel(nodeModel, item);
                        if (models != null && models.Count > 0)
                        {
                            toReturn.AddRange(models);
                        }
                    }
                }
                // An Item map qualifies unless it is an ancestor of the node's own map.
                if (source.fileType == MMMapType.Item)
                {
                    // Walks upward from the parent of the node's map to the top of the tree;
                    // reaching source means source is an ancestor.
                    MapModel pm = nodeModel.MapModel.ParentFileModel;
                    bool hasRef = false;
                    while (pm != null)
                    {
                        if (pm.Equals(source))
                        {
                            hasRef = true;
                            break;
                        }
                        pm = pm.ParentFileModel;
                    }
                    if (!hasRef)
                    {
                        toReturn.Add(source);
                    }
                }

            }
            catch (Exception ex)
            {
                EventAggregatorRepository.GetInstance().eventAggregator
                    .GetEvent<SendExceptionEvent>().Publish(ex);
            }

            return toReturn;
        }

        /// <summary>
        /// Searches every non-Group map in source's subtree that has a loaded node tree, parent
        /// before children. It returns one SearchResult per map with at least one matching node;
        /// the matching itself is done by NodeRepository.
        /// </summary>
        public List<SearchResult> SearchResultForNodeWithKey(string key, MapModel source)
        {
            List<SearchResult> toReturn = new List<SearchResult>();
            try
            {
                if (source.RootNodeModel != null && source.fileType != MMMapType.Group)
                {
                    NodeRepository nr = new NodeRepository(this._databaseType);
                    List<NodeModel> nodeModels = nr.SearchResultForNodeWithKey(key, source.RootNodeModel);
                    if (nodeModels.Count > 0)
                    {
                        SearchResult sr = new SearchResult(source, nodeModels);
                        toReturn.Add(sr);
                    }
                }
                if (source.ChildFileModels != null)
                {
                    foreach (MapModel item in source.ChildFileModels)
                    {
                        List<SearchResult> tr = this.SearchResultForNodeWithKey(key, item);
                        if (tr.Count > 0)
                        {
                            toReturn.AddRange(tr);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                EventAggregatorRepository.GetInstance().eventAggregator
                     .GetEvent<SendExceptionEvent>().Publish(ex);
            }
            return toReturn;
        }

        /// <summary>
        /// Finds the workspace that owns a map, records that map as the workspace's last opened
        /// file and saves the workspace. Returns null when the map or the workspace is not found,
        /// or when an error occurs.
        /// </summary>
        public WorkSpaceModel SearchSpaceWithMapIdentifier(string id)
        {
            MapModel map = this.GetModel(id);
            if (map != null)
            {
                try
                {
                    WorkSpaceRepository workSpaceRepository = new WorkSpaceRepository(this._databaseType);
                    WorkSpaceModel ws = workSpaceRepository.GetModel(map.workSpaceIdentifier);
                    if (ws != null)
                    {
                        ws.lastOpenFileID = id;
                        workSpaceRepository.SaveToDatabase(ws);
                    }
                    return ws;
                }
                catch (Exception ex)
                {
                    EventAggregatorRepository.GetInstance().eventAggregator
                            .GetEvent<SendExceptionEvent>().Publish(ex);
                }
            }
            return null;
        }

        /// <summary>
        /// Deletes all child maps of model, iterating from the last index down, since each
        /// DeleteSubModel call can remove the child from model.ChildFileModels. With three children
        /// it deletes indexes 2, 1 and 0 and skips none.
        /// </summary>
        private void ClearChildModels(MapModel model)
        {
            try
            {
                if (model.ChildFileModels != null)
                {
                    for (int i = model.ChildFileModels.Count - 1; i >= 0; i--)
                    {
                        this.DeleteSubModel(model.ChildFileModels[i], true, model);
                    }
                }
            }
            catch (Exception ex)
            {
                EventAggregatorRepository.GetInstance().eventAggregator
                   .GetEvent<SendExceptionEvent>().Publish(ex);
            }
        }

        /// <summary>
        /// Creates and saves a child map of model with a fresh identifier, inheriting workspace,
        /// fonts and background from model. It is then appended to model's lists, which are created
        /// first if null. Only the new map is saved; model's updated childsIdentifiers is not
        /// written here. Unlike AddNewMapModelFromMap, no root node is created and the workspace's
        /// MapModels is not updated.
        /// </summary>
        public MapModel CreateMapModel(MMMapType type, string name, PageLayoutType layoutType, int skinIndex, MMLineType lineType, MapModel model)
        {

            MapModel tmodel = new MapModel();
            tmodel.identifier = Guid.NewGuid().ToString();
            tmodel.type = (int)type;

            tmodel.name = name;
            tmodel.skinIndex = skinIndex;
            tmodel.layoutType = layoutType;
            tmodel.ParentFileModel = model;
            tmodel.parentIdentifier = model.identifier;
            tmodel.lineType = lineType;
            tmodel.workSpaceIdentifier = model.workSpaceIdentifier;
            tmodel.WorkSpaceModel = model.WorkSpaceModel;
            tmodel.workSpaceIdentifier = model.workSpaceIdentifier;
            tmodel.WorkSpaceModel = model.WorkSpaceModel;
            tmodel.fontName = model.fontName;
            tmodel.fontStyle = model.fontStyle;
            tmodel.fontSize = model.fontSize;
            tmodel.backColor = model.backColor;

            this.SaveToDatabase(tmodel);
            if (model.ChildFileModels == null)
            {
                model.ChildFileModels = new List<MapModel>();
            }
            model.ChildFileModels.Add(tmodel);
            if(model.childsIdentifiers==null)
            {
                model.childsIdentifiers=new List<string>();
            }
            model.childsIdentifiers.Add(tmodel.identifier);

            return tmodel;
        }

        /// <summary>
        /// Loads the pictures of the source's image nodes from unzipPath and copies the map tree
        /// without saving it. It then wraps the copy in a new workspace through
        /// WorkSpaceRepository.CreateNewByMap and, with saveToDatabase, saves that workspace
        /// through WorkSpaceRepository.SaveData.
        /// </summary>
        public WorkSpaceModel CopyAndCreateSpaceModel(MapModel source,string unzipPath, bool saveToDatabase)
        {
            MapRepository repository = new MapRepository(this._databaseType);
            repository.LoadAllImageForContentImageNode(source, unzipPath);
            MapModel newModel = repository.CopyMapModel(source,false);
            WorkSpaceRepository workSpaceRepository = new WorkSpaceRepository(this._databaseType);
            WorkSpaceModel newSpaceModel = workSpaceRepository.CreateNewByMap(newModel);
            if (saveToDatabase)
            {
                workSpaceRepository.SaveData(newSpaceModel);
            }
            return newSpaceModel;
        }


        /// <summary>
        /// For every map in the tree that has a node tree, loads each Image node's picture from an
        /// image folder under rootPath. A null map returns at once.
        /// </summary>
        public void LoadAllImageForContentImageNode(MapModel mapModel, string rootPath)
        {
            try
            {
                if (mapModel == null)
                {
                    return;
                }
                List<MapModel> allMapModels = mapModel.GetAllMapModel();
                NodeRepository nr = new NodeRepository(this._databaseType);
                foreach (MapModel model in allMapModels)
                {
                    if (model.RootNodeModel != null)
                    {
                        List<NodeModel> list = model.RootNodeModel.GetAllNodes()
                            .FindAll(s => s.nodeType == MMNodeType.Image);

                        foreach (NodeModel tempNode in list)
                        {
                            // For example, rootPath unzip and node identifier n1 give
                            // unzip\image\n1.
                            string localPath = Path.Combine(rootPath, "image", tempNode.identifier);
                            nr.LoadImage(tempNode, localPath);
                        }
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Writes each Image node's picture for every map in the tree. The path is rootPath
        /// combined with the node identifier only; no image subfolder is added here.
        /// </summary>
        public void SaveAllImageToLocal(MapModel mapModel, string rootPath)
        {
            try
            {
                if (mapModel == null)
                {
                    return;
                }
                List<MapModel> allMapModels = mapModel.GetAllMapModel();
                NodeRepository nr = new NodeRepository(this._databaseType);
                foreach (MapModel model in allMapModels)
                {
                    if (model.RootNodeModel != null)
                    {
                        List<NodeModel> list = model.RootNodeModel.GetAllNodes()
                            .FindAll(s => s.nodeType == MMNodeType.Image);

                        foreach (NodeModel tempNode in list)
                        {
                            string path = Path.Combine(rootPath, tempNode.identifier);
                            nr.SaveImageToLocal(tempNode, path);                           
                        }
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Hides the base Dispose with new and forwards to it.
        /// </summary>
        public new void Dispose()
        {
            base.Dispose();
        }

        /// <summary>
        /// The database type is passed to the base class, which exposes it as _databaseType for
        /// each DAL, transaction manager and repository created in this class.
        /// </summary>
        public MapRepository(DatabaseType database) : base(database)
        {
        }
    }
}
