using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Business.BusinessModel;
using Business.BusinessModel.Repository;
using Business.Enum;
using DAL;
using GraphicsLayoutHelper;

namespace Tests
{
    /// <summary>
    /// A window as the main window hosts a page: a Form with a scrolling Panel as page container and
    /// a tab strip, a PageMgr showing the first map of a new workspace. All windows live on one UI
    /// thread (WinForms state such as the formula editor is shared), so test bodies run there.
    /// </summary>
    sealed class CanvasWindow : IDisposable
    {
        static readonly BlockingCollection<Action> Queue = new BlockingCollection<Action>();

        static CanvasWindow()
        {
            Thread ui = new Thread(() => { foreach (Action a in Queue.GetConsumingEnumerable()) a(); }) { IsBackground = true };
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
        }

        /// <summary>Runs body on the UI thread with a fresh window and waits for it.</summary>
        public static void Run(Action<CanvasWindow> body)
        {
            ExceptionDispatchInfo error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                Queue.Add(() =>
                {
                    try { using (CanvasWindow w = new CanvasWindow()) body(w); }
                    catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            error?.Throw();
        }

        public const DatabaseType N = DatabaseType.Normal;
        public readonly Form Form = new Form { Width = 1000, Height = 700, StartPosition = FormStartPosition.Manual, Location = new System.Drawing.Point(100, 100) };
        public readonly PageMgr Mgr;
        public readonly MapModel Map;
        public readonly GraphCanvas Page;

        CanvasWindow()
        {
            Map = new WorkSpaceRepository(N).CreateWorkSpaceModel(0, PageLayoutType.VertiLayout, MMLineType.Curve).rootFileModel.GetFirstItemMapModel();
            // The new project's own saves land first, so none comes after a test's save of the map.
            Wait(() => new NodeRepository(N).GetModel(Map.rootNodeIdentifier) != null && new MapRepository(N).GetModel(Map.identifier) != null);
            Panel container = new Panel { Dock = DockStyle.Fill, AutoScroll = true }, tabs = new Panel { Dock = DockStyle.Top, Height = 30 };
            Form.Controls.Add(container);
            Form.Controls.Add(tabs);
            // A pointer left on a node by the last test would keep Mono's hover messages coming.
            Cursor.Position = System.Drawing.Point.Empty;
            Form.Show();
            Mgr = new PageMgr(container, tabs);
            Mgr.CreatePageAndPageTab(Map, ClientType.Student);
            Mgr.ShowPageTab(Map);
            Page = Mgr.GetCurrPage();
            Pump();
        }

        public void Dispose()
        {
            Form.Dispose();
        }

        /// <summary>Lets layout and paint messages run.</summary>
        public static void Pump()
        {
            for (int i = 0; i < 3; i++) { Application.DoEvents(); Thread.Sleep(5); }
        }

        /// <summary>Polls (pumping messages) for up to 5 s.</summary>
        public static bool Wait(Func<bool> done)
        {
            for (int i = 0; i < 250; i++, Thread.Sleep(20))
            {
                Application.DoEvents();
                if (done()) return true;
            }
            return false;
        }

        /// <summary>Reads until the result equals expected or 5 s pass; returns the last read.</summary>
        public static string Settle(string expected, Func<string> read)
        {
            string got = null;
            Wait(() => (got = read()) == expected);
            return got;
        }

        /// <summary>The map's node tree as the database holds it, read through a fresh repository ("-" after
        /// a node whose children are folded away).</summary>
        public string Stored()
        {
            return Tree(new MapRepository(N).CreateNodeTreeFromDB(Map.rootNodeIdentifier, Map));
        }

        /// <summary>The tree on the canvas (hidden nodes in brackets).</summary>
        public string Shown()
        {
            return Shown(Page.RootNode);
        }

        static string Shown(MMBaseNode n)
        {
            string text = n is MMNormalNode t ? t.GetContent() : "img";
            return (n.Visible ? text : "[" + text + "]") + "(" + string.Join(",", n.Childs.Select(Shown)) + ")";
        }

        static string Tree(NodeModel n)
        {
            return n == null ? "" : (n.nodeType == MMNodeType.Image ? "img" : n.nodeString) + (n.hideSubNode ? "-" : "")
                + "(" + string.Join(",", n.SubNodeModels.Select(Tree)) + ")";
        }
    }
}
