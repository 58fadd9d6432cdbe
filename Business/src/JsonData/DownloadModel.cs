/*
 * Takes a downloaded payload of workspaces, map files and nodes, turns each server record into its
 * business model, stores the results and wires the models into a linked graph. SaveData is the
 * main path: it converts and saves spaces, then maps, then nodes, and only after that calls
 * RebuildRelationship. RebuildRelationship turns the identifier references between nodes, maps and
 * workspaces into object links. GetSpaceModel only converts workspaces and touches no storage.
 * Lookups go by identifier, so a reference with no matching record is dropped without notice.
 */
using Business.BusinessModel;
using Business.BusinessModel.Extension;
using Business.BusinessModel.Repository;
using Business.Enum;
using DAL;
using System;
using System.Collections.Generic;

namespace Business.JsonData
{
    public class DownloadModel
    {
        public string state { get; set; }

        public string token { get; set; }

        public List<ServerSpaceModel> tworkspaces { get; set; }

        public List<ServerMapModel> tfiles { get; set; }

        public List<ServerNodeModel> tnodes { get; set; }

        public List<WorkSpaceModel> GetSpaceModel()
        {
            // Returns a new list even when tworkspaces is null or empty, so callers never receive
            // null.
            var _list = new List<WorkSpaceModel>();
            if (tworkspaces != null && tworkspaces.Count > 0)
            {
                foreach (var item in tworkspaces)
                {
                    _list.Add(item.ToModel());
                }
                return _list;
            }

            return _list;
        }

        public List<WorkSpaceModel> SaveData(ClientType clientType)
        {
            try
            {
                // All three lists must be present; if any of them is null, nothing is saved and an
                // empty list is returned.
                if (tworkspaces == null || tfiles == null || tnodes == null)
                {
                    return new List<WorkSpaceModel>();
                }
                var _databaseType = DatabaseType.Normal;
                // Cloud clients write to the temporary database and every other client type writes
                // to the normal one; all three saves below use this choice.
                if (clientType == ClientType.Cloud)
                {
                    _databaseType = DatabaseType.Temp;
                }
                NodeRepository nodeRepository = new NodeRepository(_databaseType);
                var _nodes = new List<NodeModel>();
                var _maps = new List<MapModel>();
                var _spaces = new List<WorkSpaceModel>();
                foreach (var item in tworkspaces)
                {
                    _spaces.Add(item.ToModel());
                }
                // Saved at once, not by the repositories' background saves: callers read the data
                // back right after, and background writes would share the connection with the
                // node saves below.
                new WorkSpaceTableDal(_databaseType).Save(_spaces.ToTableList());
                foreach (var item in tfiles)
                {
                    _maps.Add(item.ToModel());
                }
                new FileTableDal(_databaseType).Save(_maps.ToTableList());
                foreach (var item in tnodes)
                {
                    _nodes.Add(item.ToModel());
                }
                nodeRepository.SaveToDatabase(_nodes);
                // Linking runs only after all three saves and works on the in-memory model lists,
                // so the returned workspaces carry their map and node graphs.
                _spaces = RebuildRelationship(_spaces, _maps, _nodes);
                return _spaces;
            }
            catch (Exception ex)
            {
                // A failure during conversion, saving or linking is only written to the console,
                // and the caller then gets an empty list.
                System.Console.WriteLine(ex.StackTrace);
            }
            return new List<WorkSpaceModel>();

        }

        /// <summary>
        /// Turns identifier references into object links in three passes: nodes to their sub-nodes
        /// and content maps, then maps to child maps and root nodes, then workspaces to root maps.
        /// If projects or maps is null, the method returns null. The lists are changed in place,
        /// and projects is returned.
        /// </summary>
        public List<WorkSpaceModel> RebuildRelationship(List<WorkSpaceModel> projects, List<MapModel> maps, List<NodeModel> nodes)
        {
            if (projects == null)
            {
                return null;
            }
            if (maps == null)
            {
                return null;
            }
            //根据每一个节点提供的ID关系
            foreach (var node in nodes)
            {
                if (node != null && node.subNodeIdentifiers != null)
                {
                    //给父节点加上子节点
                    foreach (var subID in node.subNodeIdentifiers)
                    {
                        // Each sub-node identifier is matched by a linear search, so the first
                        // node with that identifier wins. For example, if node A lists B's
                        // identifier, B joins A.SubNodeModels and B.ParentNodeModel becomes A.
                        var _node = nodes.Find(s => s.identifier.Equals(subID));
                        if (_node != null)
                        {
                            //父
                            node.SubNodeModels.Add(_node);
                            //子
                            _node.ParentNodeModel = node;
                        }
                    }
                }
                //加上引用节点
                if (node.contentMapIdentifiers != null)
                {
                    foreach (var contentID in node.contentMapIdentifiers)
                    {

                        // A matched content map records this node as its sourceNodeModel;
                        // identifiers with no match are skipped.
                        var _contentMap = maps.Find(s => s.identifier.Equals(contentID));
                        if (_contentMap != null)
                        {
                            node.ContentMapModels.Add(_contentMap);
                            _contentMap.sourceNodeModel = node;
                        }
                    }
                }
            }


            //根据图的ID关系“构造”
            foreach (var map in maps)
            {

                //父节点加上子节点
                if (map != null && map.childsIdentifiers != null)
                {
                    foreach (var childID in map.childsIdentifiers)
                    {
                        // Child links follow the node pass: the child map joins ChildFileModels
                        // and gets this map as its ParentFileModel.
                        var childMap = maps.Find(s => s.identifier.Equals(childID));
                        if (childMap != null)
                        {
                            map.ChildFileModels.Add(childMap);
                            childMap.ParentFileModel = map;
                        }
                    }
                }
                //绑内容
                if (!string.IsNullOrEmpty(map.rootNodeIdentifier))
                {

                    NodeModel rootNode = nodes.Find(s => s.identifier.Equals(map.rootNodeIdentifier));
                    // When no node matches the root identifier, this map gets no root node and no
                    // node list, and the loop moves on to the next map.
                    if (rootNode == null) continue;
                    rootNode.MapModel = map;
                    map.RootNodeModel = rootNode;
                    // GetAllNodes runs after the node pass above, so the sub-node links it follows
                    // are already in place.
                    map.NodeModels = rootNode.GetAllNodes();
                }
            }

            //找到所有没有父节点的图也就是根节点
            maps.FindAll(p => string.IsNullOrEmpty(p.parentIdentifier));
            //加上工作空间
            foreach (var project in projects)
            {
                if (project != null)
                {
                    if (!string.IsNullOrEmpty(project.rootFileIdentifier))
                    {
                        // A workspace is bound only to the map whose identifier equals its
                        // rootFileIdentifier; a workspace whose identifier is empty or unmatched
                        // is returned without maps.
                        MapModel sourceModel = maps.Find(s => s.identifier.Equals(project.rootFileIdentifier));
                        if (sourceModel != null)
                        {
                            sourceModel.WorkSpaceModel = project;
                            project.rootFileModel = sourceModel;
                            // This reads the child links set in the map pass, which is why
                            // workspaces are linked last.
                            project.MapModels = sourceModel.GetAllMapModel();
                        }
                    }
                }
            }
            return projects;
        }
    }
}
