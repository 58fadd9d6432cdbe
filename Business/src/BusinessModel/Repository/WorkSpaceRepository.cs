/*
 * Loads, copies, creates, saves and deletes workspaces in the database chosen at construction,
 * using MapRepository for their maps and NodeRepository for the nodes in them. Creation runs
 * inside a TransactionManager transaction that writes a workspace row, a root folder map and, for
 * a full workspace, a first map file. Loading reads the workspace row, then all its child maps,
 * then each map's nodes, and links each node to the child maps named in its contentMapIdentifiers.
 * Copying builds a workspace with a new GUID around the root map and points every map at the new
 * workspace. Most failures are published as SendExceptionEvent; CopyWorkSpaceModel and
 * CreateMapTreeFromDB also rethrow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DAL;
using Business.BusinessModel.Model;
using Entity;
using Business.BusinessModel.Extension;

namespace Business.BusinessModel.Repository
{
    public class WorkSpaceRepository : BaseRepository<WorkSpaceModel>, IDisposable
    {
        /// <summary>
        /// async void, so callers cannot await completion, and exceptions from the Task are caught
        /// after the await and published. Each map is deleted through MapRepository before the
        /// workspace row.
        /// </summary>
        public override async void DeleteByRecursion(WorkSpaceModel obj)
        {
            try
            {
                await Task.Run(() =>
                {
                    WorkSpaceTableDal workSpaceTableDal = new WorkSpaceTableDal(this._databaseType);
                    MapRepository mapRepository = new MapRepository(_databaseType);
                    foreach (var mapModel in obj.MapModels)
                    {
                        mapRepository.Delete(mapModel);
                    }
                    workSpaceTableDal.Delete(obj.identifier);
                });
            }
            catch (System.Exception ex)
            {
                Infrastucture.EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<Infrastucture.EventNames.SendExceptionEvent>().Publish(ex);
            }
        }

        /// <summary>
        /// Reads through the DAL's GetAllRelationSpaceTables, and on failure publishes the error
        /// and returns an empty list.
        /// </summary>
        public override List<WorkSpaceModel> GetAll()
        {
            try
            {
                List<WorkSpaceTable> workSpaceTableList = new WorkSpaceTableDal(_databaseType).GetAllRelationSpaceTables().ToList();
                return workSpaceTableList.ToModelList();
            }
            catch (Exception ex)
            {

                Infrastucture.EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<Infrastucture.EventNames.SendExceptionEvent>().Publish(ex);
                return new List<WorkSpaceModel>();
            }
           
        }

        /// <summary>
        /// Uses the DAL's plain GetAll instead and has no exception handling, so DAL or conversion
        /// errors reach the caller.
        /// </summary>
        public List<WorkSpaceModel> GetAllData()
        {
            List<WorkSpaceTable> workSpaceTableList = new WorkSpaceTableDal(_databaseType).GetAll().ToList();
            return workSpaceTableList.ToModelList();
        }

        /// <summary>
        /// Builds a copy that has the source's name and a new GUID. When saveToDatabase is true,
        /// the root map copy and the workspace row are written too. Errors are published and then
        /// rethrown with throw, which keeps the original stack trace.
        /// </summary>
        public WorkSpaceModel CopyWorkSpaceModel(WorkSpaceModel workSpaceModel,bool saveToDatabase)
        {
            try
            {
                WorkSpaceModel workSpaceModelCopy = new WorkSpaceModel();
                workSpaceModelCopy.name = workSpaceModel.name;
                workSpaceModelCopy.identifier = System.Guid.NewGuid().ToString();
                MapModel mapModel = workSpaceModel.rootFileModel;
                if (mapModel != null)
                {
                    // With a null identifier, CopyMapModel is skipped and the source's own root
                    // map object is handed to the copy, so the ForEach below changes that map's
                    // workspace fields.
                    if(mapModel.identifier != null)
                    {
                        // Points the source root map at its own workspace before copying, which
                        // also mutates the argument's map.
                        mapModel.WorkSpaceModel = workSpaceModel;
                        MapRepository mapRepository = new MapRepository(_databaseType);
                        mapModel = mapRepository.CopyMapModel(mapModel, saveToDatabase);
                    }
 
                    // From here on the root map, copied or reused, and every map below it belong
                    // to the copy.
                    workSpaceModelCopy.rootFileModel = mapModel;
                    workSpaceModelCopy.rootFileIdentifier = mapModel.identifier;
                    workSpaceModelCopy.MapModels = mapModel.GetAllMapModel();
                    workSpaceModelCopy.MapModels.ForEach(m => { m.WorkSpaceModel = workSpaceModelCopy; m.workSpaceIdentifier = workSpaceModelCopy.identifier; });
                }
                // RecycleRepository calls this with false and saves the copy itself through
                // SaveData.
                if (saveToDatabase)
                {
                    this.SaveToDatabase(workSpaceModelCopy);
                }
                return workSpaceModelCopy;
            }
            catch (System.Exception ex)
            {

                Infrastucture.EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<Infrastucture.EventNames.SendExceptionEvent>().Publish(ex);
                throw;
            }
           
        }

        public override List<WorkSpaceModel> GetListByIdList(List<string> idlist)
        {
            try
            {
                List<WorkSpaceTable> workSpaceTableList = new WorkSpaceTableDal(_databaseType).GetListByIdList(idlist);
                return workSpaceTableList.ToModelList();
            }
            catch (System.Exception ex)
            {
                Infrastucture.EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<Infrastucture.EventNames.SendExceptionEvent>().Publish(ex);
                return new List<WorkSpaceModel>();
            }
         
        }

        /// <summary>
        /// A failed read or conversion is published and gives null, and LoadData then skips that
        /// null in GetWorkSpaceModel and GetSpaceModel.
        /// </summary>
        public override WorkSpaceModel GetModel(string identifier)
        {
            try
            {
                WorkSpaceTable table = new WorkSpaceTableDal(_databaseType).GetModel(identifier);
                return table.ToModel();
            }
            catch (System.Exception ex)
            {
                Infrastucture.EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<Infrastucture.EventNames.SendExceptionEvent>().Publish(ex);
                return null;
            }
          
        }

        /// <summary>
        /// A workspace with CanSave false, such as the one from CreateGuideSpaceMode, is skipped
        /// without notice. DAL errors are not caught here.
        /// </summary>
        public override void SaveToDatabase(WorkSpaceModel obj)
        {
            if (!obj.CanSave)
                return;
            new WorkSpaceTableDal(_databaseType).Save(obj.ToTable());
        }

        private async Task<bool> SaveToDatabaseAsync(WorkSpaceModel obj)
        {
            try
            {
                return await Task.Run<bool>(() =>
                {
                    return new WorkSpaceTableDal(_databaseType).Save(obj.ToTable());
                });
            }
            catch (Exception ex)
            {
                Infrastucture.EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<Infrastucture.EventNames.SendExceptionEvent>().Publish(ex);
                return false;
            }
          
        }

        /// <summary>
        /// Writes the workspace row and then, through MapRepository.SaveData, its root map. With
        /// CanSave false, neither is written.
        /// </summary>
        public void SaveData(WorkSpaceModel obj)
        {
            if (!obj.CanSave)
                return;
            this.SaveToDatabase(obj);
            if(obj.rootFileModel != null)
            {
                MapRepository mapRepository = new MapRepository(_databaseType);
                mapRepository.SaveData(obj.rootFileModel);
            }
        }

        /// <summary>
        /// async void like DeleteByRecursion. The bool returned by Save is discarded, and only
        /// exceptions are published.
        /// </summary>
        public override async void SaveToDatabase(List<WorkSpaceModel> list)
        {
            try
            {
                await Task.Run<bool>(() =>
                {
                    return new WorkSpaceTableDal(_databaseType).Save(list.ToTableList());
                } );
            }
            catch (Exception ex)
            {
                Infrastucture.EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<Infrastucture.EventNames.SendExceptionEvent>().Publish(ex);
            }
        }

        /// <summary>
        /// Makes and saves a workspace with a new GUID, the fixed default name and an empty
        /// lastOpenFileID. Both creation methods call this first, inside their transaction.
        /// </summary>
        private WorkSpaceModel CreateRootModel()
        {
            WorkSpaceModel workspace = new WorkSpaceModel
            {
                identifier = Guid.NewGuid().ToString(),
                name = "新建文件夹",
                lastOpenFileID = ""
            };
            this.SaveToDatabase(workspace);
            return workspace;
        }

        /// <summary>
        /// Uses MMLineType.Normal as the default line type.
        /// </summary>
        public WorkSpaceModel CreateWorkSpaceModel(int skinIndex, Enum.PageLayoutType layoutType)
        {
            return CreateWorkSpaceModel(skinIndex, layoutType, Enum.MMLineType.Normal);
        }

        /// <summary>
        /// Inside one transaction, this creates and saves the workspace row, creates the root
        /// folder map, adds a first Item map under it with a final false argument, puts the folder
        /// first in MapModels, and saves everything through SaveData. It returns null when
        /// ExecuteTransaction reports failure or an exception is published, even if workspace was
        /// assigned before that.
        /// </summary>
        public WorkSpaceModel CreateWorkSpaceModel(int skinIndex, Enum.PageLayoutType layoutType, Enum.MMLineType lineType)
        {
            WorkSpaceModel workspace = null;
            MapModel rootFolder = null, rootFile = null;

            try
            {
                TransactionManager tran = new TransactionManager(_databaseType);
                MapRepository mapRepository = new MapRepository(_databaseType);
                if (tran.ExecuteTransaction(() =>
                {
                    workspace = this.CreateRootModel();
                    rootFolder = mapRepository.CreateRootModel(workspace);
                    rootFile = mapRepository.AddNewMapModelFromMap(rootFolder, skinIndex, layoutType, lineType, Enum.MMMapType.Item, false);
                    
                    // AddNewMapModelFromMap has already listed rootFile.
                    workspace.MapModels.Insert(0, rootFolder);

                    this.SaveData(workspace);
                }))
                {
                    return workspace;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                Infrastucture.EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<Infrastucture.EventNames.SendExceptionEvent>().Publish(ex);
            }
            return null;
        }

        /// <summary>
        /// Like CreateWorkSpaceModel but with no map file. The workspace row is saved in
        /// CreateRootModel and again here, and then the root folder is saved. The folder joins
        /// MapModels only after the transaction succeeds. On failure, whatever workspace was built
        /// is still returned: null if CreateRootModel never ran, otherwise a workspace without the
        /// folder.
        /// </summary>
        public WorkSpaceModel CreateFolderModel(int skinIndex, Enum.PageLayoutType layoutType, Enum.MMLineType lineType)
        {
            WorkSpaceModel workspace = null;
            MapModel rootFolder = null;

            try
            {
                TransactionManager tran = new TransactionManager(_databaseType);
                MapRepository mapRepository = new MapRepository(_databaseType);
                if (tran.ExecuteTransaction(() =>
                {
                    workspace = this.CreateRootModel();
                    rootFolder = mapRepository.CreateRootModel(workspace);

                    this.SaveToDatabase(workspace);
                    mapRepository.SaveToDatabase(rootFolder);
                }))
                {
                    workspace.MapModels.Add(rootFolder);
                }
            }
            catch (Exception ex)
            {
                Infrastucture.EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<Infrastucture.EventNames.SendExceptionEvent>().Publish(ex);
            }
            return workspace;
        }

        /// <summary>
        /// Matches GetSpaceModel(string): it reads the row and then loads maps and nodes into it,
        /// and a failed read returns null.
        /// </summary>
        public WorkSpaceModel GetWorkSpaceModel(string workSpaceId)
        {
            WorkSpaceModel workSpaceModel;
            workSpaceModel = this.GetModel(workSpaceId);
            LoadData(workSpaceModel);
            return workSpaceModel;
        }

        /// <summary>
        /// Loads each workspace from GetAll in turn over a ToArray snapshot. If an exception
        /// escapes, only the workspaces loaded before it are returned.
        /// </summary>
        public List<WorkSpaceModel> GetAllWorkspaceModel()
        {
            List<WorkSpaceModel> workSpaceModels = this.GetAll();
            List<WorkSpaceModel> loadedModels = new List<WorkSpaceModel>();
            try
            {
                foreach (var workSpaceModel in workSpaceModels.ToArray())
                {
                    loadedModels.Add(this.GetSpaceModel(workSpaceModel));
                }
            }
            catch (System.Exception ex)
            {
                Infrastucture.EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<Infrastucture.EventNames.SendExceptionEvent>().Publish(ex);
            }
        
            return loadedModels;
        }

        public WorkSpaceModel GetSpaceModel(WorkSpaceModel workSpaceModel)
        {
            LoadData(workSpaceModel);
            return workSpaceModel;
        }

        public WorkSpaceModel GetSpaceModel(string identifier)
        {
            WorkSpaceModel workSpaceModel;
            workSpaceModel = this.GetModel(identifier);
            LoadData(workSpaceModel);
            return workSpaceModel;
        }

        /// <summary>
        /// Replaces MapModels with every child map MapRepository finds, fills each map's
        /// NodeModels, and then rebuilds each node's ContentMapModels by looking up its
        /// contentMapIdentifiers in that map's ChildFileModels. Example: a node with identifiers
        /// [a, b] in a map whose only child is a gets ContentMapModels [a], and a's sourceNodeModel
        /// is set to that node. Errors are published and leave the workspace partly loaded.
        /// </summary>
        private void LoadData(WorkSpaceModel workspace)
        {
            try
            {
                if (workspace != null)
                {
                    MapRepository mapRepository = new MapRepository(_databaseType);
                    workspace.MapModels = mapRepository.GetAllChildrenMapModels(workspace);

                    NodeRepository nodeRepository = new NodeRepository(_databaseType);
                    foreach (var map in workspace.MapModels)
                    {
                        map.NodeModels = nodeRepository.GetNodeModelsByMap(map);
                        foreach (var node in map.NodeModels)
                        {
                            // Clearing first keeps a reload from adding the same links twice.
                            node.ContentMapModels.Clear();
                            foreach (var mapID in node.contentMapIdentifiers)
                            {
                                MapModel mm = map.ChildFileModels.Find(m => m.identifier.Equals(mapID));
                                if (mm != null)
                                {
                                    mm.sourceNodeModel = node;
                                    node.ContentMapModels.Add(mm);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Infrastucture.EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<Infrastucture.EventNames.SendExceptionEvent>().Publish(ex);
            }
            
        }

        /// <summary>
        /// Reads a map and then recurses depth first into each identifier in childsIdentifiers,
        /// attaching every child whose read returned non-null and setting its ParentFileModel. It
        /// then ties the map to the workspace and builds its node tree. Example: root R with
        /// children [A, B] where reading A returns null ends with R.ChildFileModels = [B].
        /// Exceptions are published and rethrown at every level, so a failure k levels down is
        /// published k+1 times and aborts the whole tree.
        /// </summary>
        public MapModel CreateMapTreeFromDB(string identifier, WorkSpaceModel workSpaceModel)
        {
            try
            {
                MapRepository mapRepository = new MapRepository(_databaseType);
                MapModel map = mapRepository.GetModel(identifier);
                if (map != null)
                {
                    if (map.childsIdentifiers != null && map.childsIdentifiers.Count > 0)
                    {
                        foreach (string childMapIdentifier in map.childsIdentifiers)
                        {
                            MapModel child = this.CreateMapTreeFromDB(childMapIdentifier, workSpaceModel);
                            if (child != null)
                            {
                                child.ParentFileModel = map;
                                // The list is created only when missing, so children already
                                // present stay and new ones are appended.
                                if (map.ChildFileModels == null)
                                {
                                    map.ChildFileModels = new List<MapModel>();
                                }
                                map.ChildFileModels.Add(child);
                            }
                        }
                    }
                    map.WorkSpaceModel = workSpaceModel;
                    if (map.rootNodeIdentifier != null)
                    {
                        map.RootNodeModel = mapRepository.CreateNodeTreeFromDB(map.rootNodeIdentifier, map);
                    }
                }
                return map;
            }
            catch (System.Exception ex)
            {
                Infrastucture.EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<Infrastucture.EventNames.SendExceptionEvent>().Publish(ex);
                throw;
            }
      
        }

        /// <summary>
        /// Builds an in-memory guide workspace with a single Group root map named after it. CanSave
        /// false makes SaveToDatabase and SaveData skip it, and nothing here writes to the
        /// database.
        /// </summary>
        public WorkSpaceModel CreateGuideSpaceMode()
        {
            WorkSpaceModel model = new WorkSpaceModel();
            model.identifier = Guid.NewGuid().ToString();
            model.name = "新手引导";
            MapModel mapModel = new MapModel();
            mapModel.identifier = Guid.NewGuid().ToString();
            mapModel.fileType = Enum.MMMapType.Group;
            mapModel.workSpaceIdentifier = model.identifier;
            mapModel.WorkSpaceModel = model;
            mapModel.name = model.name;
            model.CanSave = false;
            model.rootFileModel = mapModel;
            model.rootFileIdentifier = mapModel.identifier;
            return model;
        }

        /// <summary>
        /// Wraps a map in a new workspace with a new GUID. When the map has a RootNodeModel, a new
        /// Group map with a new GUID and the same name becomes the root, and both are passed to
        /// MapRepository.AddSubModel with false. Otherwise the map itself is the root. On an
        /// exception the error is published and the partly built workspace is still returned.
        /// </summary>
        public WorkSpaceModel CreateNewByMap(MapModel mapModel)
        {
            WorkSpaceModel workSpaceModel = new WorkSpaceModel();
            try
            {
                workSpaceModel.identifier = System.Guid.NewGuid().ToString();
                MapModel rootModel;
                if (mapModel.RootNodeModel != null)
                {
                    rootModel = new MapModel();
                    rootModel.identifier = System.Guid.NewGuid().ToString();
                    rootModel.fileType = Enum.MMMapType.Group;
                    rootModel.name = mapModel.name;
                    MapRepository mapRepository = new MapRepository(_databaseType);
                    mapRepository.AddSubModel(mapModel, false, rootModel);
                }else
                {
                    rootModel = mapModel;
                }
                workSpaceModel.rootFileIdentifier = rootModel.identifier;
                workSpaceModel.rootFileModel = rootModel;
                workSpaceModel.name = rootModel.name;
                // Every folder and map of the new project belongs to it, not to the one it came from.
                foreach (MapModel map in rootModel.GetAllMapModel())
                {
                    map.WorkSpaceModel = workSpaceModel;
                    map.workSpaceIdentifier = workSpaceModel.identifier;
                }
            }
            catch (System.Exception ex)
            {
                Infrastucture.EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<Infrastucture.EventNames.SendExceptionEvent>().Publish(ex);
            }
    
            return workSpaceModel;
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// The database is passed to the base, and every DAL, repository and transaction built in
        /// this class uses _databaseType.
        /// </summary>
        public WorkSpaceRepository(DatabaseType database) : base(database)
        {
        }
    }
}
