/*
 * Hosts an editable node tree as child controls on a WinForms canvas and keeps the controls, the
 * repository records and the drawn connector lines in step. LoadData builds node controls
 * recursively from models. RefreshLayout then sizes the page and asks the layout helper to place
 * every node, and DrawConnectPaths draws the links between nodes. Additions and deletions go
 * through the repository first, then the control tree, then layout and painting, and additions are
 * registered with the undo manager. Mouse handlers provide rubber-band selection through a
 * translucent form and right-button panning clamped to bounds derived from the parent's size.
 */
using DAL;
using static GraphicsLayoutHelper.Notify;
using GuiLabs.Undo;
using Business;
using Business.BusinessModel;
using Business.BusinessModel.Model;
using Business.BusinessModel.Repository;
using Business.Enum;
using Infrastucture;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace GraphicsLayoutHelper
{
    /// <summary>
    /// Each instance adds itself, hidden, to the container passed to the constructor and picks its
    /// repository backend from the client type.
    /// </summary>
    public class GraphCanvas : UserControl
    {
        /// <summary>
        /// Page margins in pixels added around the size the layout helper reports; the left one is
        /// replaced from configuration in the constructor.
        /// </summary>
        private readonly int _defButtomMargin = 36;
        private readonly int _defLeftMargin = 36;
        /// <summary>
        /// Starting page size applied in the constructor, before any layout recalculates it.
        /// </summary>
        private readonly int _defPageHeight = 600;
        private readonly int _defPageWidth = 800;
        private readonly int _defRightMargin = 36;
        private readonly int _defTopMargin = 36;
        /// <summary>
        /// Client-coordinate point where a non-left button went down; panning moves the canvas by
        /// the cursor's offset from this point.
        /// </summary>
        private Point _mouseDownPosition;
        /// <summary>
        /// Pan bounds for the canvas Location, recomputed from the parent's size by
        /// InitPageMoveField before each clamp.
        /// </summary>
        private int _pageMoveMaxx;
        private int _pageMoveMaxy;
        private int _pageMoveMinx;
        private int _pageMoveMiny;
        /// <summary>
        /// Screen-coordinate anchor of a left-button rubber-band drag; the selection form spans
        /// from here to the cursor.
        /// </summary>
        private Point _setPoint = new Point(0, 0);
        public readonly ClientType ClientType;
        private Color _connetPathLineColor = Color.Black;
        /// <summary>
        /// Static, so clearing it in one canvas makes RefreshLayout and DrawConnectPaths return
        /// early in every canvas until it is set back to true.
        /// </summary>
        public static bool EnbaleReflushLayout = true;
        /// <summary>
        /// True between a mouse-down and mouse-up on the canvas; MouseMove does nothing while it is
        /// false.
        /// </summary>
        private bool _mouseIsDown;
        private System.ComponentModel.IContainer components;

        public bool CanUpdatePageName { get; set; } = true;

        /// <summary>
        /// When false, OnPaint skips drawing connector lines because SetDrawConnectPathImage has
        /// already baked them into BackgroundImage.
        /// </summary>
        public bool CanReDraw { get; set; } = true;
        /// <summary>
        /// The selection code in this class adds only MMNormalNode instances here; the list is
        /// published to font-tool subscribers after selection changes.
        /// </summary>
        public List<MMBaseNode> SelectNode { get; set; }

        /// <summary>
        /// Borderless, half-transparent top-level form placed in screen coordinates as the visible
        /// rubber-band rectangle.
        /// </summary>
        private Form _rectForm { get; set; }

        private MMBaseNode _currNode;

        public bool IsAddNewNode { get; set; }

        /// <summary>
        /// Size of the whole laid-out map plus margins, set by RefreshLayout and read by
        /// ResizePageSize.
        /// </summary>
        private Size _mapSize;

        public bool IsOnMoveNode { get; set; }

        public bool IsOnRotate { get; set; }

        private float _rotateRatio = 1f;

        /// <summary>
        /// Preview control used while a node is dragged; InitNodeMoveHelper positions it and gives
        /// it the node's image.
        /// </summary>
        public NodeMoveHelpControl MoveHelper { get; set; }

        private PictureBox ScrollToViewHelpCtrl { get; set; }

        private NodeMoveTipLable NodeMoveTipLable { get; }

        /// <summary>
        /// Undo manager that receives the add/delete action pairs registered by AddNewNodeControl
        /// and AddImageNodeControl.
        /// </summary>
        public MMUndoManager UndoMG { get; set; }

        public PageRotateMgr RotateMgr { get; set; }

        /// <summary>
        /// Fallback returned by CanvasFont when the map model names no font.
        /// </summary>
        private readonly Font _defaultFont = new Font("宋体", 11, FontStyle.Regular);

        private Dictionary<string, string> _pageInfo;

        /// <summary>
        /// Builds a new Font from the map model's name, size and style on every read when a font
        /// name is set; otherwise returns the shared default instance.
        /// </summary>
        public Font CanvasFont
        {
            get
            {
                if (MapModel != null && !string.IsNullOrEmpty(MapModel.fontName))
                {
                    return new Font(MapModel.fontName, MapModel.fontSize, (FontStyle)MapModel.fontStyle);
                }
                return _defaultFont;
            }
        }

        /// <summary>
        /// Chosen from ClientType in the constructor and passed to the repositories created here,
        /// except the map saves in UpdateMapModelName and ChangeSkin, which use
        /// DatabaseType.Normal.
        /// </summary>
        public DatabaseType DatabaseType;
        /// <summary>
        /// Ids of cut child nodes found while one image is drawn; reset by GetImage(MMBaseNode) and
        /// filled by DrawNodeControl.
        /// </summary>
        private List<string> _childCutIds;
        private string _rootNodeId;

        /// <summary>
        /// Setting it on a Mobile client clears and rebuilds all node controls through Reload;
        /// other clients only store the value.
        /// </summary>
        public float RotateRatio
        {
            get => _rotateRatio;
            set
            {
                _rotateRatio = value;
                if (ClientType == ClientType.Mobile)
                {
                    Reload(_container);
                }
            }
        }

        /// <summary>
        /// Flat list of node models; for non-Student clients LoadNodeCtrl resolves child
        /// identifiers against it.
        /// </summary>
        private List<NodeModel> NodeModels { get; set; }

        public MMNormalNode RootNode { get; private set; }

        public BaseLayoutHelper LayoutHelper { get; private set; }
        public MapModel MapModel { get; private set; }

        public string Id => MapModel != null ? MapModel.identifier : "";

        public MMMapType MapType => MapModel != null ? MapModel.fileType : MMMapType.Item;

        /// <summary>
        /// The getter falls back to vertical layout when there is no map model, but the setter
        /// needs one. A different value is written to the map model and a matching layout helper is
        /// built.
        /// </summary>
        public PageLayoutType LayoutType
        {
            get => MapModel != null ? MapModel.layoutType : PageLayoutType.VertiLayout;
            set
            {
                if (MapModel.layoutType != value)
                {
                    MapModel.layoutType = value;
                    InitLayoutHelper();
                }
            }
        }

        /// <summary>
        /// For a Student client, assigning a normal node publishes the current selection list (not
        /// the assigned node) to enable the font tool.
        /// </summary>
        public MMBaseNode CurrNode
        {
            get => _currNode;
            set
            {
                _currNode = value;
                if (_currNode is MMNormalNode && ClientType == ClientType.Student)
                {
                    EventAggregatorRepository.GetInstance().eventAggregator.
                    GetEvent<EnableFontTool>().Publish(SelectNode);
                }
            }
        }

        /// <summary>
        /// Width left for content between the side margins, e.g. an 800-wide page with 36 px on
        /// each side gives 728.
        /// </summary>
        public int MainPageWidth => Width - _defLeftMargin - _defRightMargin;

        /// <summary>
        /// Returns an empty list instead of null when no tree has been loaded.
        /// </summary>
        public List<MMBaseNode> GetAllChildNodes()
        {
            if (RootNode == null)
            {
                return new List<MMBaseNode>();
            }
            return RootNode.GetAllChildNodes();
        }

        private Control _container;

        /// <summary>
        /// The steps run in order: the margin setting, undo manager and helpers exist before events
        /// are hooked, and DatabaseType is set before any repository is created. Any exception is
        /// written to the console and the partly built control is kept.
        /// </summary>
        public GraphCanvas(ClientType clientType, Control container, MapModel mapModel)
        {
            try
            {
                InitializeComponent();
                SelectNode = new List<MMBaseNode>();
                MapModel = mapModel;
                ClientType = clientType;

                // Convert.ToInt32 turns a missing setting (null) into 0, so without DefLeftMargin
                // the left margin becomes zero.
                _defLeftMargin = Convert.ToInt32(ConfigurationManager.AppSettings["DefLeftMargin"]);

                NodeModels = new List<NodeModel>();
                _container = container;
                // Replaces the designer size set in InitializeComponent.
                Size = new Size(_defPageWidth, _defPageHeight);
                UndoMG = new MMUndoManager();
                RotateMgr = new PageRotateMgr(this);
                MoveHelper = new NodeMoveHelpControl(this);
                NodeMoveTipLable = new NodeMoveTipLable(this);

                SendToBack();
                AddSelectRegionCanvas();

                InitCanvasEvent();
                InitContextMenu();
                SetDatabaseByClientType();
                InitScrollToViewHelpCtrl();
                Hide();
                _container.Controls.Add(this);
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e);
            }
        }

        /// <summary>
        /// Ctrl+A and Delete act on the first selected node only. For a normal node they are
        /// ignored while its text is being edited, so the keys keep their usual meaning in the text
        /// box. The key is always passed on to the base handler afterwards.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            var firstNode = SelectNode.FirstOrDefault();
            if (firstNode != null)
            {
                if (firstNode is MMNormalNode node)
                {
                    if (!node.Editing)
                    {
                        if (keyData == (Keys.Control | Keys.A))
                        {
                            SelectAllControl(null, null);
                        }
                        if (keyData == Keys.Delete)
                        {
                            firstNode.Item_Delete_Click(null, null);
                        }
                    }
                }
                else
                {
                    if (keyData == (Keys.Control | Keys.A))
                    {
                        SelectAllControl(null, null);
                    }
                    if (keyData == Keys.Delete)
                    {
                        firstNode.Item_Delete_Click(null, null);
                    }
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Win32 call that stops drawing in the given window; passing IntPtr.Zero lifts the lock.
        /// Only one window can hold the lock at a time.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool LockWindowUpdate(IntPtr hWnd);

        /// <summary>
        /// Draws connector lines beneath the child controls on every paint, unless they are cached
        /// in BackgroundImage.
        /// </summary>
        protected override void OnPaint(PaintEventArgs pe)
        {
            if (CanReDraw)
            {
                pe.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                DrawConnectPaths(pe.Graphics);
            }
            // Lines are drawn before base.OnPaint, so handlers of the Paint event draw over them.
            base.OnPaint(pe);
        }

        /// <summary>
        /// Marks every model in the tree as expanded and saves them before updating the controls,
        /// so the stored state matches what is shown.
        /// </summary>
        private void ExpandAllNode(object sender, EventArgs e)
        {
            var modelsToUpdated = RootNode.NodeModel.GetAllNodes();
            modelsToUpdated.ForEach(p => { p.hideSubNode = false; });
            new NodeRepository(DatabaseType).SaveToDatabase(modelsToUpdated);
            RootNode.SetAllExpandState(true);
            RootNode.SetFold(false);
            RefreshLayout();
            DrawConnectPaths();
        }

        private void CollapseAllNode(object sender, EventArgs e)
        {
            // Only descendants of the root are marked hidden in storage; the root's own model is
            // left expanded.
            var modelsToUpdated = RootNode.NodeModel.SubNodeModels.SelectMany(s => s.GetAllNodes()).ToList();
            modelsToUpdated.ForEach(p => { p.hideSubNode = true; });
            new NodeRepository(DatabaseType).SaveToDatabase(modelsToUpdated);
            // The root is first set fully expanded and unfolded, then each direct child folds its
            // own subtree.
            RootNode.SetAllExpandState(true);
            RootNode.SetFold(false);
            RootNode.Childs.ForEach(s =>
            {
                s.SetAllExpandState(false);
                s.SetFold(true);
            });
            RefreshLayout();
            DrawConnectPaths();
        }

        private void GraphCanvas_KeyUp(object sender, KeyEventArgs e)
        {
            // Multi-select turns off when the Control key itself is released.
            if (e.KeyData == Keys.ControlKey)
            {
                IsMultySelect = false;
            }
        }

        private void GraphCanvas_KeyDown(object sender, KeyEventArgs e)
        {
            // Multi-select turns on only when KeyData equals exactly this combination of flags.
            if (e.KeyData == (Keys.Control | Keys.LButton | Keys.ShiftKey))
            {
                IsMultySelect = true;
            }
        }

        /// <summary>
        /// Every node control is flagged as selected, but only normal nodes enter SelectNode, and
        /// nodes already in it are not added again.
        /// </summary>
        private void SelectAllControl(object sender, EventArgs e)
        {
            foreach (var c in Controls.OfType<MMBaseNode>())
            {
                if (!SelectNode.Contains(c) && c is MMNormalNode)
                {
                    SelectNode.Add(c as MMNormalNode);
                }
                c.IsSelected = true;
            }
            if (ClientType == ClientType.Student)
            {
                EventAggregatorRepository.GetInstance().eventAggregator.
                GetEvent<EnableFontTool>().Publish(SelectNode);
            }
        }

        /// <summary>
        /// A left-button drag resizes the rubber-band form and updates the selection live; a drag
        /// with any other button pans the whole canvas.
        /// </summary>
        private void GraphCanvas_MouseMove(object sender, MouseEventArgs e)
        {
            if (_mouseIsDown)
            {
                if (e.Button == MouseButtons.Left)
                {
                    // Signed offset of the cursor from the anchor in screen pixels; its signs
                    // decide which corner of the selection form stays on the anchor.
                    var x = PointToScreen(e.Location).X - _setPoint.X;
                    var y = PointToScreen(e.Location).Y - _setPoint.Y;
                    // The form's top-left corner takes the smaller coordinate on each axis. E.g.
                    // anchor (100,100) and cursor (60,140) give x = -40 and y = 40, so the form
                    // moves to (60,100) and is 40 by 40. An offset of zero falls into the first
                    // branch that matches.
                    if (x >= 0 && y >= 0)
                    {
                        _rectForm.Location = _setPoint;
                    }
                    else if (x >= 0 && y <= 0)
                    {
                        _rectForm.Location = new Point(_setPoint.X, PointToScreen(e.Location).Y);
                    }
                    else if (x <= 0 && y >= 0)
                    {
                        _rectForm.Location = new Point(PointToScreen(e.Location).X, _setPoint.Y);
                    }
                    else if (x <= 0 && y <= 0)
                    {
                        _rectForm.Location = PointToScreen(e.Location);
                    }
                    _rectForm.Width = Math.Abs(x);
                    _rectForm.Height = Math.Abs(y);

                    // The form's bounds are converted from screen to canvas coordinates to
                    // hit-test nodes, and nodes that leave the rectangle are dropped from the
                    // selection again.
                    foreach (var c in Controls.OfType<MMBaseNode>())
                    {
                        if (RectangleToClient(_rectForm.Bounds).IntersectsWith(c.Bounds))
                        {
                            c.BackCtrl.ShowMouseClickBorder(true);
                            if (!SelectNode.Contains(c) && c is MMNormalNode)
                            {
                                SelectNode.Add(c as MMNormalNode);
                            }
                        }
                        else
                        {
                            c.BackCtrl.ShowMouseClickBorder(false);
                            if (SelectNode.Contains(c))
                            {
                                SelectNode.Remove(c as MMNormalNode);
                            }
                        }
                    }
                }
                else
                {
                    // Removing the context menu once a drag starts keeps the right-button release
                    // after panning from opening it; MouseDown attaches it again.
                    ContextMenu = null;
                    System.Windows.Forms.Cursor.Current = Cursors.SizeAll;
                    if (!PrintMgr.IsOnPrint)
                    {
                        // Window updates are unlocked so the move and Refresh can paint, then the
                        // canvas is locked again until mouse-up, except while printing.
                        LockWindowUpdate(IntPtr.Zero);
                    }
                    // Bounds are recomputed on each move because the parent may have been resized.
                    InitPageMoveField();
                    // e.Location is relative to the canvas, which moves with the drag, so each
                    // event shifts the page by how far the cursor has moved from the press point
                    // inside it.
                    var xPos = e.Location.X - _mouseDownPosition.X;
                    var yPos = e.Location.Y - _mouseDownPosition.Y;
                    var x = Location.X + xPos;
                    var y = Location.Y + yPos;
                    // Clamps to the pan bounds, e.g. with a minimum x of -1000 a computed x of
                    // -1200 becomes -1000.
                    if (x < _pageMoveMinx)
                    {
                        x = _pageMoveMinx;
                    }
                    else if (x > _pageMoveMaxx)
                    {
                        x = _pageMoveMaxx;
                    }
                    if (y < _pageMoveMiny)
                    {
                        y = _pageMoveMiny;
                    }
                    else if (y > _pageMoveMaxy)
                    {
                        y = _pageMoveMaxy;
                    }
                    Location = new Point(x, y);
                    Refresh();
                    if (!PrintMgr.IsOnPrint)
                    {
                        LockWindowUpdate(Handle);
                    }
                }
            }
        }

        /// <summary>
        /// A left release hides the selection form and, for Student clients, publishes the final
        /// selection. Every release ends the drag and lifts any window-update lock unless printing
        /// is in progress.
        /// </summary>
        private void GraphCanvas_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                _rectForm.Visible = false;
                _rectForm.Hide();
                if (ClientType == ClientType.Student)
                {
                    EventAggregatorRepository.GetInstance().eventAggregator.
                   GetEvent<EnableFontTool>().Publish(SelectNode);
                }
            }
            _mouseIsDown = false;
            if (!PrintMgr.IsOnPrint)
            {
                LockWindowUpdate(IntPtr.Zero);
            }
        }

        /// <summary>
        /// A left press clears the previous selection and borders and starts a rubber-band drag at
        /// the cursor. Any other button records the pan start and attaches the context menu again.
        /// </summary>
        private void GraphCanvas_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Zero size keeps the rectangle from the last drag from flashing before the first
                // move.
                _rectForm.Width = 0;
                _rectForm.Height = 0;

                _mouseIsDown = true;
                _rectForm.Show();
                _setPoint = PointToScreen(e.Location);
                // Only SelectNode changes inside this loop, not Controls, so removing items during
                // the enumeration is allowed.
                foreach (var c in Controls.OfType<MMBaseNode>())
                {
                    if (SelectNode.Contains(c))
                    {
                        SelectNode.Remove(c as MMNormalNode);
                    }
                    c.IsSelected = false;
                }
                foreach (Control c in Controls)
                {
                    if (c is MMNormalNode)
                    {
                        (c as MMNormalNode).BackCtrl.ShowMouseClickBorder(false);
                    }
                    else if (c is MMImageNode)
                    {
                        (c as MMImageNode).BackCtrl.ShowMouseClickBorder(false);
                    }
                }
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<SetDralaTorToolFieldEnable>().Publish(false);
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<SetFontToolTargetPage>().Publish(this);
            }
            else
            {
                _mouseIsDown = true;
                _mouseDownPosition = e.Location;
                ContextMenu = _context;
            }
        }

        /// <summary>
        /// Entering the bare canvas clears the add buttons and hover borders of all nodes.
        /// </summary>
        private void Canvas_MouseEnter(object sender, System.EventArgs e)
        {
            HideAllNodeAddButton();
        }

        private ContextMenu _context;

        /// <summary>
        /// The menu items call SelectAllControl, RefreshCanvas, CollapseAllNode and ExpandAllNode.
        /// The menu is attached only when a non-left button goes down.
        /// </summary>
        private void InitContextMenu()
        {
            _context = new ContextMenu();
            _context.MenuItems.Add(Util.CreateMenuItem("全选", new EventHandler(SelectAllControl)));
            _context.MenuItems.Add(Util.CreateMenuItem("刷新", new EventHandler(RefreshCanvas)));
            _context.MenuItems.Add(Util.CreateMenuItem("收缩所有节点", new EventHandler(CollapseAllNode)));
            _context.MenuItems.Add(Util.CreateMenuItem("展开所有节点", new EventHandler(ExpandAllNode)));
        }

        private void InitCanvasEvent()
        {
            MouseEnter += new EventHandler(Canvas_MouseEnter);
            MouseDown += new MouseEventHandler(GraphCanvas_MouseDown);
            MouseUp += new MouseEventHandler(GraphCanvas_MouseUp);
            MouseMove += new MouseEventHandler(GraphCanvas_MouseMove);
            KeyDown += new KeyEventHandler(GraphCanvas_KeyDown);
            KeyUp += new KeyEventHandler(GraphCanvas_KeyUp);
        }

        /// <summary>
        /// Client types without a case here, such as Mobile, keep the enum's default DatabaseType.
        /// </summary>
        private void SetDatabaseByClientType()
        {
            switch (ClientType)
            {
                case ClientType.Student:
                    DatabaseType = DatabaseType.Normal;
                    break;

                case ClientType.Wechat:
                    DatabaseType = DatabaseType.WeChat;
                    break;

                case ClientType.Asp:
                    DatabaseType = DatabaseType.MySQL;
                    break;
            }
        }

        public bool IsMultySelect;

        /// <summary>
        /// Closing the form is cancelled and turned into Hide, so the same instance can be shown
        /// again for every drag.
        /// </summary>
        private void AddSelectRegionCanvas()
        {
            _rectForm = new Form();
            _rectForm.ShowInTaskbar = false;
            _rectForm.FormClosing += (sender, args) =>
            {
                args.Cancel = true;
                _rectForm.Hide();
            };
            _rectForm.FormBorderStyle = FormBorderStyle.None;
            _rectForm.BackColor = Color.DarkGray;
            _rectForm.Opacity = 0.5;
            _rectForm.Location = new Point(0, 0);
            _rectForm.Hide();
        }

        /// <summary>
        /// Lays nodes out again, redraws the connector lines and repaints the whole canvas.
        /// </summary>
        private void RefreshCanvas(object sender, EventArgs e)
        {
            RefreshLayout();
            DrawConnectPaths();
            Refresh();
        }

        /// <summary>
        /// Renders the subtree under node to a bitmap cropped to the subtree's clip rectangle. The
        /// full canvas is drawn first, and each visible node's own image is then painted over it at
        /// its canvas position. Cut child nodes are reported to PrintMgr with label positions
        /// relative to the crop.
        /// </summary>
        public Bitmap GetImage(MMBaseNode node)
        {
            // Per-call state read by DrawNodeControl; it is reset so ids from an earlier image are
            // not reported again.
            _childCutIds = new List<string>();
            _rootNodeId = node.Id;

            var clip = node.GetNodeTreeClipSize();
            var bmp = new Bitmap(Width, Height);
            this.DrawToBitmap(bmp, new Rectangle(0, 0, Width, Height));
            using (var g = Graphics.FromImage(bmp))
            {
                g.CompositingQuality = CompositingQuality.HighQuality;
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.PixelOffsetMode = PixelOffsetMode.HighQuality;
                DrawNodeControl(g, node, clip);
            }

            if (_childCutIds.Count != 0)
            {
                PrintMgr.GetInstance().AddChildCutNodeIds(node.Id, _childCutIds);
            }
            return bmp.Clone(clip, PixelFormat.Undefined);
        }

        /// <summary>
        /// Recursive. Only MMNormalNode instances are drawn and descended into, so image nodes and
        /// anything below them are skipped. Invisible normal nodes are not drawn, but their
        /// children are still visited.
        /// </summary>
        private void DrawNodeControl(Graphics g, MMBaseNode node, Rectangle clip)
        {
            if (node == null)
            {
                return;
            }
            if (node is MMNormalNode)
            {
                var mmNode = (MMNormalNode)node;
                // The painted area of a node is its BackCtrl, which is offset inside the node
                // control.
                var nodeX = mmNode.Location.X + mmNode.BackCtrl.Location.X;
                var nodeY = mmNode.Location.Y + mmNode.BackCtrl.Location.Y;
                if (mmNode.Visible)
                {
                    var image = mmNode.GetImage();
                    g.DrawImage(image, new Point(nodeX, nodeY));

                    if (node.IsCuted && node.Level != 0)
                    {
                        //标记截图区域切割子节点绘制的label显示的XY坐标
                        var x = nodeX - clip.X;
                        var y = nodeY + image.Height - 6;
                        // The label sits 6 px into the node's bottom edge, unless 25 px from there
                        // would pass the clip's bottom, in which case it goes above the node. E.g.
                        // nodeY 200, image height 40 and clip Y 100 give y = 234. With a clip
                        // bottom of 400 it becomes 134; with a clip bottom of 250 it becomes 200 -
                        // 16 - 100 = 84.
                        if (y + 25 > clip.Bottom)
                        {
                            y = nodeY - 22 + 6 - clip.Y;
                        }
                        else
                        {
                            y = y - clip.Y;
                        }
                        PrintMgr.GetInstance().AddLablePos(node.Id, new Point(x, y), _rootNodeId);
                        PrintMgr.GetInstance().AddNodeSize(node.Id, image.Size);
                        _childCutIds.Add(node.Id);
                    }
                }

                if (mmNode.HasChildNode)
                {
                    foreach (MMBaseNode childNode in mmNode.Childs)
                    {
                        DrawNodeControl(g, childNode, clip);
                    }
                }
            }
        }

        /// <summary>
        /// Layout types without a case here leave the current helper in place.
        /// </summary>
        private void InitLayoutHelper()
        {
            switch (MapModel.layoutType)
            {
                case PageLayoutType.VertiLayout:
                    LayoutHelper = new VerticalLayoutHelper();
                    break;

                case PageLayoutType.HoriLayout:
                    LayoutHelper = new HorizentalLayoutHelper();
                    break;

                case PageLayoutType.Classical:
                    LayoutHelper = new ClassicalLayoutHelper();
                    break;
            }
        }

        /// <summary>
        /// Loads a whole map. Skin, background colour and layout helper come first, then the model
        /// tree, which is adjusted and saved before controls are built. Layout and line drawing are
        /// suppressed while controls are added and run once at the end. Being async void, the
        /// method cannot be awaited by callers, and its exceptions do not reach them.
        /// </summary>
        public async void LoadData(List<NodeModel> nodeList, MapModel mapModel)
        {
            EnbaleReflushLayout = false;
            MapModel = mapModel;
            Name = mapModel.identifier;
            SetSkinAttribute(GetSkinMode());
            if (!string.IsNullOrEmpty(MapModel.backColor))
            {
                BackColor = ColorTranslator.FromHtml(MapModel.backColor);
            }
            NodeModels = nodeList;
            InitLayoutHelper();

            var mapRepository = new MapRepository(DatabaseType);
            var nodeRepository = new NodeRepository(DatabaseType);

            var rootNodeModel = default(NodeModel);

            // Student clients use the tree already on the map model, or build it from the database
            // on a worker task. Other clients take as root the model with no parent identifier and
            // look children up in the map model's flat list.
            if (ClientType == ClientType.Student)
            {
                rootNodeModel = MapModel.RootNodeModel;
                if (rootNodeModel == null)
                {
                    rootNodeModel = await Task.Run(() =>
                    {
                        return mapRepository.CreateNodeTreeFromDB(mapModel.rootNodeIdentifier, mapModel);
                    });
                }
            }
            else
            {
                rootNodeModel = nodeList.FirstOrDefault(p => string.IsNullOrEmpty(p.parentIdentifier));
                NodeModels = MapModel.NodeModels;
            }
            // The tree is adjusted and saved before LoadNodeCtrl runs, so controls are built from
            // the stored state.
            nodeRepository.ConfigLeftAndRightModel(rootNodeModel);
            nodeRepository.ValidateChildModel(rootNodeModel);
            nodeRepository.SaveToDatabase(rootNodeModel);
            LoadNodeCtrl(rootNodeModel, null);
            EnbaleReflushLayout = true;
            RefreshLayout();
            DrawConnectPaths();
        }

        /// <summary>
        /// Builds a control for nodeModel, links it under parentNode, adds it to the canvas, then
        /// recurses into children. Student clients go through LoadNodeControl over nested
        /// SubNodeModels; other clients resolve subNodeIdentifiers in NodeModels. Fold state is
        /// applied after the children exist.
        /// </summary>
        private void LoadNodeCtrl(NodeModel nodeModel, MMBaseNode parentNode)
        {
            MMBaseNode newNode = CreateNode(nodeModel, parentNode);
            if (newNode == null)
            {
                return;
            }
            // The first control created while RootNode is null becomes the root, which is why
            // Reload clears RootNode first.
            RootNode = RootNode ?? (MMNormalNode)newNode;
            AddNodeControlToTree(newNode);
            Controls.Add(newNode);

            if (ClientType == ClientType.Student)
            {
                if (nodeModel.SubNodeModels.Count != 0)
                {
                    foreach (var subModel in nodeModel.SubNodeModels)
                    {
                        LoadNodeControl(subModel, newNode);
                    }
                }
            }
            else
            {
                foreach (var identifier in nodeModel.subNodeIdentifiers)
                {
                    // An identifier missing from NodeModels yields null. CreateNode then catches
                    // the resulting failure and returns null, so that child is skipped.
                    var subModel = NodeModels.FirstOrDefault(m => m.identifier.Equals(identifier));
                    LoadNodeCtrl(subModel, newNode);
                }
            }
            newNode.SetFold(nodeModel.hideSubNode);
            // Published once for every node loaded through this method, including the recursive
            // calls.
            EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<CloseLoading>().Publish(true);
        }

        /// <summary>
        /// Image models get an MMImageNode and every other type an MMNormalNode. A failure in
        /// either constructor is logged and gives null, which callers treat as a node to skip.
        /// </summary>
        private MMBaseNode CreateNode(NodeModel nodeModel, MMBaseNode parentNode)
        {
            MMBaseNode newNode = null;
            try
            {
                if (nodeModel.nodeType == MMNodeType.Image)
                {
                    newNode = new MMImageNode(nodeModel: nodeModel, parentPage: this, parentNode: parentNode);
                }
                else
                {
                    newNode = new MMNormalNode(nodeModel: nodeModel, parentPage: this, parentNode: parentNode);
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.ToString());
            }

            return newNode;
        }

        private void AddNodeControlToTree(MMBaseNode node)
        {
            AddNodeControlToTree(node, null);
        }

        /// <summary>
        /// A root has no ParentNode, so nothing is linked; a null nodeIndex is passed on to
        /// AddChildNode as is.
        /// </summary>
        private void AddNodeControlToTree(MMBaseNode node, NodeIndex nodeIndex)
        {
            node.ParentNode?.AddChildNode(node, nodeIndex);
        }

        /// <summary>
        /// Builds the page's original-state entry once, keyed by Name, and returns the same
        /// dictionary on later calls.
        /// </summary>
        private Dictionary<string, string> GetPageCtrlOrgInfo()
        {
            if (_pageInfo != null && _pageInfo.Count != 0)
            {
                return _pageInfo;
            }
            _pageInfo = new Dictionary<string, string>();
            var info = Util.GetCtrlInfoStr(this, null);
            _pageInfo.Add(Name, info);
            return _pageInfo;
        }

        /// <summary>
        /// Hidden PictureBox kept among Controls; loops filtering for MMBaseNode skip it.
        /// </summary>
        private void InitScrollToViewHelpCtrl()
        {
            ScrollToViewHelpCtrl = new PictureBox();
            ScrollToViewHelpCtrl.Visible = false;
            ScrollToViewHelpCtrl.BackColor = Color.Transparent;
            Controls.Add(ScrollToViewHelpCtrl);
        }

        public void LoadPageCtrlOrgInfo()
        {
            RefreshPageCtrlOrgInfo();
        }

        /// <summary>
        /// Records the original control info for the page and for each node with RotateMgr, keyed
        /// by id; the page entry comes from the cache in GetPageCtrlOrgInfo.
        /// </summary>
        public void RefreshPageCtrlOrgInfo()
        {
            RotateMgr.AddInfo(Id, GetPageCtrlOrgInfo());
            foreach (var mmNode in Controls.OfType<MMBaseNode>())
            {
                RotateMgr.AddInfo(mmNode.Id, mmNode.RecordOrgCtrlInfo());
            }
        }

        /// <summary>
        /// Returns null when no tree is loaded.
        /// </summary>
        public MMBaseNode SelectNodeControl(string id)
        {
            return RootNode != null ? RootNode.SelectChild(id) : null;
        }

        /// <summary>
        /// Clears all controls and the root, then reloads from the stored models. LoadData sets
        /// BackColor before its first await, so the colour copied to container is already the
        /// reloaded one.
        /// </summary>
        private void Reload(Control container)
        {
            Controls.Clear();
            RootNode = null;
            CreateGraphics().Clear(BackColor);
            LoadData(NodeModels, MapModel);
            container.BackColor = this.BackColor;
        }

        public string GetLayoutName()
        {
            // The initial value also covers any LayoutType other than the three that are checked.
            var styleName = "VertiLayout";
            if (LayoutType == PageLayoutType.Classical)
            {
                styleName = "ClassicalLayout";
            }
            else if (LayoutType == PageLayoutType.HoriLayout)
            {
                styleName = "HoriLayout";
            }
            else if (LayoutType == PageLayoutType.VertiLayout)
            {
                styleName = "VertiLayout";
            }
            return styleName;
        }

        /// <summary>
        /// Pan bounds relative to the parent: x runs from -|Width - parentWidth/2| to
        /// parentWidth/2, and y from -|Height - 2/3 parentHeight| to parentHeight/2. E.g. a
        /// 1000x600 parent and a 1500x900 canvas give x in [-1000, 500] and y in [-500, 300].
        /// Without a parent the previous bounds stay.
        /// </summary>
        private void InitPageMoveField()
        {
            if (Parent != null)
            {
                _pageMoveMinx = -Math.Abs(Width - Parent.Width / 2);
                _pageMoveMaxx = Parent.Width / 2;
                _pageMoveMiny = -Math.Abs(Height - Parent.Height * 2 / 3);
                _pageMoveMaxy = Parent.Height / 2;
            }
        }

        /// <summary>
        /// Image of the whole tree, cropped to the root's subtree clip.
        /// </summary>
        public Bitmap GetImage()
        {
            return GetImage(RootNode);
        }

        /// <summary>
        /// Creates a normal node of the given type with the map's font settings and runs the add
        /// under the undo manager, so undo deletes it again. Label nodes are centred.
        /// </summary>
        public void AddNewNodeControl(MMNodeType type, MMBaseNode parentNode)
        {
            // Suppressed while the node control is constructed, so layout and lines are not
            // rebuilt for a node that is not yet in the tree.
            EnbaleReflushLayout = false;
            var nodeModel = new NodeModel();
            nodeModel.nodeType = type;
            nodeModel.MapModel = MapModel;
            nodeModel.mapIdentifier = MapModel.identifier;
            Util.SetNodeFontInfo(LayoutHelper, nodeModel);
            if (type == MMNodeType.Label)
            {
                nodeModel.alignment = MMTextAlignment.Center;
            }
            var node = new MMNormalNode(nodeModel: nodeModel, parentPage: this, parentNode: parentNode);
            EnbaleReflushLayout = true;
            UndoMG.RunAndRegisterUndoAction(() => { AddNodeControl(node); }, () => { DeleteNode(node); });
        }

        /// <summary>
        /// An empty path shows a message and adds nothing. Exceptions are swallowed, so a failure
        /// in LoadImageFromPath ends the call before anything is added or registered.
        /// </summary>
        public void AddImageNodeControl(MMBaseNode parentNode, string imageFilePath)
        {
            try
            {
                if (string.IsNullOrEmpty(imageFilePath))
                {
                    MessageBox.Show("图片文件路径有误，请核对后重新添加！");
                    return;
                }
                var nodeModel = new NodeModel();
                nodeModel.nodeType = MMNodeType.Image;

                var node = new MMImageNode(nodeModel: nodeModel, parentPage: this, parentNode: parentNode);
                node.LoadImageFromPath(imageFilePath);
                UndoMG.RunAndRegisterUndoAction(() => { AddNodeControl(node); }, () => { DeleteNode(node); });
            }
            catch (Exception){}
        }

        /// <summary>
        /// Loader used for nested SubNodeModels: like LoadNodeCtrl, but it always walks
        /// SubNodeModels and adds each control through AddNodeControlToCanvas.
        /// </summary>
        public void LoadNodeControl(NodeModel nodeModel, MMBaseNode parentNode)
        {
            MMBaseNode newNode = CreateNode(nodeModel, parentNode);
            if (newNode == null)
            {
                return;
            }
            // Only the first node created while RootNode is null becomes the root.
            RootNode = RootNode ?? (RootNode = (MMNormalNode)newNode);
            AddNodeControlToTree(newNode);
            AddNodeControlToCanvas(newNode);
            if (nodeModel.SubNodeModels.Count != 0)
            {
                foreach (var subModel in nodeModel.SubNodeModels)
                {
                    LoadNodeControl(subModel, newNode);
                }
            }
            newNode.SetFold(nodeModel.hideSubNode);
        }

        private void AddNodeControl(MMBaseNode node)
        {
            AddNodeControl(node, null);
        }

        /// <summary>
        /// Adds a node, with any children it already has, to storage, the tree and the canvas, then
        /// lays out and redraws. A model not yet in the parent's SubNodeModels is inserted at
        /// nodeIndex; one already there is only saved. The node needs a parent, because the
        /// parent's model is read without a null check.
        /// </summary>
        public void AddNodeControl(MMBaseNode node, NodeIndex nodeIndex)
        {
            var nodeModel = node.NodeModel;
            var parentNodeModel = node.ParentNode == null ? null : node.ParentNode.NodeModel;

            var nodeRepository = new NodeRepository(DatabaseType);
            if (!parentNodeModel.SubNodeModels.Contains(nodeModel))
            {
                nodeRepository.AddSubModel(nodeModel, nodeIndex, parentNodeModel);
            }
            else
            {
                nodeRepository.SaveToDatabase(nodeModel);
            }
            AddNodeControlToTree(node, nodeIndex);
            node.ValidateSubNodes();
            // Layout runs before the control joins Controls, so the node appears already
            // positioned.
            RefreshLayout();
            AddNodeControlToCanvas(node);

            // When IsAddNewNode is set, the new normal node opens in edit mode with its text
            // selected, so typing replaces it.
            if (node is MMNormalNode normalNode)
            {
                if (IsAddNewNode)
                {
                    normalNode.Editing = true;
                    normalNode.TextBox.Focus();
                    normalNode.TextBox.SelectAll();
                }
            }
            DrawConnectPaths();
            // Re-records the original control info so that it includes the new node.
            RefreshPageCtrlOrgInfo();
        }

        /// <summary>
        /// Adds node and all its current descendants to Controls, marshalling each Add to the UI
        /// thread when called from another thread.
        /// </summary>
        private void AddNodeControlToCanvas(MMBaseNode node)
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(() => { Controls.Add(node); }));
            }
            else
            {
                Controls.Add(node);
            }
            if (node.Childs != null && node.Childs.Count > 0)
            {
                foreach (MMBaseNode childNode in node.Childs)
                {
                    AddNodeControlToCanvas(childNode);
                }
            }
        }

        /// <summary>
        /// Measures the space the tree needs, grows the page and clamps its position, then places
        /// every node starting at (0,0). Returns without doing anything while EnbaleReflushLayout
        /// is false, when there is no tree, or when there is no layout helper.
        /// </summary>
        public void RefreshLayout()
        {
            if (!EnbaleReflushLayout)
            {
                return;
            }
            // While printing the window is locked; otherwise any existing lock is lifted.
            if (PrintMgr.IsOnPrint)
            {
                LockWindowUpdate(Handle);
            }
            else
            {
                LockWindowUpdate(IntPtr.Zero);
            }
            if (RootNode == null)
            {
                return;
            }

            if (LayoutHelper == null)
            {
                return;
            }
            var size = LayoutHelper.GetTotalNeedsSizeForNode(RootNode);
            // Margins are added on both axes, e.g. a tree needing 700x500 with 36 px margins on
            // every side gives 772x572.
            _mapSize = new Size(size.Width + _defLeftMargin + _defRightMargin, size.Height + _defTopMargin + _defButtomMargin);
            ResizePageSize();
            LayoutHelper.LayoutNodeAndSubnodes(RootNode, new Point(0, 0), false);
        }

        /// <summary>
        /// Places only node's subtree again, keeping node at its current location; it neither
        /// resizes the page nor checks EnbaleReflushLayout.
        /// </summary>
        public void RefreshPartLayout(MMBaseNode node)
        {
            LayoutHelper.LayoutNodeAndSubnodes(node, node.Location, false);
        }

        /// <summary>
        /// Makes the page at least the screen-fit size, and on any axis where the map comes within
        /// a quarter of that size adds a quarter as spare room. E.g. with a fit size of 1200x800, a
        /// 1000x700 map leaves 200 and 100, under 300 and 200, so the page becomes 1500x1000. An
        /// 800x500 map leaves 400 and 300, so the page stays 1200x800. The position is then clamped
        /// to the pan bounds.
        /// </summary>
        private void ResizePageSize()
        {
            var screenSize = PageMgr.PageFitSize;
            var addXSpaceCount = screenSize.Width / 4;
            var addYSpaceCount = screenSize.Height / 4;
            if (screenSize.Width - _mapSize.Width >= addXSpaceCount)
            {
                addXSpaceCount = 0;
            }
            if (screenSize.Height - _mapSize.Height >= addYSpaceCount)
            {
                addYSpaceCount = 0;
            }

            var pageWidth = _mapSize.Width < screenSize.Width ? screenSize.Width : _mapSize.Width;
            var pageHeight = _mapSize.Height < screenSize.Height ? screenSize.Height : _mapSize.Height;
            Size = new Size(pageWidth + addXSpaceCount, pageHeight + addYSpaceCount);
            InitPageMoveField();
            var pageX = Left;
            var pageY = Top;
            if (pageX < _pageMoveMinx)
            {
                pageX = _pageMoveMinx;
            }
            else if (pageX > _pageMoveMaxx)
            {
                pageX = _pageMoveMaxx;
            }
            if (pageY < _pageMoveMiny)
            {
                pageY = _pageMoveMiny;
            }
            else if (pageY > _pageMoveMaxy)
            {
                pageY = _pageMoveMaxy;
            }
            Location = new Point(pageX, pageY);
        }

        /// <summary>
        /// Removes the node's model from its parent in storage, then removes the node's controls
        /// and tree entries.
        /// </summary>
        public void DeleteNode(MMBaseNode node)
        {
            EnbaleReflushLayout = false;
            new NodeRepository(DatabaseType).Delete(node.NodeModel.ParentNodeModel, node.NodeModel);
            RemoveNode(node.Id);
            DrawConnectPaths();
            EnbaleReflushLayout = true;
        }

        /// <summary>
        /// Same steps as RemoveNode(string) for each id, with a single layout pass at the end.
        /// </summary>
        private void RemoveNode(List<string> nodeIds)
        {
            if (RootNode == null)
            {
                return;
            }
            foreach (string nodeId in nodeIds)
            {
                List<string> deletedIds = RootNode.GetAllDeleteChildIds(nodeId);
                RemoveNodesFormCanvas(deletedIds);
                if (deletedIds.Contains(RootNode.Id))
                {
                    RootNode = null;
                }
                else
                {
                    RemoveNodesFormTree(deletedIds);
                }
            }
            RefreshLayout();
        }

        /// <summary>
        /// Collects the ids RootNode reports for id, removes those controls from the canvas and
        /// prunes them from the tree. If the root is among them, the whole tree is dropped instead
        /// of pruned.
        /// </summary>
        public void RemoveNode(String id)
        {
            if (RootNode == null)
            {
                return;
            }

            List<string> deletedIds = RootNode.GetAllDeleteChildIds(id);
            RemoveNodesFormCanvas(deletedIds);
            if (deletedIds.Contains(RootNode.Id))
            {
                RootNode = null;
            }
            else
            {
                RemoveNodesFormTree(deletedIds);
            }
            RefreshLayout();
        }

        private void RemoveNodesFormCanvas(List<string> ids)
        {
            foreach (string id in ids)
            {
                RemoveNodeFormCanvas(id);
            }
        }

        /// <summary>
        /// Stops after the first match, which also keeps the foreach from continuing over a
        /// collection that was just changed.
        /// </summary>
        private void RemoveNodeFormCanvas(String id)
        {
            foreach (Control c in Controls)
            {
                if (c is MMBaseNode && ((MMBaseNode)c).Id.Equals(id))
                {
                    Controls.Remove(c);
                    break;
                }
            }
        }

        private void RemoveNodesFormTree(List<string> ids)
        {
            foreach (string id in ids)
            {
                RemoveNodeFormTree(id);
            }
        }

        /// <summary>
        /// Removal goes through RootNode; the case where the root itself is deleted is handled by
        /// the callers.
        /// </summary>
        private void RemoveNodeFormTree(String id)
        {
            RootNode.RemoveChildNode(id);
        }

        /// <summary>
        /// Places the tip label 5 px above the node's top-left corner and brings it in front of the
        /// node controls.
        /// </summary>
        public void ShowNodeMoveTipLable(MMBaseNode node)
        {
            var lableX = node.Left;
            var lableY = node.Top - 5 - NodeMoveTipLable.Height;
            NodeMoveTipLable.Location = new Point(lableX, lableY);
            NodeMoveTipLable.BringToFront();
            NodeMoveTipLable.Show();
        }

        public void HideNodeMoveTipLable()
        {
            NodeMoveTipLable.Hide();
        }

        /// <summary>
        /// Puts the move preview over the node's painted area, clips it to BackCtrl's move path and
        /// gives it the node's image; it is left hidden here.
        /// </summary>
        public void InitNodeMoveHelper(MMBaseNode node)
        {
            MoveHelper.Hide();
            var nodeImageX = node.Left + node.BackCtrl.Left;
            var nodeImageY = node.Top + node.BackCtrl.Top;
            MoveHelper.Location = new Point(nodeImageX, nodeImageY);
            Bitmap image = node.GetImage();
            MoveHelper.Region = new Region(node.BackCtrl.GetMovePictureClipPath());
            MoveHelper.SetImage(image);
        }

        public void HideNodeMoveHelper()
        {
            MoveHelper.Hide();
        }

        /// <summary>
        /// Resets the hover state of every node control.
        /// </summary>
        public void HideAllNodeAddButton()
        {
            foreach (Control c in Controls)
            {
                if (c is MMBaseNode)
                {
                    (c as MMBaseNode).HideAddButton();
                    (c as MMBaseNode).BackCtrl.ShowMouseHoverBorder(false);
                }
            }
        }

        /// <summary>
        /// An empty name becomes a default name, and a longer one is cut to 10 characters, e.g. a
        /// 12-character name keeps its first 10. Nothing changes when CanUpdatePageName is false.
        /// The tree view is notified before the save.
        /// </summary>
        public void UpdateMapModelName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                name = "未命名";
            }
            if (name.Length > 10)
            {
                name = name.Substring(0, 10);
            }
            var repository = new MapRepository(DatabaseType.Normal);
            if (CanUpdatePageName)
            {
                MapModel.name = name;
                EventAggregatorRepository.GetInstance().eventAggregator.
                GetEvent<UpdateMapTreeViewNodeText>().Publish(MapModel);
                repository.SaveToDatabase(MapModel);
            }
        }

        /// <summary>
        /// Hit-tests anchorPoint, in canvas coordinates, against each node's BackCtrl area and
        /// returns the first match in Controls order, or null.
        /// </summary>
        public MMBaseNode SelectMoveTargetNode(Point anchorPoint)
        {
            foreach (Control c in Controls)
            {
                if (c is MMBaseNode)
                {
                    MMBaseNode node = (MMBaseNode)c;
                    var rectangle = new Rectangle(node.Location.X + node.BackCtrl.Location.X, node.Location.Y + node.BackCtrl.Location.Y, node.BackCtrl.Width, node.BackCtrl.Height);
                    if (rectangle.Contains(anchorPoint))
                    {
                        return node;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Looks for a node below anchorNode whose painted area meets a 300x300 window starting at
        /// the anchor's top-left corner. After each pass without a match, the window moves 10 px up
        /// while it lies below the anchor's top, or 10 px left while it starts right of the
        /// anchor's right edge; otherwise the search stops. Returns anchorNode when nothing is
        /// found.
        /// </summary>
        public MMBaseNode SelectScrollViewNode(MMBaseNode anchorNode)
        {
            if (anchorNode == null)
            {
                return null;
            }
            var scrollToNode = default(MMBaseNode);
            Rectangle rootArea = Rectangle.Empty;
            rootArea = new Rectangle(anchorNode.Left, anchorNode.Top, 300, 300);
            var viewArea = Rectangle.Empty;
            var GetScrollLocation = new Size();
            viewArea = new Rectangle(rootArea.X + GetScrollLocation.Width / 2, rootArea.Y + GetScrollLocation.Height / 2, 300, 300);
            while (scrollToNode == null)
            {
                foreach (Control c in this.Controls)
                {
                    if (c is MMBaseNode)
                    {
                        MMBaseNode node = (MMBaseNode)c;
                        var rectangle = new Rectangle(node.Location.X + node.BackCtrl.Location.X, node.Location.Y + node.BackCtrl.Location.Y, node.BackCtrl.Width, node.BackCtrl.Height);
                        if (viewArea.IntersectsWith(rectangle) && (node.Top > anchorNode.Top))
                        {
                            scrollToNode = node;
                            break;
                        }
                    }
                }
                if (viewArea.Y > rootArea.Y)
                {
                    viewArea = new Rectangle(viewArea.X, viewArea.Y - 10, 300, 300);
                }
                else if (viewArea.X > anchorNode.Right)
                {
                    viewArea = new Rectangle(viewArea.X - 10, viewArea.Y, 300, 300);
                }
                else
                {
                    break;
                }
            }
            if (scrollToNode == null)
            {
                scrollToNode = anchorNode;
            }
            return scrollToNode;
        }

        /// <summary>
        /// Renders the connector lines once into BackgroundImage and stops OnPaint from drawing
        /// them, so repaints reuse the image; an existing background image is kept as it is.
        /// </summary>
        public void SetDrawConnectPathImage()
        {
            if (BackgroundImage == null)
            {
                Bitmap bmp = new Bitmap(Width, Height);
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    DrawConnectPaths(g);
                }
                BackgroundImage = bmp;
            }
            CanReDraw = false;
        }

        /// <summary>
        /// Restores live line drawing in OnPaint.
        /// </summary>
        public void ClearDrawConnectPathImage()
        {
            BackgroundImage = null;
            CanReDraw = true;
        }

        /// <summary>
        /// Draws the lines directly onto the control, then Refresh repaints it, and OnPaint draws
        /// them again when CanReDraw is true.
        /// </summary>
        public void DrawConnectPaths()
        {
            if (!EnbaleReflushLayout)
            {
                return;
            }
            if (RootNode == null)
            {
                return;
            }
            Graphics g = CreateGraphics();
            g.SmoothingMode = SmoothingMode.AntiAlias;
            DrawConnectPaths(g);
            this.Refresh();
        }

        private void DrawConnectPaths(Graphics g)
        {
            DrawConnectPaths(g, RootNode);
        }

        /// <summary>
        /// Any exception from the layout helper's line drawing, including one caused by a missing
        /// helper, is shown in a message box instead of propagating.
        /// </summary>
        private void DrawConnectPaths(Graphics g, MMBaseNode node)
        {
            try
            {
                if (node != null)
                {
                    LayoutHelper.DrawConnetPath(node, _connetPathLineColor, g, MapModel.lineType);
                }
            }
            catch (Exception)
            {
                MessageBox.Show("项目数据异常！");
            }
        }

        /// <summary>
        /// Applies the skin index and the layout and line type chosen by tabID, restyles the tree,
        /// lays it out again and saves the node data and the map model. The root's expand button is
        /// hidden for the classical layout. When the layout type actually changed, subscribers are
        /// asked to scroll this page's root to the centre.
        /// </summary>
        public void ChangeSkin(int tabID, int skinIndex)
        {
            // Layout is suppressed while the helper and skin change, then run once the tree has
            // been restyled.
            EnbaleReflushLayout = false;
            MapModel.skinIndex = skinIndex;
            // Captured before SetLayoutTypeAndLineType changes the layout, so the node restyling
            // receives the style it is changing from.
            string oldStyle = GetLayoutName();
            SkinModel skin = GetSkinMode();//皮肤
            bool changedLayout = SetLayoutTypeAndLineType(tabID);//布局
            if (RootNode != null)
            {
                if (RootNode.HasChildNode)
                {
                    if (LayoutType == PageLayoutType.Classical)
                    {
                        RootNode.ExpendButton.Hide();
                    }
                    else
                    {
                        RootNode.ExpendButton.Show();
                    }
                }
                RootNode.SetSkinAttribute(skin, oldStyle);
                RootNode.SetLayoutAttribute(LayoutType);
                SetSkinAttribute(skin);
                EnbaleReflushLayout = true;
                RefreshLayout();
                DrawConnectPaths();
                Refresh();
            }
            EnbaleReflushLayout = true;
            var nodeRepository = new NodeRepository(DatabaseType);
            var mapRepository = new MapRepository(DatabaseType.Normal);
            if (RootNode != null)
            {
                nodeRepository.SaveData(RootNode.NodeModel);
            }
            mapRepository.SaveToDatabase(MapModel);
            if (changedLayout)
            {
                EventAggregatorRepository.GetInstance().eventAggregator.
                 GetEvent<ScrollPageRootNodeToCenter>().Publish(Id);
            }
        }

        /// <summary>
        /// Tabs 0 and 1 choose vertical layout with curved or polyline connectors; 2 chooses
        /// classical and 3 horizontal, both keeping the current line type; any other id changes
        /// nothing. Returns whether the layout type changed, in which case the LayoutType setter
        /// has already rebuilt the layout helper.
        /// </summary>
        private bool SetLayoutTypeAndLineType(int tabID)
        {
            var oldLayout = LayoutType;
            switch (tabID)
            {
                case 0:
                    MapModel.lineType = MMLineType.Curve;
                    LayoutType = PageLayoutType.VertiLayout;
                    break;

                case 1:
                    MapModel.lineType = MMLineType.Poly;
                    LayoutType = PageLayoutType.VertiLayout;
                    break;

                case 2:
                    LayoutType = PageLayoutType.Classical;
                    break;

                case 3:
                    LayoutType = PageLayoutType.HoriLayout;
                    break;
            }
            return oldLayout != LayoutType;
        }

        /// <summary>
        /// The parent, or the container before the canvas is parented, gets the same colour so the
        /// area around the page matches it.
        /// </summary>
        private void SetSkinAttribute(SkinModel skinModel)
        {
            BackColor = skinModel.backColor;
            if (Parent != null)
            {
                Parent.BackColor = skinModel.backColor;
            }
            else if (_container != null)
            {
                _container.BackColor = skinModel.backColor;
            }
            _connetPathLineColor = skinModel.lineColor;
        }

        public SkinModel GetSkinMode()
        {
            return SkinManager.GetSkinModel(MapModel);
        }

        #region Components Initialization

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer setup; DoubleBuffered reduces flicker when painting, and the size set here is
        /// replaced in the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            //
            // GraphCanvas
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "GraphCanvas";
            this.Size = new System.Drawing.Size(822, 509);
            this.DoubleBuffered = true;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.ResumeLayout(false);
        }

        #endregion Components Initialization
    }
}
