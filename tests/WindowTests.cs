using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BriraTix.FormAndCtrls;
using Business.BusinessModel;
using Business.BusinessModel.Repository;
using Business.Enum;
using DAL;
using DralaTorAPP;
using GraphicsLayoutHelper;
using Xunit;
using Timer = System.Windows.Forms.Timer;

namespace Tests
{
    /// <summary>
    /// The main window as Program.Main builds it. Each start of the program runs in a new AppDomain
    /// (its own DralaTorMgr, database connections and event aggregator, as a new process has) with
    /// its settings and databases in its own folder. Program.Main runs there; a timer on its
    /// message loop drives the window as a user does, then closes it, which ends Main.
    /// </summary>
    public class WindowTests
    {
        const DatabaseType N = DatabaseType.Normal;

        /// <summary>Starts a program in a new AppDomain with its data under home and runs body there; returns its "result".</summary>
        static string Start(string home, CrossAppDomainDelegate body)
        {
            string error = null, result = null;
            Thread ui = new Thread(() =>
            {
                string old = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
                AppDomain domain = AppDomain.CreateDomain("DralaTorAPP", null, AppDomain.CurrentDomain.SetupInformation);
                try
                {
                    domain.SetData("body", body);
                    domain.DoCallBack(Run);
                    error = (string)domain.GetData("error");
                    result = (string)domain.GetData("result");
                }
                catch (Exception e) { error = e.ToString(); }
                // The domain is not unloaded: after an unload Mono crashes in the next domain's SQLite calls.
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", old);
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            Assert.True(ui.Join(TimeSpan.FromMinutes(2)), "the program did not end");
            Assert.True(error == null, error);
            return result;
        }

        /// <summary>In the program's AppDomain: runs its "body", keeping a failure as "error" (assertions do not cross domains).</summary>
        static void Run()
        {
            try { ((CrossAppDomainDelegate)AppDomain.CurrentDomain.GetData("body"))(); }
            catch (Exception e) { AppDomain.CurrentDomain.SetData("error", e.ToString()); }
        }

        static string NewHome() => Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "starts", Guid.NewGuid().ToString("N"))).FullName;

