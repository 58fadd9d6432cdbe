/*
 * Starts the real application once per test class by invoking its entry point on a separate STA
 * thread, then runs each test body on that window's thread through BeginInvoke. Tests reach menus,
 * buttons and handlers through reflection on private fields and methods. Modal dialogs opened by a
 * handler are answered by Answer, a timer on the same thread that applies queued steps to new
 * modal forms; a step's failure is kept in _answerError and rethrown by Run. Saves finish on other
 * threads, so stored results are polled with Wait, and some tests read another process's SQLite
 * file or printed PDF.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using BriraTix.FormAndCtrls;
using Business;
using Business.BusinessModel;
using Business.BusinessModel.Model;
using Business.BusinessModel.Repository;
using Business.Enum;
using Common;
using DAL;
using DralaTorAPP;
using DralaTorAPP.Inner;
using Entity;
using GraphicsLayoutHelper;
using SQLite;
using Xunit;
using Timer = System.Windows.Forms.Timer;

namespace Tests
{
    /// <summary>
    /// The main window's other jobs, on the window Program.Main opens, through its menus, buttons and
    /// handlers. Dialogs are answered from a timer.
    /// </summary>
    public class WindowJobsTests : IClassFixture<WindowJobsTests.Started>
    {
        /// <summary>
        /// The normal database, used by every repository created in these tests.
        /// </summary>
        const DatabaseType N = DatabaseType.Normal;
        /// <summary>
        /// Expected tree and node texts: NewTree is a project as NewProject leaves it, a root
        /// folder with one map; Exported is the exported map's root with one empty child and one
        /// image.
        /// </summary>
        const string NewTree = "新建文件夹(新建文件())", Exported = "中心节点(子节点(),img())";
        /// <summary>
        /// Set by the fixture and read by every helper that must reach the window's thread.
        /// </summary>
        static DralaTor _window;
        /// <summary>
        /// Holds the first failure from a dialog step; Run takes it over after the body and clears
        /// it, so the failure surfaces in the test that caused it.
        /// </summary>
        static ExceptionDispatchInfo _answerError;

        /// <summary>Program.Main on a UI thread whose loop ends with the class (no thread may keep reading the display).</summary>
        public sealed class Started : IDisposable
        {
            readonly Thread _ui;

            public Started()
            {
                // The last project of the previous run is the one Program.Main opens.
                WorkSpaceModel last = new WorkSpaceRepository(N).CreateWorkSpaceModel(0, PageLayoutType.VertiLayout, MMLineType.Curve);
                // This poll runs before _window is set, so the InvokeRequired check yields null
                // and no DoEvents runs on the test thread.
                Assert.True(Wait(() => Saved(last)));
                ConfigHelper.UpdateLastDralaTorId(last.identifier);
                // The pointer stays off the pages, whose nodes show hover marks (the screenshot compares pages).
                Cursor.Position = Point.Empty;
                // Invoking the assembly's entry point with an empty argument array runs
                // Program.Main, message loop included, on this thread; IsBackground keeps the
                // thread from holding the test process open.
                _ui = new Thread(() => typeof(DralaTor).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] })) { IsBackground = true };
                // Windows Forms needs a single-threaded apartment on its UI thread.
                _ui.SetApartmentState(ApartmentState.STA);
                _ui.Start();
                // Up to 300 polls of 100 ms, about 30 s, for a visible main window showing that
                // project. ToList snapshots OpenForms, which the UI thread may change meanwhile.
                Assert.True(Wait(() => (_window = Application.OpenForms.OfType<DralaTor>().ToList().FirstOrDefault(f => f.Visible && f.CurrSpaceModel?.identifier == last.identifier)) != null, 300));
            }

            public void Dispose()
            {
                // Disposed, not closed: closing the last main window ends the whole application.
                _window.Invoke(new Action(() => Application.OpenForms.OfType<DralaTor>().Where(f => !f.InvokeRequired).ToList().ForEach(f => f.Dispose())));
                // Waits at most ten seconds for Program.Main's thread to return.
                _ui.Join(10000);
            }
        }

        /// <summary>Runs body on the window's thread.</summary>
        static void Run(Action<DralaTor> body)
        {
            ExceptionDispatchInfo error = null;
            // BeginInvoke queues the body on the window's thread; the test thread only waits on
            // the handle, so it never blocks the UI thread.
            IAsyncResult done = _window.BeginInvoke(new Action(() =>
            {
                try { body(_window); }
                catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
                // A dialog step's error replaces the body's own and is then cleared, so the next
                // Run starts without it.
                error = _answerError ?? error;
                _answerError = null;
            }));
            // Two minutes at most; a body stuck in a dialog nobody answers fails here.
            Assert.True(done.AsyncWaitHandle.WaitOne(120000), "the window did not finish the job");
            // ExceptionDispatchInfo rethrows on the test thread and keeps the original stack
            // trace.
            error?.Throw();
        }

        /// <summary>Polls for up to a tenth of ticks seconds, letting the messages run on the window's thread.</summary>
        static bool Wait(Func<bool> done, int ticks = 100)
        {
            // The sleep is in the loop's step, so a condition already true returns at once. The
            // default of 100 ticks is about 10 s.
            for (int i = 0; i < ticks; i++, Thread.Sleep(100))
            {
                // DoEvents runs only on the window's own thread, which is where test bodies call
                // Wait from; elsewhere the UI thread keeps pumping its own messages.
                if (_window?.InvokeRequired == false) Application.DoEvents();
                if (done()) return true;
            }
            return false;
        }

        /// <summary>A project's maps and root nodes are in the database.</summary>
        static bool Saved(WorkSpaceModel p) => p.MapModels.All(m => new MapRepository(N).GetModel(m.identifier) != null
            && (m.rootNodeIdentifier == null || new NodeRepository(N).GetModel(m.rootNodeIdentifier) != null));

        /// <summary>A new project in the tree, as the tree menu's "new map" on blank space makes it.</summary>
        static WorkSpaceModel NewProject(DralaTor w)
        {
            WorkSpaceModel p = new WorkSpaceRepository(N).CreateWorkSpaceModel(0, PageLayoutType.VertiLayout, MMLineType.Curve);
            // The project is loaded into the window only after its maps and root nodes can be read
            // back.
            Assert.True(Wait(() => Saved(p)));
            w.LoadPageByWorkSpaceModel(p, ClientType.Student);
            return p;
        }

        /// <summary>
        /// Non-public instance members, which F and Call reach.
        /// </summary>
        const BindingFlags Own = BindingFlags.Instance | BindingFlags.NonPublic;

        static T F<T>(object o, string name) => (T)o.GetType().GetField(name, Own).GetValue(o);

        /// <summary>
        /// GetMethod by name alone throws AmbiguousMatchException if the type has more than one
        /// method of that name.
        /// </summary>
        static object Call(object o, string name, params object[] args) => o.GetType().GetMethod(name, Own).Invoke(o, args);

        static void Click(object form, string control) => Click(F<Control>(form, control));

        /// <summary>A left click, whichever of Click and MouseClick the control answers.</summary>
        static void Click(Control c)
        {
            // Each event goes through Call, so OnClick gets EventArgs.Empty and OnMouseClick gets
            // a left click at (5,5).
            Call(c, "OnClick", EventArgs.Empty);
            Call(c, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
        }

        /// <summary>Chooses an entry of the tree's right-click menu.</summary>
        static void TreeMenu(DralaTor w, string text) => ((ContextMenu)Call(w, "CreateTreeViewMenu")).MenuItems.Cast<MenuItem>().Single(m => m.Text == text).PerformClick();

        /// <summary>Chooses a project in a submenu of the menu bar's project menu.</summary>
        static void ProjectMenu(DralaTor w, string submenu, WorkSpaceModel project)
        {
            ToolStripDropDownButton projects = F<ToolStripDropDownButton>(w, "toolStripDropDownButton_Project");
            // The drop-down is shown before the click and hidden afterwards. Inside the submenu,
            // the project entry is matched by the identifier in its Tag, not by its text.
            projects.ShowDropDown();
            ((ToolStripMenuItem)projects.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == submenu)).DropDownItems.Cast<ToolStripItem>().Single(i => (string)i.Tag == project.identifier).PerformClick();
            projects.HideDropDown();
        }

        /// <summary>
        /// Chooses an entry of a recycle list item's right-click menu. Under Mono the menu opens before
        /// the click selects the item, so another item stays selected.
        /// </summary>
        static void Choose(TreeNode item, string text)
        {
            // The first other item takes the selection, or none when the list holds only this
            // item.
            item.TreeView.SelectedNode = item.TreeView.Nodes.Cast<TreeNode>().FirstOrDefault(n => n != item);
            item.ContextMenu.MenuItems.Cast<MenuItem>().Single(i => i.Text == text).PerformClick();
        }

        static TreeView Tv(DralaTor w) => F<TreeView>(w, "FileTreeView");

        static void Select(DralaTor w, string mapId)
        {
            // A null id clears the selection. _isClickInTreeViewBlank is set by hand to agree,
            // because no real mouse click sets it here.
            Tv(w).SelectedNode = mapId == null ? null : w.MgrForTreeView.GetTreeNode(mapId);
            typeof(DralaTor).GetField("_isClickInTreeViewBlank", Own).SetValue(w, mapId == null);
        }

        /// <summary>Answers the next modal forms, one step each, from a timer on the window's thread.</summary>
        static void Answer(params Action<Form>[] steps)
        {
            // Steps are used in order, one per newly seen modal form.
            Queue<Action<Form>> queue = new Queue<Action<Form>>(steps);
            HashSet<Form> answered = new HashSet<Form>();
            // A Windows Forms timer raises Tick on the thread that started it, the window's, so
            // steps run among the messages of the open modal loop.
            Timer timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                // Takes the newest visible modal form not yet handled. Remembering answered forms
                // keeps a dialog that is still closing from getting a second step.
                Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible && !answered.Contains(f));
                if (form == null) return;
                answered.Add(form);
                Action<Form> step = queue.Dequeue();
                // The timer stops with the last step. With two steps, as in the import, the second
                // goes to the next new modal form.
                if (queue.Count == 0) timer.Stop();
                // A failing step closes its dialog, so the handler returns and the test reports it.
                try { step(form); }
                catch (Exception x) { _answerError = _answerError ?? ExceptionDispatchInfo.Capture(x); form.Close(); }
            };
            timer.Start();
        }

        /// <summary>
        /// Searches the form's whole control tree by control name and clicks the first match.
        /// </summary>
        static Action<Form> Press(string button) => f => ((Button)f.Controls.Find(button, true)[0]).PerformClick();

        /// <summary>
        /// Depth-first: each child, followed by its own descendants.
        /// </summary>
        static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));

        /// <summary>Types the path into a file dialog and confirms it.</summary>
        static Action<Form> FileName(string path) => f =>
        {
            // The editable ComboBox of exactly that type is taken as the file-name box; the
            // exact-type check passes over derived combo boxes.
            All(f).OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
            ((Button)f.AcceptButton).PerformClick();
        };

        static readonly Action<Form> Ok = f => All(f).OfType<Button>().First(b => b.Text == "OK").PerformClick();

        /// <summary>
        /// Tree, Maps and Nodes write a tree as Name(child,child); a folder with one empty map
        /// gives A(B()).
        /// </summary>
        static string Tree(TreeNode n) => n.Text + "(" + string.Join(",", n.Nodes.Cast<TreeNode>().Select(Tree)) + ")";

        static string Maps(MapModel m) => m.name + "(" + string.Join(",", m.ChildFileModels.Select(Maps)) + ")";

        /// <summary>
        /// Image nodes are written as img, since they carry no text to compare.
        /// </summary>
        static string Nodes(NodeModel n) => (n.nodeType == MMNodeType.Image ? "img" : n.nodeString) + "(" + string.Join(",", n.SubNodeModels.Select(Nodes)) + ")";

        [Fact]
        public void RecycleBinListsWhatWasDeletedAndTheTreeGetsItBack()
        {
            Run(w =>
            {
                // project will be deleted whole, while holder loses its first map.
                WorkSpaceModel project = NewProject(w), holder = NewProject(w);
                MapModel map = holder.rootFileModel.GetFirstItemMapModel();
                Click(w, "pictureBtn_AddVertiMnt");
                // The page that is current after this click is remembered in kept and shown again
                // before the restore.
                string kept = w.MgrForPage.GetCurrPage().Id;
                Select(w, map.identifier);
                // Each Answer is set up before the action, because the action's handler waits
                // inside the confirmation dialog until the timer presses btn_OK.
                Answer(Press("btn_OK"));
                TreeMenu(w, "删除");
                Assert.Null(w.MgrForTreeView.GetTreeNode(map.identifier));
                Answer(Press("btn_OK"));
                ProjectMenu(w, "删除项目", project);
                Assert.Null(w.MgrForTreeView.GetTreeNode(project.rootFileIdentifier));
                Assert.DoesNotContain(project, DralaTorMgr.GetInstance().SpaceModels);

                // The list below the tree shows both, each under the identity of its recycled copy.
                TreeView bin = F<TreeView>(w, "tv_localRecycle");
                // Entries are found by sourceIdentifier, because each recycled copy has an
                // identifier of its own. The lambdas search the list again on every call.
                Func<TreeNode> mapEntry = () => bin.Nodes.Cast<TreeNode>().FirstOrDefault(n => (n.Tag as MapModel)?.sourceIdentifier == map.identifier);
                Func<TreeNode> projectEntry = () => bin.Nodes.Cast<TreeNode>().FirstOrDefault(n => (n.Tag as WorkSpaceModel)?.rootFileModel.sourceIdentifier == project.rootFileIdentifier);
                // The deleted project's two maps, its root folder and its map, must be in the
                // recycle database before the list is opened.
                Assert.True(Wait(() => new RecycleRepository().GetAll().Select(r => new WorkSpaceRepository(DatabaseType.Recycle).GetWorkSpaceModel(r.identifier)).Any(p => p?.MapModels.Count == 2)), "recycled project");
                // Clicking pictureBox_recycleListClose makes the list visible, as the next wait
                // checks.
                Click(F<PictureBox>(w, "pictureBox_recycleListClose"));
                Assert.True(Wait(() => bin.Visible && mapEntry() != null && projectEntry() != null), "listed " + bin.Nodes.Count);
                Assert.Equal("新建文件()", Tree(mapEntry()));
                Assert.Equal(NewTree, Tree(projectEntry()));
                // The count label shows the number of recycle records in parentheses.
                Assert.Equal("(" + new RecycleRepository().GetAll().Count + ")", F<Label>(w, "label_recycleCount").Text);

                // Restored, the map is back in its project and the project back in the tree.
                MapModel restored = (MapModel)mapEntry().Tag;
                w.ShowPage(kept);
                Answer(Ok);
                Choose(mapEntry(), "还原文件");
                // The restored map hangs under holder's root again, and its page opens as Student.
                Assert.Same(w.MgrForTreeView.GetTreeNode(holder.rootFileIdentifier), w.MgrForTreeView.GetTreeNode(restored.identifier).Parent);
                Assert.Equal(ClientType.Student, w.MgrForPage.GetPage(restored.identifier).ClientType);
                WorkSpaceModel restoredProject = (WorkSpaceModel)projectEntry().Tag;
                Answer(Ok);
                Choose(projectEntry(), "还原项目");
                Assert.Equal(NewTree, Tree(w.MgrForTreeView.GetTreeNode(restoredProject.rootFileIdentifier)));
                // Both entries leave the list once they are restored.
                Assert.Null(mapEntry());
                Assert.Null(projectEntry());
                Assert.True(Wait(() => new WorkSpaceRepository(N).GetWorkSpaceModel(restoredProject.identifier)?.MapModels.Count == 2
                    && new MapRepository(N).GetModel(holder.rootFileIdentifier).childsIdentifiers.Contains(restored.identifier)));

                // Deleted for good, the restored map leaves the list and the recycle database.
                Select(w, restored.identifier);
                Answer(Press("btn_OK"));
                TreeMenu(w, "删除");
                Assert.True(Wait(() => mapEntry() != null));
                // The second delete makes a new recycled copy with its own identifier, read here
                // before the permanent delete removes it.
                string recycledId = ((MapModel)mapEntry().Tag).identifier;
                Answer(Press("btn_OK"));
                Choose(mapEntry(), "彻底删除");
                Assert.Null(mapEntry());
                Assert.True(Wait(() => new RecycleRepository().GetModel(recycledId) == null && new MapRepository(DatabaseType.Recycle).GetModel(recycledId) == null));
            });
        }

        [Fact]
        public void PastedMapAndProjectAreCopiesWithNewIdentifiers()
        {
            Run(w =>
            {
                WorkSpaceModel project = NewProject(w);
                MapModel map = project.rootFileModel.GetFirstItemMapModel();
                TreeNode root = w.MgrForTreeView.GetTreeNode(project.rootFileIdentifier);
                int projects = Tv(w).Nodes.Count;

                // Nothing copied: pasting adds nothing.
                PasteBoard.DefaultPasteBoard().AddMapModels(new List<MapModel>());
                // An empty copy list on the paste board makes the paste below change nothing.
                Select(w, map.identifier);
                TreeMenu(w, "粘贴");
                Assert.Equal(NewTree, Tree(root));

                // Copying the selected map and pasting it onto the root folder appends a second
                // map. Its identifiers and root node are new, but its node tree text is equal.
                TreeMenu(w, "复制");
                Select(w, project.rootFileIdentifier);
                TreeMenu(w, "粘贴");
                Assert.Equal("新建文件夹(新建文件(),新建文件())", Tree(root));
                MapModel copy = (MapModel)root.Nodes[1].Tag;
                Assert.NotEqual(map.identifier, copy.identifier);
                Assert.NotEqual(map.RootNodeModel.identifier, copy.RootNodeModel.identifier);
                Assert.Equal(Nodes(map.RootNodeModel), Nodes(copy.RootNodeModel));
                Assert.True(Wait(() => new WorkSpaceRepository(N).GetWorkSpaceModel(project.identifier).MapModels.Select(m => m.identifier).Contains(copy.identifier)));

                // A copied project pastes on blank space as a new project.
                Select(w, project.rootFileIdentifier);
                TreeMenu(w, "复制");
                // Select(w, null) marks blank space, where a copied project pastes as a new
                // top-level project.
                Select(w, null);
                TreeMenu(w, "粘贴");
                Assert.Equal(projects + 1, Tv(w).Nodes.Count);
                TreeNode pasted = Tv(w).Nodes.Cast<TreeNode>().Last();
                WorkSpaceModel space = ((MapModel)pasted.Tag).WorkSpaceModel;
                Assert.Equal(Tree(root), Tree(pasted));
                // No map identifier is shared with the source project.
                Assert.Empty(space.MapModels.Select(m => m.identifier).Intersect(project.MapModels.Select(m => m.identifier)));
                Assert.Contains(space, DralaTorMgr.GetInstance().SpaceModels);
                // Three maps: the root folder and its two maps.
                Assert.True(Wait(() => new WorkSpaceRepository(N).GetWorkSpaceModel(space.identifier)?.MapModels.Count == 3));
            });
        }

        [Fact]
        public void ExportedMapImportsBackWithItsImages()
        {
            // A fresh temp folder holds the export, the picture, the text file and the second
            // start's home.
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()), file = Path.Combine(dir, "map.dralator");
            Directory.CreateDirectory(dir);
            string picture = Path.Combine(dir, "red.png");
            // A 40×30 picture cleared to red; its size and centre pixel are checked after the
            // round trip.
            using (Bitmap red = new Bitmap(40, 30))
            {
                using (Graphics g = Graphics.FromImage(red)) g.Clear(Color.Red);
                red.Save(picture);
            }
            MapModel map = null;
            Run(w =>
            {
                WorkSpaceModel project = NewProject(w);
                map = project.rootFileModel.GetFirstItemMapModel();
                GraphCanvas page = w.MgrForPage.GetCurrPage();
                // One main child and one image node under the root give Exported once the saves
                // have finished.
                page.AddNewNodeControl(MMNodeType.Main, page.RootNode);
                page.AddImageNodeControl(page.RootNode, picture);
                Assert.True(Wait(() => Nodes(new MapRepository(N).CreateNodeTreeFromDB(map.rootNodeIdentifier, map)) == Exported));

                Select(w, map.identifier);
                // The save dialog opened by the export handler gets the file path.
                Answer(FileName(file));
                F<ToolStripMenuItem>(w, "toolStripMenuItem_Export").PerformClick();
                Assert.True(File.Exists(file));

                // Imported into its own database, where the map is, a new copy is asked for.
                Answer(FileName(file), Press("btn_CreateNew"));
                F<ToolStripMenuItem>(w, "toolStripMenuItem_Import").PerformClick();
                TreeNode root = w.MgrForTreeView.GetTreeNode(project.rootFileIdentifier);
                Assert.Equal("新建文件夹(新建文件(),新建文件())", Tree(root));
                MapModel copy = (MapModel)root.Nodes[1].Tag;
                Assert.Equal(Exported, Nodes(copy.RootNodeModel));
                NodeModel image = copy.NodeModels.Single(n => n.nodeType == MMNodeType.Image);
                using (Image copied = Util.ByteToImage(image.contentImage))
                    Assert.Equal(new Size(40, 30), copied.Size);
                // The image node's picture file must also be written to the local resource path.
                Assert.True(Wait(() => File.Exists(LocalConfigHelper.GetImageNodeResFile(image.identifier))));

                // A file that is not an export, handed to the window as another start does, changes nothing.
                string text = Path.Combine(dir, "note.dralator");
                File.WriteAllText(text, "not an export");
                int count = Tv(w).Nodes.Count;
                // A block of three pointers with only the third slot set, to an ANSI copy of the
                // text file's path; the ANSI copy is not freed.
                IntPtr data = Marshal.AllocHGlobal(3 * IntPtr.Size);
                Marshal.WriteIntPtr(data, 2 * IntPtr.Size, Marshal.StringToHGlobalAnsi(text));
                Message m = Message.Create(w.Handle, 0x004A, IntPtr.Zero, data);
                // WindowTarget.OnMessage passes the message through the window's own handling
                // without a real send.
                w.WindowTarget.OnMessage(ref m);
                Assert.Equal(count, Tv(w).Nodes.Count);
            });

            // A start given the file, on an empty database, imports it as a new project with its picture.
            string home = Path.Combine(dir, "home"), config = Path.Combine(home, ".config"), db = Path.Combine(config, "DralaTorAPP", "DralaTor", "1.0.0.0");
            // mono starts the application with the export file as its only argument.
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DralaTorAPP.exe") + "\" \"" + file + "\"") { UseShellExecute = false };
            // HOME and XDG_CONFIG_HOME point into the temp folder, so the second process starts
            // from a configuration folder that holds nothing yet and its database lies under db.
            start.EnvironmentVariables["HOME"] = home;
            start.EnvironmentVariables["XDG_CONFIG_HOME"] = config;
            using (Process second = Process.Start(start))
            {
                // Read returns null until the database file exists and opens, so images() is used
                // with ?.
                Func<List<NodeTable>> images = () => Read(db, c => c.Table<NodeTable>().ToList().Where(n => n.nodeType == (int)MMNodeType.Image).ToList());
                // Up to 30 s for exactly one image node and its png in the Images folder. The
                // process is killed before the assert, so a failure does not leave it running.
                bool imported = Wait(() => images()?.Count == 1 && File.Exists(Path.Combine(db, "Images", images()[0].identifier + ".png")), 300);
                second.Kill();
                Assert.True(imported);
            }
            string imageId = Read(db, c =>
            {
                // Single: the new database must hold exactly the one imported project.
                WorkSpaceTable space = c.Table<WorkSpaceTable>().Single();
                List<FileTable> files = c.Table<FileTable>().ToList();
                FileTable root = files.Single(f => f.identifier == space.rootFileIdentifier), copy = files.Single(f => f.identifier != root.identifier);
                // The root folder and the copy both carry the exported map's name; the root is a
                // Group and the copy an Item.
                Assert.Equal((map.name, map.name, (int)MMMapType.Group, (int)MMMapType.Item), (root.name, copy.name, root.type, copy.type));
                Assert.All(files, f => Assert.Equal(space.identifier, f.workSpaceIdentifier));
                Assert.NotEqual(map.identifier, copy.identifier);
                // The raw rows are rebuilt into a map through MMMapExportModel, so Nodes can
                // compare the stored tree with Exported.
                MapModel stored = new MMMapExportModel { identifier = copy.identifier, files = files, nodes = c.Table<NodeTable>().ToList() }.ToModel();
                Assert.Equal(Exported, Nodes(stored.RootNodeModel));
                return stored.RootNodeModel.GetAllNodes().Single(n => n.nodeType == MMNodeType.Image).identifier;
            });
            // Pixel (20,15) is the middle of the 40×30 picture and must still be red.
            using (Bitmap stored = new Bitmap(Path.Combine(db, "Images", imageId + ".png")))
                Assert.Equal((new Size(40, 30), Color.Red.ToArgb()), (stored.Size, stored.GetPixel(20, 15).ToArgb()));
        }

        /// <summary>Drops one tree entry onto another, as the mouse does once the drag has started.</summary>
        static void Drag(DralaTor w, MapModel map, MapModel target)
        {
            TreeNode onto = w.MgrForTreeView.GetTreeNode(target.identifier);
            // EnsureVisible makes Bounds describe a row that is shown.
            onto.EnsureVisible();
            // The drop point is 5 px in from the row's left edge at half its height, converted to
            // screen coordinates as DragEventArgs expects.
            Point at = Tv(w).PointToScreen(new Point(onto.Bounds.X + 5, onto.Bounds.Y + onto.Bounds.Height / 2));
            // The dragged data is the source TreeNode itself.
            DragEventArgs e = new DragEventArgs(new DataObject(w.MgrForTreeView.GetTreeNode(map.identifier)), 0, at.X, at.Y, DragDropEffects.Move, DragDropEffects.None);
            IDropTarget tree = Tv(w);
            // Enter and Over run before Drop, as in a real drag; if Over does not settle on Move,
            // the assert stops the test before the drop.
            tree.OnDragEnter(e);
            tree.OnDragOver(e);
            Assert.Equal(DragDropEffects.Move, e.Effect);
            tree.OnDragDrop(e);
        }

        [Fact]
        public void DraggedMapAndFolderHaveTheirNewParentsAfterAReload()
        {
            Run(w =>
            {
                WorkSpaceModel project = NewProject(w), other = NewProject(w);
                MapModel map = project.rootFileModel.GetFirstItemMapModel();
                Select(w, project.rootFileIdentifier);
                // The new folder is added under the root and left in edit mode; EndEdit(true)
                // cancels the edit, so the default name stays.
                Click(w, "pictureBtn_AddFolder");
                MapModel folder = (MapModel)Tv(w).SelectedNode.Tag;
                Tv(w).SelectedNode.EndEdit(true);
                Assert.True(Wait(() => new MapRepository(N).GetModel(folder.identifier) != null));

                // Reads the project's folder tree back from the database as Maps text.
                Func<WorkSpaceModel, string> stored = p => Maps(new WorkSpaceRepository(N).GetWorkSpaceModel(p.identifier).rootFileModel);
                // Dragged up onto a sibling map, the folder goes before it, in the tree and the store.
                Assert.True(Wait(() => stored(project) == "新建文件夹(新建文件(),新建文件夹())"), stored(project));
                // Dropped onto a sibling map, the folder moves in front of it.
                Drag(w, folder, map);
                Assert.Equal("新建文件夹(新建文件夹(),新建文件())", Tree(w.MgrForTreeView.GetTreeNode(project.rootFileIdentifier)));
                Assert.True(Wait(() => stored(project) == "新建文件夹(新建文件夹(),新建文件())"), stored(project));
                // Dropped onto a folder, the map goes inside it.
                Drag(w, map, folder);
                Assert.Equal("新建文件夹(新建文件夹(新建文件()))", Tree(w.MgrForTreeView.GetTreeNode(project.rootFileIdentifier)));
                // Saves run on pool threads; like a user, the next drag comes once this one is stored.
                Assert.True(Wait(() => stored(project) == "新建文件夹(新建文件夹(新建文件()))"), stored(project));
                // Dropped onto another project's root, the folder and its map are appended after
                // that project's own map.
                Drag(w, folder, other.rootFileModel);
                Assert.Equal("新建文件夹()", Tree(w.MgrForTreeView.GetTreeNode(project.rootFileIdentifier)));
                Assert.Equal("新建文件夹(新建文件(),新建文件夹(新建文件()))", Tree(w.MgrForTreeView.GetTreeNode(other.rootFileIdentifier)));
                Assert.True(Wait(() => stored(other) == "新建文件夹(新建文件(),新建文件夹(新建文件()))" && stored(project) == "新建文件夹()"), stored(other) + " / " + stored(project));
                // The moved folder's map is found under the folder's new node, also after a move by the tree manager, which keeps the folder listed.
                Assert.Same(w.MgrForTreeView.GetTreeNode(folder.identifier), w.MgrForTreeView.GetTreeNode(map.identifier).Parent);
                // The folder is already under that root, so the map must stay under the folder's
                // node and the same model must be listed.
                w.MgrForTreeView.DragChildMapsToParent(other.rootFileModel, new List<MapModel> { folder });
                Assert.Same(w.MgrForTreeView.GetTreeNode(folder.identifier), w.MgrForTreeView.GetTreeNode(map.identifier).Parent);
                Assert.Same(folder, w.MgrForTreeView.GetMapModel(folder.identifier));

                // Text dragged in from outside is refused, not taken for a tree entry.
                TreeNode onto = w.MgrForTreeView.GetTreeNode(map.identifier);
                onto.EnsureVisible();
                Point at = Tv(w).PointToScreen(new Point(onto.Bounds.X + 5, onto.Bounds.Y + onto.Bounds.Height / 2));
                // Plain text with only Copy allowed; the tree must answer None.
                DragEventArgs text = new DragEventArgs(new DataObject("text"), 0, at.X, at.Y, DragDropEffects.Copy, DragDropEffects.None);
                ((IDropTarget)Tv(w)).OnDragEnter(text);
                ((IDropTarget)Tv(w)).OnDragOver(text);
                Assert.Equal(DragDropEffects.None, text.Effect);
            });
        }

        [Fact]
        public void TreeFoldsAndAnotherProjectOpensInItsOwnWindow()
        {
            Run(w =>
            {
                WorkSpaceModel other = NewProject(w), project = NewProject(w);
                TreeView tv = Tv(w);
                // Collapse and expand change the tree nodes and are also stored, as the expanded
                // flag of the project's root folder shows.
                F<ToolStripMenuItem>(w, "toolStripMenuItem_CollapseAll").PerformClick();
                Assert.DoesNotContain(tv.Nodes.Cast<TreeNode>(), n => n.IsExpanded && n.Nodes.Count > 0);
                Assert.True(Wait(() => !new MapRepository(N).GetModel(project.rootFileIdentifier).expanded));
                F<ToolStripMenuItem>(w, "toolStripMenuItem_ExpandAll").PerformClick();
                Assert.All(tv.Nodes.Cast<TreeNode>(), n => Assert.True(n.IsExpanded || n.Nodes.Count == 0));
                Assert.True(Wait(() => new MapRepository(N).GetModel(project.rootFileIdentifier).expanded));

                // The fold button slides the project pane shut and open again.
                Control pane = F<Control>(w, "Panel_Treeview"), splitter = F<Control>(w, "splitter1");
                int width = pane.Width;
                // The fold picture toggles. The first click shrinks the pane to zero width and
                // hides the splitter; the second brings back at least the old width.
                Click(w, "picLeftFold");
                Assert.True(Wait(() => pane.Width <= 0 && !splitter.Visible));
                Click(w, "picLeftFold");
                Assert.True(Wait(() => pane.Width >= width && splitter.Visible));

                // A page of project is shown first, so this window must keep project while the
                // other one opens.
                w.ShowPage(project.rootFileModel.GetFirstItemMapModel().identifier);
                ProjectMenu(w, "打开项目", other);
                // Opening the other project makes a second visible main window on the same thread,
                // showing that project's first map.
                DralaTor second = Application.OpenForms.OfType<DralaTor>().Single(f => f != w && f.Visible && f.CurrSpaceModel?.identifier == other.identifier);
                Assert.True(Wait(() => second.MgrForPage.GetCurrPage()?.Id == other.rootFileModel.GetFirstItemMapModel().identifier));
                Assert.Equal(project.identifier, w.CurrSpaceModel.identifier);
                // Closing it only hides it while another window is open.
                second.Close();
                Assert.False(second.Visible);
                Assert.True(w.Visible && !w.IsDisposed);
            });
        }

        [Fact]
        public void ScreenshotFileHoldsThePageWithItsWatermark()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");
            Run(w =>
            {
                NewProject(w);
                GraphCanvas page = w.MgrForPage.GetCurrPage();
                // Four main nodes give the page more than a bare root to draw.
                for (int i = 0; i < 4; i++) page.AddNewNodeControl(MMNodeType.Main, page.RootNode);
                Answer(FileName(file));
                Click(w, "pictureBtn_ScreenShot");
                // GetImage renders the page as shown; the saved file must differ from it only in
                // the watermark.
                using (Bitmap shown = page.GetImage())
                using (Bitmap saved = new Bitmap(file))
                {
                    Assert.Equal(shown.Size, saved.Size);
                    // Every pixel is compared, one GetPixel call per point on each bitmap.
                    List<Point> marked = Enumerable.Range(0, shown.Width).SelectMany(x => Enumerable.Range(0, shown.Height).Select(y => new Point(x, y)))
                        .Where(p => shown.GetPixel(p.X, p.Y) != saved.GetPixel(p.X, p.Y)).ToList();
                    // Only the watermark, in the bottom right corner, tells them apart.
                    Assert.NotEmpty(marked);
                    // Differing pixels must lie right of the middle and within 40 px of the bottom
                    // edge.
                    Assert.All(marked, p => Assert.True(p.X > shown.Width / 2 && p.Y > shown.Height - 40, p.ToString()));
                }
            });
        }

        [Fact]
        public void ShareExportsTheFirstProjectAndCopiesTheLink()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".dralator");
            Run(w =>
            {
                // With no project in the tree, sharing does nothing.
                TreeNode[] projects = Tv(w).Nodes.Cast<TreeNode>().ToArray();
                // The nodes are put back in finally, so the tree is whole for the rest of the test
                // even if the click throws.
                Tv(w).Nodes.Clear();
                try { Click(w, "pictureBtn_Share"); }
                finally { Tv(w).Nodes.AddRange(projects); }

                // The first top-level node's map is the one the shared file must hold.
                MapModel first = (MapModel)Tv(w).Nodes[0].Tag;
                Answer(FileName(file));
                Click(w, "pictureBtn_Share");
                // GetExportModelFromFile reads the saved file back; its identifier must be the
                // first project's root map.
                Assert.Equal(first.identifier, ((MMMapExportModel)Call(w, "GetExportModelFromFile", file)).identifier);
                Click(w, "pictureBox_ShareToFriend");
                Assert.Equal("https://cloud.example/DralaTor/index.html", Clipboard.GetText());
                Assert.Contains(Application.OpenForms.OfType<ShareTipForm>(), f => f.Visible);

                // The QQ-group code pops up from its button and goes on the next click. Help opens.
                Click(w, "pictureBox_TwoBarCode");
                TwoBarCodeForm code = Application.OpenForms.OfType<TwoBarCodeForm>().Single();
                Assert.True(code.Visible);
                Click(w, "pictureBox_TwoBarCode");
                Assert.False(code.Visible);
                F<ToolStripButton>(w, "toolStripButton_Help").PerformClick();
                Assert.True(NewHelpForm.GetInstace().Visible);
                NewHelpForm.GetInstace().Hide();
            });
        }

        /// <summary>Where CUPS-PDF writes the user's printouts: PDF in the home the password file gives.</summary>
        static string PdfFolder()
        {
            // The sixth colon-separated field, index 5, of the user's line in the password file is
            // the home directory.
            string home = File.ReadAllLines("/etc/passwd").Select(l => l.Split(':')).First(f => f[0] == Environment.UserName)[5];
            return Path.Combine(home, "PDF");
        }

        [Fact]
        public void PrintFormCutsThePageIntoPagesThatPreviewAndPrint()
        {
            Run(w =>
            {
                MapModel map = NewProject(w).rootFileModel.GetFirstItemMapModel();
                GraphCanvas page = w.MgrForPage.GetCurrPage();
                // Three main nodes with twenty children each add sixty-three nodes, enough for the
                // print form to cut the page into at least two pages.
                for (int i = 0; i < 3; i++)
                {
                    page.AddNewNodeControl(MMNodeType.Main, page.RootNode);
                    for (int j = 0; j < 20; j++) page.AddNewNodeControl(MMNodeType.Normal, page.RootNode.Childs[i]);
                }
                string pdfs = PdfFolder();
                // PDFs already present are noted so the new one can be told apart.
                List<string> before = Directory.Exists(pdfs) ? Directory.GetFiles(pdfs).ToList() : new List<string>();
                int pages = 0;
                string previewed = null;
                // The print form is the only dialog. The step reads its page count, previews page
                // 2 and prints, all before the click on pictureBtn_Print returns.
                Answer(f =>
                {
                    MutiPrintForm print = (MutiPrintForm)f;
                    pages = print.TokenCount;
                    // A double-click on a page shows it large, with its number.
                    Call(print.GetToken(2), "OnDoubleClick", EventArgs.Empty);
                    PrintPreViewForm preview = Application.OpenForms.OfType<PrintPreViewForm>().Single(p => p.Visible);
                    // previewed joins the label text with whether the preview shows page 2's own
                    // image, so the expected text ends in True.
                    previewed = F<Label>(preview, "label_pageNumber").Text + (F<PictureBox>(preview, "pictureBox_PreView").BackgroundImage == print.GetToken(2).ResImage);
                    preview.Close();
                    Click(print, "Button_Print");
                });
                Click(w, "pictureBtn_Print");
                Assert.True(pages >= 2, "pages: " + pages);
                Assert.Equal("页码 2True", previewed);
                // Printed on the PDF printer, the document holds one page per cut, each with its picture.
                string pdf = null;
                // Counts page objects, /Type /Page not followed by s so /Pages is skipped, and
                // image objects in the raw PDF text.
                Func<string, string> counts = text => Regex.Matches(text, @"/Type\s*/Page[^s]").Count + " pages, " + Regex.Matches(text, @"/Subtype\s*/Image").Count + " pictures";
                // Up to 30 s for a new file whose counts show one page and one picture per cut.
                Assert.True(Wait(() => (pdf = Directory.Exists(pdfs) ? Directory.GetFiles(pdfs).Except(before).FirstOrDefault() : null) != null
                    && counts(File.ReadAllText(pdf)) == pages + " pages, " + pages + " pictures", 300), pdf == null ? "no PDF" : counts(File.ReadAllText(pdf)));
            });
        }

        /// <summary>Reads another process's database; null while it is not there yet.</summary>
        static T Read<T>(string db, Func<SQLiteConnection, T> read) where T : class
        {
            // The other process writes to this file at the same time.
            string file = Path.Combine(db, "userData.sqlite");
            if (!File.Exists(file)) return null;
            // Opened read-only; a locked or half-written file raises SQLiteException, which is
            // reported as null so Wait polls again.
            try { using (SQLiteConnection c = new SQLiteConnection(file, SQLiteOpenFlags.ReadOnly)) return read(c); }
            catch (SQLiteException) { return null; }
        }

    }
}
