/*
 * Tests that drive the repositories and table DALs against the normal, recycle and temp databases,
 * then compare what is read back with the in-memory models. Trees are flattened to strings by Maps
 * and Tree so a whole workspace can be checked in one equality. Because many saves finish later,
 * NewSpace, AddPage and AddNode wait until each step is stored before the next begins, and
 * assertions read through Settle. Workspace, map and node identifiers are fresh GUIDs in every
 * test, so rows left by earlier runs do not disturb results.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Business.BusinessModel;
using Business.BusinessModel.Repository;
using Business.Enum;
using Business.JsonData;
using DAL;
using Entity;
using Newtonsoft.Json;
using SQLite;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The data jobs driven through the repositories as the program calls them. Many saves are
    /// async void, so reads poll until the database holds what is expected.
    /// </summary>
    public class DataJobsTest
    {
        const DatabaseType N = DatabaseType.Normal;

        /// <summary>Polls for up to 5 s.</summary>
        static bool Wait(Func<bool> done)
        {
            // The first check runs at once and Thread.Sleep runs only after a failed check, so 250
            // tries of 20 ms give about 5 s before false is returned.
            for (int i = 0; i < 250; i++, Thread.Sleep(20)) if (done()) return true;
            return false;
        }

        /// <summary>Reads until the result equals expected or 5 s pass; returns the last read.</summary>
        static string Settle(string expected, Func<string> read)
        {
            string got = null;
            // The assignment inside the lambda keeps the last read even on timeout, so a failing
            // Assert.Equal shows what the database actually held.
            Wait(() => (got = read()) == expected);
            return got;
        }

        /// <summary>Map tree with its node trees; a listed child id without its model shows as "?".</summary>
        static string Maps(MapModel m)
        {
            // Gives name/fileType/layoutType/lineType/skinIndex{node tree}[children], with
            // children in childsIdentifiers order rather than ChildFileModels order, so a stored
            // order that differs changes the string.
            return m == null ? "null" : m.name + "/" + m.fileType + "/" + m.layoutType + "/" + m.lineType + "/" + m.skinIndex
                + "{" + Tree(m.RootNodeModel) + "}["
                + string.Join(",", m.childsIdentifiers.Select(id => Maps(m.ChildFileModels.Find(c => c.identifier == id) ?? new MapModel { name = "?" })))
                + "]";
        }

        static string Tree(NodeModel n)
        {
            // A null node gives "" and each node gives text(children), so the stored example reads
            // root(s(u()),t()).
            return n == null ? "" : n.nodeString + "("
                + string.Join(",", n.subNodeIdentifiers.Select(id => Tree(n.SubNodeModels.Find(c => c.identifier == id) ?? new NodeModel { nodeString = "?" })))
                + ")";
        }

        // The helpers below act as the user does: the next step comes once this one is stored, since
        // overlapping async saves of one row may land out of order.

        /// <summary>A new folder or map as DralaTor.AddNewPage makes it.</summary>
        static MapModel AddPage(MapModel folder, MMMapType type, string name)
        {
            MapRepository maps = new MapRepository(N);
            // The folder is saved before the map so the folder row already lists the new child;
            // the wait below needs both rows before returning.
            MapModel map = maps.AddNewMapModelFromMap(folder, 0, PageLayoutType.Classical, MMLineType.Round, type, false);
            map.name = name;
            maps.SaveToDatabase(folder);
            maps.SaveData(map);
            Wait(() => maps.GetModel(folder.identifier)?.childsIdentifiers.Contains(map.identifier) == true && maps.GetModel(map.identifier) != null);
            return map;
        }

        /// <summary>A new node as GraphCanvas.AddNewNodeControl and AddNodeControl make it.</summary>
        static NodeModel AddNode(NodeModel parent, string text)
        {
            // The node takes its map from the parent; AddSubModel links and saves it, and the wait
            // covers both the parent's list and the new row.
            NodeModel node = new NodeModel { nodeType = MMNodeType.Normal, MapModel = parent.MapModel, mapIdentifier = parent.mapIdentifier, nodeString = text };
            NodeRepository nodes = new NodeRepository(N);
            nodes.AddSubModel(node, null, parent);
            Wait(() => nodes.GetModel(parent.identifier)?.subNodeIdentifiers.Contains(node.identifier) == true && nodes.GetModel(node.identifier) != null);
            return node;
        }

        /// <summary>A workspace from a template with a folder holding maps A (nodes x, y, z under x) and B (node "Apple").</summary>
        static WorkSpaceModel NewSpace(out MapModel a)
        {
            WorkSpaceModel space = new WorkSpaceRepository(N).CreateWorkSpaceModel(2, PageLayoutType.HoriLayout, MMLineType.Curve);
            // Waits until the template workspace is fully stored so the folder is added to a
            // settled parent row.
            Wait(() => StoredSpace(N, space.identifier) == Maps(space.rootFileModel));
            MapModel folder = AddPage(space.rootFileModel, MMMapType.Group, "Folder");
            a = AddPage(folder, MMMapType.Item, "A");
            MapModel b = AddPage(folder, MMMapType.Item, "B");
            // x is added before y, so the root's children are x then y and z sits under x; the
            // test at 107 depends on this order.
            AddNode(AddNode(a.RootNodeModel, "x"), "z");
            AddNode(a.RootNodeModel, "y apple pie");
            AddNode(b.RootNodeModel, "Apple");
            return space;
        }

        static string StoredSpace(DatabaseType database, string id)
        {
            return Maps(new WorkSpaceRepository(database).GetSpaceModel(id)?.rootFileModel);
        }

        [Fact]
        public void WorkspaceWithFolderMapsAndNodesIsReadBackAsTheSameTree()
        {
            WorkSpaceModel space = NewSpace(out MapModel a);
            NodeRepository nodes = new NodeRepository(N);
            NodeModel x = a.RootNodeModel.SubNodeModels[0], z = x.SubNodeModels[0], y = a.RootNodeModel.SubNodeModels[1];
            NodeModel w = AddNode(y, "w");
            // Moves z under y, which the next assertion checks on the models before the stored
            // rows are compared.
            nodes.MoveToParentModel(y, null, true, z);
            Assert.Same(y, z.ParentNodeModel);
            // Prefixing z's stored parentIdentifier means both the parent link and y's subtree
            // read from the database must match.
            Assert.Equal(y.identifier + Tree(y), Settle(y.identifier + Tree(y), () => nodes.GetModel(z.identifier).parentIdentifier + Tree(new MapRepository(N).CreateNodeTreeFromDB(y.identifier, a))));
            nodes.Delete(w.ParentNodeModel, w);
            a.RootNodeModel.nodeString = "A root";
            nodes.SaveToDatabase(a.RootNodeModel);

            Assert.Equal(space.rootFileModel.GetAllMapModel(), space.MapModels);
            string expected = Maps(space.rootFileModel);
            // After the move, w's delete and the rename, A reads A root(x(),y apple pie(z())): w
            // is gone and z hangs under y.
            Assert.Contains("A root(x(),y apple pie(z()))", expected);
            Assert.Equal(expected, Settle(expected, () => Maps(new WorkSpaceRepository(N).GetAllWorkspaceModel().Single(s => s.identifier == space.identifier).rootFileModel)));
            // GetModel returning null is mapped to "gone", so this passes only once w's row has
            // been removed.
            Assert.Equal("gone", Settle("gone", () => nodes.GetModel(w.identifier)?.nodeString ?? "gone"));
        }

        [Fact]
        public void CopiedMapHasNewIdentifiersSameContentAndOwnRows()
        {
            NewSpace(out MapModel a);
            MapRepository maps = new MapRepository(N);
            // The copy is made only after A's whole node tree is readable from the database.
            Assert.Equal(Tree(a.RootNodeModel), Settle(Tree(a.RootNodeModel), () => Tree(maps.CreateNodeTreeFromDB(a.rootNodeIdentifier, a))));
            MapModel copy = maps.CopyMapModel(a, true);

            Assert.Equal(Maps(a), Maps(copy));
            // No node of A may share an identifier with the copy's nodes or the copy itself.
            Assert.Empty(a.RootNodeModel.GetAllNodes().Select(n => n.identifier).Intersect(copy.NodeModels.Select(n => n.identifier).Append(copy.identifier)));
            // Deleting the original must leave the copy's nodes alone.
            maps.Delete(a);
            // A deleted root leaves CreateNodeTreeFromDB with no tree, which Tree shows as "".
            Assert.Equal("", Settle("", () => Tree(maps.CreateNodeTreeFromDB(a.rootNodeIdentifier, a))));
            // The copy's row has no node tree attached, so it is built from the database before
            // comparing.
            Assert.Equal(Maps(copy), Settle(Maps(copy), () => { MapModel m = maps.GetModel(copy.identifier); if (m != null) m.RootNodeModel = maps.CreateNodeTreeFromDB(m.rootNodeIdentifier, m); return Maps(m); }));
        }

        [Fact]
        public void NodesAreFoundByKeyInEveryMap()
        {
            WorkSpaceModel space = NewSpace(out MapModel a);
            List<Business.BusinessModel.Model.SearchResult> found = new MapRepository(N).SearchResultForNodeWithKey("APPLE", space.rootFileModel);

            // "APPLE" matches both "apple" and "Apple", so the search ignores case; results come
            // map by map, A first.
            Assert.Equal(new[] { "A:y apple pie", "B:Apple" }, found.SelectMany(r => r.nodeModels.Select(n => r.mapModel.name + ":" + n.nodeString)));
        }

        [Fact]
        public void MapsOfferedAsContentOfANodeLeaveOutItsOwnMap()
        {
            WorkSpaceModel space = NewSpace(out MapModel a);
            List<MapModel> offered = new MapRepository(N).SearchFitContentMapForNodeModel(a.RootNodeModel.SubNodeModels[0], space.rootFileModel);

            Assert.DoesNotContain(a, offered);
            Assert.Contains(offered, m => m.name == "B");
        }

        [Fact]
        public void RecycledMapAndWorkspaceAreInTheRecycleDatabase()
        {
            WorkSpaceModel space = NewSpace(out MapModel a);
            RecycleRepository recycle = new RecycleRepository();
            // The recycle database outlives each test, so only records added here are checked.
            List<string> before = recycle.GetAll().Select(r => r.identifier).ToList();
            recycle.RecycleData(a);
            recycle.RecycleData(space);

            List<RecycleRecord> records = recycle.GetAll().Where(r => !before.Contains(r.identifier)).ToList();
            // A map is recorded as File and a workspace as Project.
            RecycleRecord map = records.Single(r => r.type == RecycleRecordType.File), project = records.Single(r => r.type == RecycleRecordType.Project);
            Assert.Equal(new[] { "A", space.name }, new[] { map.name, project.name });
            Assert.Equal(Maps(space.rootFileModel), Settle(Maps(space.rootFileModel), () => StoredSpace(DatabaseType.Recycle, project.identifier)));
            MapRepository recycled = new MapRepository(DatabaseType.Recycle);
            Assert.Equal(Maps(a), Settle(Maps(a), () => { MapModel m = recycled.GetMapModel(map.identifier, new List<MapModel>()); if (m != null) m.RootNodeModel = recycled.CreateNodeTreeFromDB(m.rootNodeIdentifier, m); return Maps(m); }));
            // Reads the recycle SQLite file under the user's application data folder directly,
            // read-only, to check raw rows.
            using (SQLiteConnection db = new SQLiteConnection(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "DralaTorAPP", "DralaTor", "1.0.0.0", "recycleData.sqlite"), SQLiteOpenFlags.ReadOnly))
            {
                FileTable row = db.Find<FileTable>(map.identifier);
                // The recycled map row keeps its parent and workspace links.
                Assert.Equal(new[] { a.parentIdentifier, a.workSpaceIdentifier }, new[] { row.parentIdentifier, row.workSpaceIdentifier });
                Assert.Equal(space.name, db.Find<RecycleTable>(project.identifier).name);
            }
            // Recycling removes the map from the normal database.
            Assert.Null(new MapRepository(N).GetModel(map.identifier));
        }

        /// <summary>
        /// Single-quoted JSON, which Newtonsoft.Json accepts; identifier lists are comma-separated
        /// strings, font holds name, size and style separated by "|", and imageSize holds Width and
        /// Height.
        /// </summary>
        const string Reply = @"{'state':'200',
            'tworkspaces':[{'identifier':'W#','name':'Cloud','rootFileIdentifier':'F#'}],
            'tfiles':[{'identifier':'F#','workSpaceIdentifier':'W#','name':'Root','type':0,'childsIdentifiers':'M#'},
                      {'identifier':'M#','workSpaceIdentifier':'W#','parentIdentifier':'F#','rootNodeIdentifier':'R#','name':'Map','type':1,'layoutType':1,'lineType':2,'skinIndex':3,'childsIdentifiers':''}],
            'tnodes':[{'identifier':'R#','mapIdentifier':'M#','nodeType':0,'nodeString':'root','subNodeIdentifiers':'S#,T#','font':'name=Arial|size=12|style=1|'},
                      {'identifier':'S#','parentIdentifier':'R#','mapIdentifier':'M#','nodeType':1,'nodeString':'s','subNodeIdentifiers':'U#'},
                      {'identifier':'T#','parentIdentifier':'R#','mapIdentifier':'M#','nodeType':1,'nodeString':'t'},
                      {'identifier':'U#','parentIdentifier':'S#','mapIdentifier':'M#','nodeType':2,'nodeString':'u','imageSize':'Width=10,Height=20'}]}";

        static DownloadModel Download(string reply)
        {
            // Every '#' in one call gets the same GUID suffix, so the rows still refer to each
            // other, while separate calls never share identifiers.
            return JsonConvert.DeserializeObject<DownloadModel>(reply.Replace("#", "-" + Guid.NewGuid()));
        }

        [Fact]
        public void DownloadReplyIsRebuiltIntoWorkspacesAndSaved()
        {
            List<WorkSpaceModel> spaces = Download(Reply).SaveData(ClientType.Student);

            WorkSpaceModel space = Assert.Single(spaces);
            // The root file has no node tree, hence {}; the fields it omits come back as
            // VertiLayout, Normal and 0, and the map's type 1, layoutType 1, lineType 2 and
            // skinIndex 3 read as Item/HoriLayout/Curve/3.
            const string expected = "Root/Group/VertiLayout/Normal/0{}[Map/Item/HoriLayout/Curve/3{root(s(u()),t())}[]]";
            Assert.Equal(expected, Maps(space.rootFileModel));
            Assert.Equal(new[] { "Root", "Map" }, space.MapModels.Select(m => m.name));
            NodeModel u = space.MapModels[1].NodeModels.Single(n => n.nodeString == "u");
            // Values are compared as strings: the font text is split into name Arial, size 12 and
            // style 1, and imageSize into the pair 10 and 20.
            Assert.Equal(new[] { "Arial", "12", "1", "10", "20" }, new object[] { space.MapModels[1].RootNodeModel.fontname, space.MapModels[1].RootNodeModel.fontsize, space.MapModels[1].RootNodeModel.fontstyle, u.imageSize.Key, u.imageSize.Value }.Select(Convert.ToString));
            Assert.Equal(expected, Settle(expected, () => StoredSpace(N, space.identifier)));

            // A cloud preview goes to the cache database, not the user's.
            space = Download(Reply).SaveData(ClientType.Cloud).Single();
            Assert.Equal(expected, Settle(expected, () => StoredSpace(DatabaseType.Temp, space.identifier)));
            // Maps prints "null" when no workspace is found, showing nothing reached the normal
            // database.
            Assert.Equal("null", StoredSpace(N, space.identifier));
        }

        [Fact]
        public void RowIsDeletedByItsModel()
        {
            WorkSpaceTableDal spaces = new WorkSpaceTableDal(N);
            WorkSpaceTable row = new WorkSpaceTable { identifier = Guid.NewGuid().ToString(), name = "gone" };
            spaces.Save(row);
            Assert.True(spaces.Delete(row));
            Assert.False(spaces.Exist(row.identifier));
        }

        [Fact]
        public void NodeRowMovesUnderAChildlessNodeAndWithinItsOwnParent()
        {
            NodeTableDal dal = new NodeTableDal(N);
            string p = Guid.NewGuid().ToString(), a = Guid.NewGuid().ToString(), b = Guid.NewGuid().ToString();
            dal.Save(new NodeTable { identifier = p, subNodeIdentifiers = a + "," + b });
            dal.Save(new NodeTable { identifier = a, parentIdentifier = p, subNodeIdentifiers = "" });
            dal.Save(new NodeTable { identifier = b, parentIdentifier = p, subNodeIdentifiers = "" });
            // Moving a under its own parent puts it last: "a,b" becomes "b,a".
            dal.MoveNode(a, p);
            Assert.Equal(b + "," + a, dal.GetModel(p).subNodeIdentifiers);
            // b leaves p for a childless a: p keeps only a, a lists b, and b's parent becomes a.
            dal.MoveNode(b, a);
            Assert.Equal(new[] { a, b, a }, new[] { dal.GetModel(p).subNodeIdentifiers, dal.GetModel(a).subNodeIdentifiers, dal.GetModel(b).parentIdentifier });
        }

        [Fact]
        public void HarmlessMistakesGiveNullOrEmpty()
        {
            // Unknown identifiers give null and empty id lists give empty results rather than
            // errors.
            MapModel map = new MapRepository(N).GetModel("no such map");
            Assert.Null(map);
            Assert.Null(new WorkSpaceRepository(N).GetSpaceModel("no such space"));
            Assert.Null(new MapRepository(N).CreateNodeTreeFromDB("no such node", new MapModel()));
            Assert.Null(new RecycleRepository().GetModel("no such record"));
            Assert.Empty(new MapRepository(N).GetListByIdList(new List<string>()));
            Assert.Empty(new NodeRepository(N).GetListByIdList(new List<string>()));
            Assert.Empty(new WorkSpaceRepository(N).GetListByIdList(new List<string>()));

            // Replies lacking a list, or naming a root node that did not come, lose nothing else.
            Assert.Empty(new DownloadModel { tworkspaces = new List<ServerSpaceModel>(), tfiles = new List<ServerMapModel>() }.SaveData(ClientType.Student));
            // The map still loads when its root node row never came; its node tree is just empty.
            WorkSpaceModel space = Download(Reply.Replace("'rootNodeIdentifier':'R#'", "'rootNodeIdentifier':'gone'")).SaveData(ClientType.Student).Single();
            Assert.Equal("Root/Group/VertiLayout/Normal/0{}[Map/Item/HoriLayout/Curve/3{}[]]", Maps(space.rootFileModel));
        }
    }
}