        /// <summary>In the program's AppDomain: Program.Main, with job run on the loaded main window before it is closed.</summary>
        static void Main(Action<DralaTor> job)
        {
            When<DralaTor>(w => w.HasLoadData, w =>
            {
                try { job(w); }
                catch (Exception e) { AppDomain.CurrentDomain.SetData("error", e.ToString()); }
                w.Close();
            });
            typeof(DralaTor).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] });
        }

        /// <summary>Once a visible form of type T is open and ready, act runs on it (once).</summary>
        static void When<T>(Func<T, bool> ready, Action<T> act) where T : Form
        {
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && ready(f));
                if (form == null) return;
                timer.Dispose();
                act(form);
            };
            timer.Start();
        }

        /// <summary>Answers the next dialog of type T with its button of that name.</summary>
        static void Answer<T>(string button) where T : Form
        {
            When<T>(f => true, f => ((Button)f.Controls.Find(button, true)[0]).PerformClick());
        }

        static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);

        /// <summary>Raises a control's event as a user action does (OnClick, OnMouseClick, ...).</summary>
        static void Raise(Control c, string on, EventArgs e)
        {
            c.GetType().GetMethod(on, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { e.GetType() }, null).Invoke(c, new object[] { e });
            Application.DoEvents();
        }

        static void Press(DralaTor w, string button) => Raise(Field<Control>(w, button), "OnClick", EventArgs.Empty);

        static MouseEventArgs Left => new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0);

        /// <summary>Polls (pumping messages) for up to 5 s.</summary>
        static bool Until(Func<bool> done)
        {
            for (int i = 0; i < 250; i++, Thread.Sleep(20))
            {
                Application.DoEvents();
                if (done()) return true;
            }
            return false;
        }

        /// <summary>Reads until the result equals expected or 5 s pass; returns the last read.</summary>
        static string Settle(string expected, Func<string> read)
        {
            string got = null;
            Until(() => (got = read()) == expected);
            return got;
        }

        static TreeView Tree(DralaTor w) => Field<TreeView>(w, "FileTreeView");

        static TreeNode[] All(TreeNodeCollection nodes) => nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(All(n.Nodes))).ToArray();

        static TreeNode Node(DralaTor w, string text) => All(Tree(w).Nodes).Single(n => n.Text == text);

        /// <summary>The tree as shown: names, a folder's content in brackets.</summary>
        static string Shown(TreeNodeCollection nodes) => string.Join(",", nodes.Cast<TreeNode>().Select(n => n.Text + (((MapModel)n.Tag).fileType == MMMapType.Group ? "[" + Shown(n.Nodes) + "]" : "")));

        /// <summary>A workspace's maps as the database holds them, written as Shown writes the tree.</summary>
        static string Stored(WorkSpaceModel space) => Maps(new WorkSpaceRepository(N).GetSpaceModel(space.identifier).rootFileModel);

        static string Maps(MapModel m) => m.name + (m.fileType == MMMapType.Group ? "[" + string.Join(",", m.ChildFileModels.Select(Maps)) + "]" : "");

        /// <summary>A click on a tree node as the tree reports it.</summary>
        static void Click(DralaTor w, TreeNode node) => Raise(Tree(w), "OnNodeMouseClick", new TreeNodeMouseClickEventArgs(node, MouseButtons.Left, 1, node.Bounds.X + 2, node.Bounds.Y + 2));

        /// <summary>Clicks the item of the tree's menu, as a right click on the selection builds it.</summary>
        static void Menu(DralaTor w, string item)
        {
            ContextMenu menu = (ContextMenu)typeof(DralaTor).GetMethod("CreateTreeViewMenu", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(w, null);
            menu.MenuItems.Cast<MenuItem>().Single(i => i.Text == item).PerformClick();
            Application.DoEvents();
        }

        /// <summary>Types a name into the tree's label editor and ends the edit with it.</summary>
        static void TypeName(DralaTor w, string name)
        {
            TreeNode node = Tree(w).SelectedNode;
            Assert.True(node.IsEditing);
            Tree(w).Controls.OfType<TextBox>().Single().Text = name;
            node.EndEdit(false);
            Application.DoEvents();
        }

        static GraphCanvas Page(DralaTor w) => w.MgrForPage.GetCurrPage();

        static MMNormalNode Root(DralaTor w) => (MMNormalNode)Page(w).RootNode;

        /// <summary>
        /// A saved workspace (as the template chooser makes one) whose maps are named, with root
        /// nodes of the same text; made before the program starts.
        /// </summary>
        static WorkSpaceModel Workspace(params string[] names)
        {
            WorkSpaceModel space = new WorkSpaceRepository(N).CreateWorkSpaceModel(0, PageLayoutType.VertiLayout, MMLineType.Curve);
            MapRepository maps = new MapRepository(N);
            MapModel folder = space.rootFileModel, first = folder.GetFirstItemMapModel();
            // The new project's own saves land first, so none comes after the renames below.
            Assert.True(Until(() => maps.GetModel(folder.identifier) != null && maps.GetModel(first.identifier) != null && new NodeRepository(N).GetModel(first.rootNodeIdentifier) != null));
            foreach (string name in names)
            {
                MapModel map = name == names[0] ? first : maps.AddNewMapModelFromMap(folder, 0, PageLayoutType.VertiLayout, MMLineType.Curve, MMMapType.Item, false);
                map.name = map.RootNodeModel.nodeString = name;
                // One save at a time, as the user's steps come: overlapping async saves share a connection.
                maps.SaveToDatabase(folder);
                Assert.True(Until(() => maps.GetModel(folder.identifier)?.childsIdentifiers.Contains(map.identifier) == true));
                maps.SaveToDatabase(map);
                Assert.True(Until(() => maps.GetModel(map.identifier)?.name == name));
                new NodeRepository(N).SaveToDatabase(map.RootNodeModel);
                Assert.True(Until(() => new NodeRepository(N).GetModel(map.rootNodeIdentifier)?.nodeString == name));
            }
            return space;
        }

        [Fact]
        public void FirstRunShowsTheTemplateChooserThenTheNewWorkspaceInTheTree()
        {
            Start(NewHome(), () =>
            {
                bool chooser = false;
                When<DralaTorModelForm>(f => true, f =>
                {
                    chooser = true;
                    Raise(f.Controls.Find("LayoutStyle3", true)[0], "OnClick", EventArgs.Empty);
                    ((Button)f.Controls.Find("skinButton1", true)[0]).PerformClick();
                });
                Main(w =>
                {
                    Assert.True(chooser);
                    WorkSpaceModel space = new WorkSpaceRepository(N).GetAllWorkspaceModel().Single();
                    Assert.Equal(space.identifier, w.CurrSpaceModel.identifier);
                    Assert.Equal(Stored(space), Shown(Tree(w).Nodes));
                    Assert.Equal("新建文件夹[新建文件]", Shown(Tree(w).Nodes));
                    // The third template: skin 2 with polylines, on the page of the new map.
                    Assert.Same(Tree(w).Nodes[0].Nodes[0].Tag, Page(w).MapModel);
                    Assert.Equal(2, Page(w).MapModel.skinIndex);
                    Assert.Equal(MMLineType.Poly, Page(w).MapModel.lineType);
                });
            });
        }

        [Fact]
        public void NewFoldersAndMapsComeFromTheToolbarAndTheTreeMenu()
        {
            Start(NewHome(), () =>
            {
                WorkSpaceModel space = Workspace("A");
                Main(w =>
                {
                    // Each step's saves land before the next step, as a user's pause between steps lets them.
                    void Saved(string tree) => Assert.Equal(tree, Settle(tree, () => Stored(space)));
                    // The toolbar: a folder beside the selected map, named as it starts in rename mode, then a map in it.
                    Press(w, "pictureBtn_AddFolder");
                    Saved("新建文件夹[A,新建文件夹[]]");
                    TypeName(w, "Toolbar");
                    Saved("新建文件夹[A,Toolbar[]]");
                    Press(w, "pictureBtn_AddVertiMnt");
                    MapModel map = (MapModel)Tree(w).SelectedNode.Tag;
                    Assert.Equal("Toolbar", map.ParentFileModel.name);
                    Assert.Same(map, Page(w).MapModel);
                    Assert.True(Root(w).Editing);
                    Saved("新建文件夹[A,Toolbar[新建文件]]");
                    // The tree menu on the project's folder: a folder in it, then a map in that folder.
                    Click(w, Tree(w).Nodes[0]);
                    Menu(w, "新建文件夹");
                    Saved("新建文件夹[A,Toolbar[新建文件],新建文件夹[]]");
                    TypeName(w, "Menu");
                    Saved("新建文件夹[A,Toolbar[新建文件],Menu[]]");
                    Menu(w, "新建纵向知识结构图");
                    Assert.Equal("Menu", Page(w).MapModel.ParentFileModel.name);
                    string expected = "新建文件夹[A,Toolbar[新建文件],Menu[新建文件]]";
                    Assert.Equal(expected, Shown(Tree(w).Nodes));
                    Saved(expected);
                });
            });
        }

        [Fact]
        public void AMapOpenedFromTheTreeShowsItsPageWithItsRootNode()
        {
            Start(NewHome(), () =>
            {
                WorkSpaceModel space = Workspace("A", "B");
                Main(w =>
                {
                    Assert.Equal("A", Root(w).GetContent());
                    Click(w, Node(w, "B"));
                    Assert.Same(Node(w, "B").Tag, Page(w).MapModel);
                    Assert.Same(Page(w), Field<Panel>(w, "panel_Main").Controls.Cast<Control>().Single(c => c.Visible));
                    Assert.Equal("B", Root(w).GetContent());
                    Assert.True(Root(w).NodeView.Visible);
                    // The root node's text is drawn on the node.
                    Bitmap view = (Bitmap)Root(w).NodeView.BackgroundImage;
                    Assert.True(Enumerable.Range(0, view.Width * view.Height).Select(i => view.GetPixel(i % view.Width, i / view.Width)).Distinct().Count() > 1);
                    Assert.Equal(Page(w).MapModel.identifier, Settle(Page(w).MapModel.identifier, () => new WorkSpaceRepository(N).GetSpaceModel(space.identifier).lastOpenFileID));
                });
            });
        }

        [Fact]
        public void AMapIsRenamedInTheTree()
        {
            Start(NewHome(), () =>
            {
                WorkSpaceModel space = Workspace("A", "B"), other = Workspace("C");
                Main(w =>
                {
                    Click(w, Node(w, "B"));
                    Menu(w, "重命名");
                    TypeName(w, "Plan");
                    Assert.Contains("新建文件夹[A,Plan]", Shown(Tree(w).Nodes));
                    Assert.Equal("新建文件夹[A,Plan]", Settle("新建文件夹[A,Plan]", () => Stored(space)));
                    // A project's top folder renames that project, not the one whose page is shown.
                    Click(w, Node(w, "C"));
                    Click(w, w.MgrForTreeView.GetTreeNode(space.rootFileIdentifier));
                    Menu(w, "重命名");
                    TypeName(w, "ProjOne");
                    Assert.Equal("ProjOne", Settle("ProjOne", () => new WorkSpaceRepository(N).GetModel(space.identifier).name));
                    Assert.Equal("新建文件夹", new WorkSpaceRepository(N).GetModel(other.identifier).name);
                });
            });
        }

        [Fact]
        public void AMapIsDeletedAfterTheTipIntoTheLocalRecycleBin()
        {
            Start(NewHome(), () =>
            {
                WorkSpaceModel space = Workspace("A", "B");
                Main(w =>
                {
                    Click(w, Node(w, "B"));
                    Answer<DeleteMapTipForm>("btn_Cancel");
                    Menu(w, "删除");
                    Assert.Equal("新建文件夹[A,B]", Shown(Tree(w).Nodes));
                    Answer<DeleteMapTipForm>("btn_OK");
                    Menu(w, "删除");
                    Assert.Equal("新建文件夹[A]", Shown(Tree(w).Nodes));
                    Assert.Equal("A", Page(w).MapModel.name);
                    Assert.Equal("新建文件夹[A]", Settle("新建文件夹[A]", () => Stored(space)));
                    Assert.Equal("B/File", string.Join(",", new RecycleRepository(N).GetAll().Select(r => r.name + "/" + r.type)));
                    TreeView recycle = Field<TreeView>(w, "tv_localRecycle");
                    Assert.Equal("B", Settle("B", () => string.Join(",", All(recycle.Nodes).Select(n => n.Text))));
                    Assert.Equal("(1)", Field<Label>(w, "label_recycleCount").Text);
                });
            });
        }

        [Fact]
        public void BackAndForwardGoBetweenTheShownPages()
        {
            Start(NewHome(), () =>
            {
                Workspace("A", "B", "C");
                Main(w =>
                {
                    Click(w, Node(w, "B"));
                    Press(w, "pictureBtn_Pre");
                    Assert.Equal("A", Page(w).MapModel.name);
                    Assert.False(Field<Control>(w, "pictureBtn_Pre").Enabled);
                    Press(w, "pictureBtn_Next");
                    Assert.Equal("B", Page(w).MapModel.name);
                    Assert.False(Field<Control>(w, "pictureBtn_Next").Enabled);
                    Press(w, "pictureBtn_Pre");
                    Assert.Equal("A", Page(w).MapModel.name);
                    Assert.Equal("A", Tree(w).SelectedNode.Text);
                    // The zoom control in view is the shown page's and zooms it.
                    UserScaleControl zoom = w.Controls.OfType<UserScaleControl>().Single(c => c.Visible);
                    Assert.Equal(Page(w).Id, zoom.Name);
                    Raise(zoom.Controls.OfType<Control>().Single(c => c.Text == "+"), "OnClick", EventArgs.Empty);
                    Assert.Equal(1.1f, Page(w).RotateRatio, 3);
                    // A shown map deleted, Back goes on from the page shown before it, in the order they were shown.
                    Click(w, Node(w, "B"));
                    Click(w, Node(w, "C"));
                    Answer<DeleteMapTipForm>("btn_OK");
                    Menu(w, "删除");
                    Assert.Equal("B", Page(w).MapModel.name);
                    Press(w, "pictureBtn_Pre");
                    Assert.Equal("A", Page(w).MapModel.name);
                });
            });
        }

        [Fact]
        public void ForwardAndZoomWithNoPageShownChangeNothing()
        {
            Start(NewHome(), () =>
            {
                Workspace("A");
                Workspace("C");
                Main(w =>
                {
                    // Back to the first page shown, then its project deleted: no page is shown, Forward still holds the other.
                    MapModel shown = Page(w).MapModel;
                    Click(w, Node(w, shown.name == "A" ? "C" : "A"));
                    Press(w, "pictureBtn_Pre");
                    Click(w, w.MgrForTreeView.GetTreeNode(shown.WorkSpaceModel.rootFileIdentifier));
                    Answer<DeleteMapTipForm>("btn_OK");
                    Menu(w, "删除");
                    Assert.Null(Page(w));
                    Press(w, "pictureBtn_Next");
                    Press(w, "pictureBtn_Enlarge");
                    Assert.True(GraphCanvas.EnbaleReflushLayout);
                    Press(w, "pictureBtn_Narrow");
                    Assert.True(GraphCanvas.EnbaleReflushLayout);
                });
            });
        }

        [Fact]
        public void UndoRedoAndZoomButtonsActOnThePage()
        {
            Start(NewHome(), () =>
            {
                Workspace("A");
                Main(w =>
                {
                    Raise(Root(w).AddNormalNodeBtn, "OnMouseClick", Left);
                    Assert.Single(Root(w).Childs);
                    Press(w, "pictureBtn_Back");
                    Assert.Empty(Root(w).Childs);
                    Assert.False(Field<Control>(w, "pictureBtn_Back").Enabled);
                    Press(w, "pictureBtn_Forward");
                    Assert.Single(Root(w).Childs);
                    int width = Root(w).Width;
                    Press(w, "pictureBtn_Enlarge");
                    Assert.Equal(1.1f, Page(w).RotateRatio, 3);
                    Assert.True(Root(w).Width > width);
                    Press(w, "pictureBtn_Narrow");
                    Press(w, "pictureBtn_Narrow");
                    Assert.Equal(0.9f, Page(w).RotateRatio, 3);
                    Assert.True(Root(w).Width < width);
                });
            });
        }

        [Fact]
        public void ToolButtonsOpenTheFontSkinAndSearchPanels()
        {
            Start(NewHome(), () =>
            {
                Workspace("A");
                Main(w =>
                {
                    Control pane = Field<Control>(w, "panel_Right");
                    Func<string> open = () => string.Join(",", new[] { "FontTool", "SkinTool", "SearchTool" }.Where(p => Field<Control>(w, p).Visible)) + (pane.Width > 0 ? " open" : "");
                    Raise(Field<Control>(w, "ToolButton_Font"), "OnMouseClick", Left);
                    Assert.Equal("FontTool open", Settle("FontTool open", open));
                    Fits(pane, Field<Control>(w, "FontTool"));
                    Raise(Field<Control>(w, "ToolButton_Skin"), "OnMouseClick", Left);
                    Assert.Equal("SkinTool open", Settle("SkinTool open", open));
                    SkinTool skin = Field<SkinTool>(w, "SkinTool");
                    Fits(pane, skin);
                    // Each preview is as large as the frame that marks the chosen one.
                    Assert.All(skin.Tabs[0].Models, m => Assert.Equal(skin.Tabs[0].SkinPictureFrame.Size, m.Size));
                    // A skin chosen under 曲线, then one under 横向: the page takes the second, and only its thumbnail is framed.
                    Func<int, bool> framed = tab => { skin.SelectTab((SkinTabButtonType)tab); Application.DoEvents(); return skin.Tabs[tab].SkinPictureFrame.Visible; };
                    Raise(skin.Tabs[0].Models[1], "OnMouseClick", Left);
                    framed(3);
                    Raise(skin.Tabs[3].Models[2], "OnMouseClick", Left);
                    Assert.Equal((PageLayoutType.HoriLayout, skin.Tabs[3].Models[2].Id), (Page(w).MapModel.layoutType, Page(w).MapModel.skinIndex));
                    Assert.Equal(new[] { false, false, false, true }, Enumerable.Range(0, 4).Select(framed));
                    Press(w, "ToolButton_Search");
                    Assert.Equal("SearchTool open", Settle("SearchTool open", open));
                });
            });
        }

        /// <summary>Once the pane is open: the panel's buttons lie inside it, each showing its name.</summary>
        static void Fits(Control pane, Control panel)
        {
            Assert.True(Until(() => pane.Width >= 201));
            foreach (Button b in AllControls(panel).OfType<Button>())
            {
                Assert.True(pane.ClientRectangle.Contains(pane.RectangleToClient(b.RectangleToScreen(b.ClientRectangle))), b.Text + " outside the pane");
                Assert.True(b.Parent.ClientRectangle.Contains(b.Bounds), b.Text + " outside its bar");
                using (Bitmap view = new Bitmap(b.Width, b.Height))
                {
                    b.DrawToBitmap(view, new Rectangle(Point.Empty, b.Size));
                    Assert.True(Enumerable.Range(0, (b.Width - 6) * (b.Height - 6)).Select(i => view.GetPixel(3 + i % (b.Width - 6), 3 + i / (b.Width - 6))).Distinct().Count() > 1, b.Text + " shows no name");
                }
            }
        }

        static Control[] AllControls(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(AllControls(x))).ToArray();

        [Fact]
        public void StartingAgainShowsTheSameTreeAndOpensTheLastWorkspace()
        {
            string home = NewHome();
            string tree = Start(home, () =>
            {
                Workspace("A");
                WorkSpaceModel second = Workspace("B");
                Main(w =>
                {
                    Assert.NotEqual(second.identifier, w.CurrSpaceModel.identifier);
                    Click(w, Node(w, "B"));
                    Press(w, "pictureBtn_AddFolder");
                    // The new folder's saves land before the rename, as a user's pause lets them.
                    Assert.Equal("新建文件夹[B,新建文件夹[]]", Settle("新建文件夹[B,新建文件夹[]]", () => Stored(second)));
                    TypeName(w, "Kept");
                    Assert.Equal(second.identifier, w.CurrSpaceModel.identifier);
                    string shown = Maps(w.CurrSpaceModel.rootFileModel);
                    Assert.Equal(shown, Settle(shown, () => Stored(second)));
                    AppDomain.CurrentDomain.SetData("result", Shown(Tree(w).Nodes) + " " + second.identifier);
                });
            });
            Assert.Contains("Kept", tree);
            Assert.Equal(tree, Start(home, () => Main(w =>
            {
                AppDomain.CurrentDomain.SetData("result", Shown(Tree(w).Nodes) + " " + w.CurrSpaceModel.identifier);
                Assert.Equal("B", Page(w).MapModel.name);
            })));
        }
    }
}
