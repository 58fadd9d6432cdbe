using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BriraTix;
using BriraTix.FormAndCtrls;
using Business;
using Business.BusinessModel;
using Business.BusinessModel.Repository;
using Business.Enum;
using DAL;
using DralaTorAPP;
using DralaTorAPP.Inner;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Starts the sync server stand-in (stubs/syncserver) on a free port and points the settings
    /// ServerBaseURL and FeedbackURL at it; starts the UI thread the cloud tests' windows live on.
    /// </summary>
    public sealed class SyncServer : IDisposable
    {
        public readonly string Base;
        readonly Process _process;
        internal static Form Ui;

        public SyncServer()
        {
            // The first control of the process (.ci/test runs each class alone) is made here, so Mono
            // sends the awaits of every WinForms thread to this thread.
            using (ManualResetEventSlim ready = new ManualResetEventSlim())
            {
                Thread t = new Thread(() =>
                {
                    Ui = new Form();
                    IntPtr handle = Ui.Handle;
                    ready.Set();
                    Application.Run();
                }) { IsBackground = true };
                t.SetApartmentState(ApartmentState.STA);
                t.Start();
                ready.Wait();
            }
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "stubs/syncserver/server.py"))) dir = Path.GetDirectoryName(dir);
            _process = Process.Start(new ProcessStartInfo("python3", $"\"{dir}/stubs/syncserver/server.py\" --port {port} --quiet") { UseShellExecute = false, RedirectStandardOutput = true });
            _process.StandardOutput.ReadLine();
            Base = "http://127.0.0.1:" + port;
            Point("ServerBaseURL", Base);
            Point("FeedbackURL", Base + "/Statistics_branch/transit/addData");
        }

        /// <summary>
        /// Mono hands out a copy of the appSettings it read and refreshes nothing, so the value is set
        /// in the configuration it keeps.
        /// </summary>
        static void Point(string key, string value)
        {
            object system = typeof(ConfigurationManager).GetProperty("ConfigurationSystem", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            Configuration config = (Configuration)system.GetType().GetProperty("Configuration", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(system);
            config.AppSettings.Settings.Remove(key);
            config.AppSettings.Settings.Add(key, value);
            Assert.Equal(value, ConfigurationManager.AppSettings[key]);
        }

        public string Get(string path)
        {
            using (WebClient web = new WebClient()) return web.DownloadString(Base + path);
        }

        public void Dispose()
        {
            Ui.Invoke(new Action(Application.ExitThread));
            _process.Kill();
            _process.Dispose();
        }
    }

    /// <summary>
    /// The cloud jobs driven through the main window, its cloud panel and dialogs, against the
    /// stand-in server. The windows live on the fixture's UI thread; the test thread clicks through
    /// Invoke and answers the modal dialogs as they appear.
    /// </summary>
    public class CloudTests : IClassFixture<SyncServer>
    {
        static Form Ui => SyncServer.Ui;
        readonly SyncServer _server;

        public CloudTests(SyncServer server)
        {
            _server = server;
        }

        static T On<T>(Func<T> f) => (T)Ui.Invoke(f);
        static void On(Action a) => Ui.Invoke(a);
        static void Post(Action a) => Ui.BeginInvoke(a);

        static void Until(Func<bool> done, string what) => Until(done, () => what);

        static void Until(Func<bool> done, Func<string> what)
        {
            for (int i = 0; i < 400; i++, Thread.Sleep(50)) if (On(done)) return;
            Assert.Fail("timed out waiting for " + what() + "; open: " + On(() => string.Join(", ", Application.OpenForms.Cast<Form>().Where(f => f.Visible).Select(f => f.GetType().Name))));
        }

        static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);

        static void Call(object o, string name, params object[] args) => o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, args);

        static MouseEventArgs Left => new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0);

        static void MouseClick(Control c) => Call(c, "OnMouseClick", Left);

        static Control Find(Control root, string name) => root.Controls.Find(name, true).Single();

        static void Type(Control root, string name, string text) => On(() => Find(root, name).Text = text);

        static void Click(Control root, string name) => On(() => Call(Find(root, name), "OnClick", EventArgs.Empty));

        /// <summary>Waits for a modal dialog and presses one of its buttons.</summary>
        static T Answer<T>(string button) where T : Form
        {
            T form = null;
            Until(() => (form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible)) != null, typeof(T).Name);
            // A press that comes as the dialog starts can be lost, so it is pressed until it closes.
            Until(() => { if (form.Visible) Call(Find(form, button), "OnClick", EventArgs.Empty); return !form.Visible; }, typeof(T).Name + " closed");
            return form;
        }

        /// <summary>Waits for a message box and closes it.</summary>
        static void CloseMessageBox()
        {
            Form box = null;
            Until(() => (box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm")) != null, "a message box");
            // Shown from a worker thread, a box would leave that thread with the window's context.
            bool offThread = On(() => box.InvokeRequired);
            On(() => box.Close());
            Assert.False(offThread, "a message box off the window's thread");
        }

        static string Tree(MapModel m) => m == null ? "-" : m.name + "/" + m.fileType + "{" + Nodes(m.RootNodeModel) + "}[" + string.Join(",", m.ChildFileModels.Select(Tree)) + "]";

        static string Nodes(NodeModel n) => n == null ? "" : n.nodeString + "(" + string.Join(",", n.SubNodeModels.Select(Nodes)) + ")";

        static string Stored(DatabaseType db, string id) => Tree(new WorkSpaceRepository(db).GetSpaceModel(id)?.rootFileModel);

        /// <summary>The stored project below its folder: map "Map" with nodes x (z below) and y, and map "B".</summary>
        const string Expected = "[Map/Item{Map(x(z()),y())}[],B/Item{B()}[]]";

        /// <summary>A window on a new project holding Expected, stored before the window opens.</summary>
        static (DralaTor, WorkSpaceModel) NewWindow()
        {
            WorkSpaceModel space = new WorkSpaceRepository(DatabaseType.Normal).CreateWorkSpaceModel(0, PageLayoutType.VertiLayout, MMLineType.Curve);
            MapRepository maps = new MapRepository(DatabaseType.Normal);
            NodeRepository nodes = new NodeRepository(DatabaseType.Normal);
            MapModel folder = space.rootFileModel, first = folder.GetFirstItemMapModel();
            // The new project's own saves land first, so none comes after the folder's save below.
            Wait(space, t => t == "新建文件夹/Group{}[新建文件/Item{中心节点()}[]]");
            MapModel b = maps.AddNewMapModelFromMap(folder, 0, PageLayoutType.VertiLayout, MMLineType.Curve, MMMapType.Item, false);
            maps.SaveToDatabase(folder);
            // The map's row alone: its root node was saved as it was made, and a second save of it could land after the rename.
            maps.SaveToDatabase(b);
            // Renamed once both maps and their root nodes are stored, so no earlier save lands later.
            Wait(space, t => t.Contains("/Item{") && t.Split(new[] { "/Item{" }, 0).Skip(1).All(m => !m.StartsWith("}")) && t.Split(new[] { "/Item{" }, 0).Length == 3);
            first.name = first.RootNodeModel.nodeString = "Map";
            b.name = b.RootNodeModel.nodeString = "B";
            maps.SaveToDatabase(first);
            maps.SaveToDatabase(b);
            nodes.SaveToDatabase(first.RootNodeModel);
            nodes.SaveToDatabase(b.RootNodeModel);
            Wait(space, t => t.EndsWith("[Map/Item{Map()}[],B/Item{B()}[]]"));
            NodeModel x = Add(space, first.RootNodeModel, "x", "Map(x())");
            Add(space, first.RootNodeModel, "y", "Map(x(),y())");
            Add(space, x, "z", Expected);
            DralaTor w = On(() =>
            {
                DralaTor window = DralaTorMgr.GetInstance().CreateNewDralaTor(space, ClientType.Student);
                window.Show();
                return window;
            });
            return (w, space);
        }

        /// <summary>Adds a node as the page does; the next step waits until it is stored.</summary>
        static NodeModel Add(WorkSpaceModel space, NodeModel parent, string text, string stored)
        {
            NodeModel node = new NodeModel { nodeType = MMNodeType.Normal, MapModel = parent.MapModel, mapIdentifier = parent.mapIdentifier, nodeString = text };
            new NodeRepository(DatabaseType.Normal).AddSubModel(node, null, parent);
            Wait(space, t => t.Contains(stored));
            return node;
        }

        static void Wait(WorkSpaceModel space, Func<string, bool> stored)
        {
            for (int i = 0; i < 250 && !stored(Stored(DatabaseType.Normal, space.identifier)); i++) Thread.Sleep(20);
            Assert.True(stored(Stored(DatabaseType.Normal, space.identifier)), Stored(DatabaseType.Normal, space.identifier));
        }

        static void Close(DralaTor w, WorkSpaceModel space)
        {
            // Replies still on their way would bring the token back after the sign-out.
            CloudAfterlogin panel = On(() => Field<CloudAfterlogin>(w, "CloudToolAfterLogin"));
            Until(() => !Field<Panel>(panel, "panel_loading1").Visible && !Field<Panel>(panel, "panel_loading2").Visible, "the cloud panel");
            On(() =>
            {
                UserFormManager.GetInstance().Hide();
                User.Instance.LogOut();
                // The project goes too, so other tests find the user database as they left it.
                DralaTorMgr.GetInstance().DeleteSapceModel(DralaTorMgr.GetInstance().SpaceModels.Find(s => s.identifier == space.identifier));
                w.Dispose();
            });
        }

        static string Email() => "u" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.org";

        /// <summary>Opens the cloud tool, presses its login button and creates the account in the login window.</summary>
        static void Register(DralaTor w, string email, string password)
        {
            OpenCloudTool(w);
            Assert.True(On(() => Field<Panel>(w, "CloudToolBeforeLogin").Visible));
            On(() => MouseClick(Field<Button>(w, "button_CloudLogin")));
            UserFormManager login = On(() => UserFormManager.GetInstance());
            Until(() => login.Visible, "the login window");
            Click(login, "btn_ToRegister");
            Type(login, "txt_regEmail", email);
            Type(login, "txt_regPassword", password);
            Type(login, "txt_regRepeat", password);
            Click(login, "btn_Register");
            Until(() => User.Instance.isOnline && !login.Visible, () => "the account: " + On(() => Find(login, "lbl_registerState").Text));
            Loaded(w);
        }

        /// <summary>Waits until the cloud panel shows and has loaded both its trees.</summary>
        static void Loaded(DralaTor w)
        {
            CloudAfterlogin panel = On(() => Field<CloudAfterlogin>(w, "CloudToolAfterLogin"));
            Until(() => panel.Visible && !Field<Panel>(panel, "panel_loading1").Visible && !Field<Panel>(panel, "panel_loading2").Visible, "the cloud panel");
        }

        static void SignOut(DralaTor w)
        {
            On(() => Field<Label>(Field<CloudAfterlogin>(w, "CloudToolAfterLogin"), "lbl_userEmail").ContextMenu.MenuItems[1].PerformClick());
            Until(() => !User.Instance.isOnline && !Field<CloudAfterlogin>(w, "CloudToolAfterLogin").Visible, "the sign-out");
        }

        /// <summary>Presses the login panel's button: the login window shows its login view.</summary>
        static UserFormManager OpenLogin(DralaTor w)
        {
            UserFormManager login = On(() => UserFormManager.GetInstance());
            On(() => MouseClick(Field<Button>(w, "button_CloudLogin")));
            Until(() => login.Visible && Find(login, "panel_Login").Visible, "the login view");
            return login;
        }

        /// <summary>Logs in through the login window, opened from the login panel unless it is open.</summary>
        static void LogIn(DralaTor w, string email, string password, UserFormManager login = null)
        {
            login = login ?? OpenLogin(w);
            Type(login, "txt_email", email);
            Type(login, "txt_password", password);
            Click(login, "btn_Login");
            Until(() => User.Instance.isOnline && !login.Visible, "the login");
            Loaded(w);
        }

        static void OpenCloudTool(DralaTor w)
        {
            On(() => { if (!Field<CloudAfterlogin>(w, "CloudToolAfterLogin").Visible && !Field<Panel>(w, "CloudToolBeforeLogin").Visible) Call(w, "pictureBtn_Cloud_Click", null, EventArgs.Empty); });
        }

        static TreeView CloudTree(DralaTor w) => Field<TreeView>(Field<CloudAfterlogin>(w, "CloudToolAfterLogin"), "tv_cloudProject");

        static TreeView RecycleTree(DralaTor w) => Field<TreeView>(Field<CloudAfterlogin>(w, "CloudToolAfterLogin"), "tv_recycle");

        static string Names(TreeView tree) => On(() => string.Join(",", All(tree.Nodes).Select(n => n.Text)));

        static TreeNode[] All(TreeNodeCollection nodes) => nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(All(n.Nodes))).ToArray();

        static TreeNode Node(TreeView tree, string text) => On(() => All(tree.Nodes).First(n => n.Text == text));

        /// <summary>Uploads the window's project through the upload button and its project list.</summary>
        static void Upload(DralaTor w)
        {
            Post(() => Call(w, "uploadBtn_Click", Field<PictureBox>(w, "uploadBtn"), EventArgs.Empty));
            CloudProjectListForm list = Answer<CloudProjectListForm>("btn_OK");
            Until(() => !list.Visible && !Application.OpenForms.OfType<WaitingForm>().Any(f => f.Visible), "the upload");
        }

        [Fact]
        public void RegistersChangesThePasswordAndRefusesTheOldOne()
        {
            (DralaTor w, WorkSpaceModel space) = NewWindow();
            try
            {
                string email = Email();
                Register(w, email, "secret1");
                Assert.True(On(() => Field<PictureBox>(w, "uploadBtn").Visible));
                string state = "";
                Assert.NotNull(ServerSessionUtil.RequestProjectList(ref state));
                Assert.Equal("200", state);

                // The user menu's 修改密码 takes the old password first.
                On(() => Field<Label>(Field<CloudAfterlogin>(w, "CloudToolAfterLogin"), "lbl_userEmail").ContextMenu.MenuItems[0].PerformClick());
                UserFormManager account = On(() => UserFormManager.GetInstance());
                Until(() => account.Visible && Find(account, "panel_User").Visible, "the account view");
                foreach ((string old, string answer) in new[] { ("wrong", "原密码错误"), ("secret1", "密码已修改") })
                {
                    Type(account, "txt_oldPassword", old);
                    Type(account, "txt_newPassword", "secret2");
                    Click(account, "btn_ChangePassword");
                    Until(() => Find(account, "lbl_userState").Text == answer, answer);
                }
                On(() => account.Hide());

                // Signed out from the cloud panel's user menu, the login panel comes back.
                SignOut(w);
                Assert.True(On(() => Field<Panel>(w, "CloudToolBeforeLogin").Visible));
                UserFormManager login = OpenLogin(w);
                Type(login, "txt_email", email);
                Type(login, "txt_password", "secret1");
                Click(login, "btn_Login");
                Until(() => Find(login, "lbl_state").Text == "邮箱或密码错误", "the refusal");
                Assert.False(User.Instance.isOnline);
                LogIn(w, email, "secret2", login);
            }
            finally { Close(w, space); }
        }

        [Fact]
        public void UploadsAProjectAndDownloadsTheSameTree()
        {
            (DralaTor w, WorkSpaceModel space) = NewWindow();
            try
            {
                string email = Email();
                Register(w, email, "pw");
                Assert.Equal("-", Stored(DatabaseType.Temp, space.identifier));

                // A window opened now, as 新建项目 opens one, starts signed in: its upload button and cloud panel show.
                WorkSpaceModel other = new WorkSpaceRepository(DatabaseType.Normal).CreateWorkSpaceModel(0, PageLayoutType.VertiLayout, MMLineType.Curve);
                DralaTor second = On(() => DralaTorMgr.GetInstance().CreateNewDralaTor(other, ClientType.Student));
                On(() => second.Show());
                Assert.True(On(() => Field<PictureBox>(second, "uploadBtn").Visible));
                OpenCloudTool(second);
                Loaded(second);
                On(() => { DralaTorMgr.GetInstance().DeleteSapceModel(other); second.Dispose(); });
                // With no project open, the upload button still lists the projects.
                WorkSpaceModel open = On(() => w.CurrSpaceModel);
                On(() => w.CurrSpaceModel = null);
                Post(() => Call(w, "uploadBtn_Click", Field<PictureBox>(w, "uploadBtn"), EventArgs.Empty));
                Answer<CloudProjectListForm>("btn_Cancel");
                On(() => w.CurrSpaceModel = open);
                Upload(w);
                string state = "";
                Assert.Contains(ServerSessionUtil.RequestProjectList(ref state), p => p.identifier == space.identifier);

                // Signed out and in again, the cloud panel shows what the cloud database got from the server.
                Until(() => Names(CloudTree(w)).Contains("B"), "the cloud tree");
                Loaded(w);
                SignOut(w);
                Assert.Equal(0, On(() => CloudTree(w).Nodes.Count));
                LogIn(w, email, "pw");
                Assert.Equal("新建文件夹,Map,B", Names(CloudTree(w)));
                string uploaded = Stored(DatabaseType.Normal, space.identifier);
                Assert.Equal(uploaded, Stored(DatabaseType.Temp, space.identifier));

                // Gone from the local database, the project comes back from the download button.
                On(() => DralaTorMgr.GetInstance().DeleteSapceModel(DralaTorMgr.GetInstance().SpaceModels.Find(s => s.identifier == space.identifier)));
                Until(() => Stored(DatabaseType.Normal, space.identifier) == "-", "the local copy deleted");
                Post(() => Call(w, "DownloadBtn_MouseClick", Field<PictureBox>(w, "DownloadBtn"), Left));
                Answer<CloudProjectListForm>("btn_OK");
                Until(() => Stored(DatabaseType.Normal, space.identifier) == uploaded, () => "the download: " + Stored(DatabaseType.Normal, space.identifier));
                Until(() => !Application.OpenForms.Cast<Form>().Any(f => f is WaitingForm || f.GetType().Name == "MessageBoxForm"), "the download's end");

                // Gone again, the project comes back from the cloud panel's menu, into the local database and the tree.
                On(() => { DralaTorMgr.GetInstance().DeleteSapceModel(DralaTorMgr.GetInstance().SpaceModels.Find(s => s.identifier == space.identifier)); w.MgrForTreeView.RemoveNode(space.rootFileIdentifier); });
                Until(() => Stored(DatabaseType.Normal, space.identifier) == "-", "the local copy deleted");
                Post(() => Node(CloudTree(w), "新建文件夹").ContextMenu.MenuItems[0].PerformClick());
                Answer<DownloadProjectTipForm>("btn_Yes");
                Until(() => Stored(DatabaseType.Normal, space.identifier) == uploaded, () => "the download: " + Stored(DatabaseType.Normal, space.identifier));
                Until(() => Tree(DralaTorMgr.GetInstance().SpaceModels.Find(s => s.identifier == space.identifier)?.rootFileModel) == uploaded
                    && w.MgrForTreeView.GetTreeNode(space.rootFileIdentifier) != null, "the project from the cloud panel");

                // An upload whose image file is missing fails, rather than passing for a success.
                NodeTableDal rows = new NodeTableDal(DatabaseType.Normal);
                Entity.NodeTable image = rows.GetModel(new MapRepository(DatabaseType.Normal).GetAllChildrenMapModels(space).First(m => m.name == "B").rootNodeIdentifier);
                image.nodeType = (int)MMNodeType.Image;
                rows.Save(image);
                Assert.ThrowsAny<IOException>(() => new Business.ICloud.ServerHelp().UploadSelectProjectData(new[] { space }.ToList(), ref state, null));
            }
            finally { Close(w, space); }
        }

        [Fact]
        public void PreviewsACloudMapAndDownloadsItAloneIntoTheProject()
        {
            (DralaTor w, WorkSpaceModel space) = NewWindow();
            try
            {
                Register(w, Email(), "pw");
                // A folder beside the shown map and a map in it, from the toolbar.
                Click(w, "pictureBtn_AddFolder");
                On(() => Field<TreeView>(w, "FileTreeView").SelectedNode.EndEdit(false));
                Wait(space, t => t.EndsWith(",新建文件夹/Group{}[]]"));
                Click(w, "pictureBtn_AddVertiMnt");
                string deep = "新建文件/Item{中心节点()}[]";
                Wait(space, t => t.EndsWith(",新建文件夹/Group{}[" + deep + "]]"));
                Upload(w);
                Until(() => Names(CloudTree(w)) == "新建文件夹,Map,B,新建文件夹,新建文件", "the cloud tree");
                MapModel map = (MapModel)Node(CloudTree(w), "新建文件").Tag;

                // Its folder deleted here, the map is previewed (as a right click does) and downloaded alone.
                On(() => Field<TreeView>(w, "FileTreeView").SelectedNode = w.MgrForTreeView.GetTreeNode(map.parentIdentifier));
                Post(() => Call(w, "item_Delete_Click", null, EventArgs.Empty));
                Answer<DeleteMapTipForm>("btn_OK");
                Wait(space, t => t == "新建文件夹/Group{}" + Expected);
                On(() => CloudTree(w).SelectedNode = Node(CloudTree(w), "新建文件"));
                Until(() => w.MgrForPage.GetCurrPage()?.MapModel.identifier == map.identifier, "the preview");
                Assert.Equal("中心节点", On(() => w.MgrForPage.GetCurrPage().RootNode.NodeModel.nodeString));
                Assert.Equal("当前处于云端文件查看模式", On(() => Field<Label>(w, "label5").Text));
                Post(() => Node(CloudTree(w), "新建文件").ContextMenu.MenuItems[0].PerformClick());
                Answer<DownloadProjectTipForm>("btn_Yes");

                // It comes into the project's top folder, stored and in the tree, under the local page with no cloud-view bar.
                Wait(space, t => t == "新建文件夹/Group{}" + Expected.Substring(0, Expected.Length - 1) + "," + deep + "]");
                Until(() => w.MgrForTreeView.GetTreeNode(map.identifier)?.Parent == w.MgrForTreeView.GetTreeNode(space.rootFileIdentifier), "the map in the tree");
                Assert.False(On(() => Field<Label>(w, "label5").Visible));
            }
            finally { Close(w, space); }
        }

        /// <summary>Chooses an entry of a tree item's right-click menu and confirms the alert.</summary>
        static void Choose(TreeView tree, string item, int entry)
        {
            Post(() => Node(tree, item).ContextMenu.MenuItems[entry].PerformClick());
            Answer<RecycleAlertForm>("btn_Yes");
        }

        [Fact]
        public void MovesACloudProjectToTheCloudRecycleBinRestoresItAndDeletesItForGood()
        {
            (DralaTor w, WorkSpaceModel space) = NewWindow();
            try
            {
                Register(w, Email(), "pw");
                Upload(w);
                Until(() => Names(CloudTree(w)) == "新建文件夹,Map,B", "the cloud tree");
                Func<string> trees = () => Names(CloudTree(w)) + " | " + Names(RecycleTree(w));

                // A map alone goes to the bin and comes back.
                Choose(CloudTree(w), "B", 1);
                Until(() => trees() == "新建文件夹,Map | B", trees);
                Assert.Contains("\"identifier\": \"" + ((MapModel)Node(RecycleTree(w), "B").Tag).identifier, Recycled());
                Choose(RecycleTree(w), "B", 0);
                Until(() => trees() == "新建文件夹,Map,B | ", trees);

                // The project goes with its maps, comes back, goes again and is deleted for good.
                Choose(CloudTree(w), "新建文件夹", 1);
                Until(() => trees() == " | 新建文件夹,新建文件夹,Map,B", trees);
                Choose(RecycleTree(w), "新建文件夹", 0);
                Until(() => trees() == "新建文件夹,Map,B | ", trees);
                Choose(CloudTree(w), "新建文件夹", 1);
                Until(() => trees() == " | 新建文件夹,新建文件夹,Map,B", trees);
                Choose(RecycleTree(w), "新建文件夹", 1);
                Until(() => trees() == " | ", trees);
                Assert.DoesNotContain("\"identifier\"", Recycled());
            }
            finally { Close(w, space); }
        }

        [Fact]
        public void AProjectWithTwoTopMapsShowsOnceInTheCloudRecycleBin()
        {
            WorkSpaceModel space = new WorkSpaceModel { identifier = "p", name = "P" };
            space.MapModels = new[] { "A", "B" }.Select(n => new MapModel { identifier = n, name = n, workSpaceIdentifier = "p", WorkSpaceModel = space }).ToList();
            // Made on the UI thread: a control made on a test's pool thread gives that thread the window's
            // context, and Mono's HTTP client would then wait for the window's thread.
            Assert.Equal("P,A,B", On(() =>
            {
                TreeView tree = new TreeView();
                new CloudRecycleTreeManager(null, tree).AddNewNode(space, false);
                return string.Join(",", All(tree.Nodes).Select(n => n.Text));
            }));
        }

        /// <summary>The signed-in user's cloud recycle bin as the server lists it.</summary>
        string Recycled()
        {
            using (WebClient web = new WebClient())
            {
                web.Headers[HttpRequestHeader.ContentType] = "application/json";
                return web.UploadString(_server.Base + "/recycle/dataRecycleList", "{\"token\":\"" + User.Instance.token + "\"}");
            }
        }

        [Fact]
        public void SendsFeedbackThatTheServerKeeps()
        {
            (DralaTor w, WorkSpaceModel space) = NewWindow();
            try
            {
                string text = "feedback " + Guid.NewGuid();
                Post(() => Call(w, "pictureBtn_feed_MouseClick", Field<PictureBox>(w, "pictureBtn_feed"), Left));
                FeedBackForm form = null;
                Until(() => (form = Application.OpenForms.OfType<FeedBackForm>().FirstOrDefault()) != null, "the feedback window");
                Type(form, "txt_content", text);
                Type(form, "txt_email", "me@example.org");
                Click(form, "btn_OK");
                Until(() => form.IsDisposed || !form.Visible, "the feedback sent");
                Assert.Contains(text, _server.Get("/feedback/list"));
            }
            finally { Close(w, space); }
        }

        [Fact]
        public void UploadFileSendsItsOwnProjectAndNoFailureShowsAsSuccess()
        {
            (DralaTor w, WorkSpaceModel space) = NewWindow();
            WorkSpaceModel other = new WorkSpaceRepository(DatabaseType.Normal).CreateWorkSpaceModel(0, PageLayoutType.VertiLayout, MMLineType.Curve);
            Func<string> title = () => On(() => Field<Label>(Field<WaitingForm>(w, "_cloudWaitingForm"), "_title").Text);
            try
            {
                Register(w, Email(), "pw");
                // The new maps go up, those of the project given as the upload starts, though another becomes current.
                On(() => { Call(w, "UploadFile"); w.CurrSpaceModel = other; });
                Until(() => Field<WaitingForm>(w, "_cloudWaitingForm").IsDisposed, "the upload");
                string state = "";
                Assert.Equal(space.MapModels.Select(m => m.identifier).OrderBy(i => i), ServerSessionUtil.RequestDataInfoList(User.Instance, new[] { space.identifier }.ToList(), ref state).tfiles.Select(f => f.identifier).OrderBy(i => i));

                // A download whose login expires after the choice, then an upload: each shows its failure, not success.
                On(() => w.CurrSpaceModel = space);
                Post(() => Call(w, "DownloadBtn_MouseClick", Field<PictureBox>(w, "DownloadBtn"), Left));
                Until(() => Application.OpenForms.OfType<CloudProjectListForm>().Any(f => f.Visible), "the project list");
                On(() => User.Instance.token = "expired");
                Answer<CloudProjectListForm>("btn_OK");
                CloseMessageBox();
                Until(() => Field<WaitingForm>(w, "_cloudWaitingForm").IsDisposed, "the download's end");
                Thread.Sleep(500);
                Assert.NotEqual("下载完成！", title());
                On(() => Call(w, "UploadFile"));
                CloseMessageBox();
                Until(() => Field<WaitingForm>(w, "_cloudWaitingForm").IsDisposed, "the upload's end");
                Thread.Sleep(500);
                Assert.NotEqual("上传成功！", title());
            }
            finally { new WorkSpaceRepository(DatabaseType.Normal).DeleteByRecursion(other); Close(w, space); }
        }

        [Fact]
        public void AnExpiredLoginLeadsBackToTheLogin()
        {
            (DralaTor w, WorkSpaceModel space) = NewWindow();
            try
            {
                Register(w, Email(), "pw");
                On(() => User.Instance.token = "expired");
                Post(() => Call(w, "DownloadBtn_MouseClick", Field<PictureBox>(w, "DownloadBtn"), Left));
                CloseMessageBox();
                Until(() => Field<Panel>(w, "CloudToolBeforeLogin").Visible && !Field<CloudAfterlogin>(w, "CloudToolAfterLogin").Visible, "the login panel");
                Assert.False(On(() => User.Instance.isOnline || Field<PictureBox>(w, "uploadBtn").Visible));

                Post(() => Call(w, "DownloadBtn_MouseClick", Field<PictureBox>(w, "DownloadBtn"), Left));
                UserFormManager login = On(() => UserFormManager.GetInstance());
                Until(() => login.Visible && Find(login, "panel_Login").Visible, "the login window");
            }
            finally { Close(w, space); }
        }
    }
}
