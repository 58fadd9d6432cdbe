/*
 * Implements a mind-map node as a WinForms Panel on a GraphCanvas. Each node holds its NodeModel,
 * its tree links (ParentNode, Childs, and LeftChilds/RightChilds rebuilt from the model), and its
 * fold, selection and skin state. Edits such as reparenting, reordering, folding, copy, cut,
 * paste, delete and sub-map creation change the NodeModel through NodeRepository or MapRepository,
 * then mirror the change in the control tree, and usually end with ParentPage.RefreshLayout and
 * DrawConnectPaths, in that order. Delete, cut and paste run through ParentPage.UndoMG as paired
 * do and undo delegates. Derived classes supply the image, size measurement, inner layout, clip
 * rectangle and the BackCtrl and button controls that much of this code reads.
 */
using Business.BusinessModel;
using Business.BusinessModel.Model;
using Business.BusinessModel.Repository;
using Business.Enum;
using GraphicsLayoutHelper.Properties;
using Infrastucture;
using Microsoft.Practices.Prism.Events;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace GraphicsLayoutHelper
{
    /// <summary>
    /// 思维导图节点
    /// </summary>
    public abstract class MMBaseNode:Panel
    {
        #region 控件名称
        /// <summary>
        /// Names for child controls that derived nodes build; this class only declares them and
        /// does not read them.
        /// </summary>
        protected string CtrlName_BackCtrl = "BackCtrl";
        protected string CtrlName_Node = "NodeView";
        protected string CtrlName_ExpendButton = "ExpendButton";
        protected string CtrlName_AddNormalNodeBtn = "AddNormalNodeBtn";
        protected string CtrlName_AddNoteNodeBtn = "AddNoteNodeBtn";
        #endregion


        #region 设置图形属性
        /// <summary>
        /// 相对布局中心的子节点
        /// </summary>
        public List<MMBaseNode> Childs
        {
            // Holds every direct child in display order, whether it sits on the left or the right
            // side; LeftChilds and RightChilds hold the same controls split by side. The
            // constructor creates the list and AddChildNode recreates it if null, so code here
            // iterates it without null checks.
            get;
            private set;
        }

        /// <summary>
        /// 相对布局中心的左侧子节点
        /// </summary>
        public List<MMBaseNode> LeftChilds { get; set; } = new List<MMBaseNode>();

        /// <summary>
        /// 相对布局中心的右侧子节点
        /// </summary>
        public List<MMBaseNode> RightChilds { get; set; } = new List<MMBaseNode>();

        /// <summary>
        /// 布局是否已更改
        /// </summary>
        public bool HasChangeIndex { get; set; }

        /// <summary>
        /// 布局位置工具
        /// </summary>
        public LayoutPostionUtil LayoutPosiUtil { get; set; } = new LayoutPostionUtil();

        /// <summary>
        /// 父节点
        /// </summary>
        public MMBaseNode ParentNode { get; set; }

        /// <summary>
        /// 节点层级
        /// </summary>
        public int Level { get; set; }

        /// <summary>
        /// 节点所属父面板
        /// </summary>
        public GraphCanvas ParentPage { get; set; }

        /// <summary>
        /// 节点id
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 节点类型
        /// </summary>
        public MMNodeType Type { get; set; }

        /// <summary>
        /// 节点是否可以删除（默认为true）
        /// </summary>
        public bool CanBeDelete { get; set; } = true;

        /// <summary>
        /// 是否Mouse on
        /// </summary>
        public bool IsOnMove { get; set; }

        /// <summary>
        /// 节点数据对应模型
        /// </summary>
        public NodeModel NodeModel { get; set; }

        /// <summary>
        /// 控件在生成图像时产生的属性值
        /// </summary>
        protected Dictionary<string, string> CtrlOrgInfo { get; set; }

        /// <summary>
        /// 打印截图比例
        /// </summary>
        public double PrintCutRatio { get; set; }

        /// <summary>
        /// 是否需要截图
        /// </summary>
        public bool IsNeedCut { get; set; }

        /// <summary>
        /// 是否已经截图
        /// </summary>
        public bool IsCuted { get; set; }

        /// <summary>
        /// 是否包含子节点
        /// </summary>
        public bool HasChildNode
        {
            get
            {
                // A null list and an empty list both count as having no children.
                if (Childs == null)
                    return false;
                if (Childs.Count == 0)
                    return false;
                return true;
            }
        }

        /// <summary>
        /// Backing field for IsSelected; the setter also drives BackCtrl, so BackCtrl must be
        /// assigned by the derived class before the first assignment.
        /// </summary>
        private bool _selected;
        /// <summary>
        /// 是否被选中
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return _selected;
            }
            set
            {
                _selected = value;
                // Selecting only switches the click border on this node's BackCtrl; it leaves
                // ParentPage.SelectNode and the other nodes' borders alone, which
                // ShowMouseClickBorder() manages.
                if (value)
                {
                    this.BackCtrl.ShowMouseClickBorder(true);
                }
                else
                {
                    this.BackCtrl.ShowMouseClickBorder(false);
                }
            }
        }
        #endregion

        #region 绘图属性

        //是否可以刷新
        public static bool CanFresh = true;

        /// <summary>
        /// 父子节点连线的左右侧起点
        /// </summary>
        public Point ConnectLineStartPoint
        {
            get
            {
                // In the vertical layout the line leaves from the horizontal centre of the panel,
                // just above the bottom of BackCtrl for the root or of ExpendButton for other
                // levels. Child control positions are relative to the panel, so Top is added.
                // Example: Left 100, Width 80, Top 50, ExpendButton.Bottom 40 gives (140, 89).
                if (ParentPage.LayoutType == PageLayoutType.VertiLayout)//逻辑结构起点
                {
                    // Parent here is the WinForms container, not ParentNode; a node not yet placed
                    // on a container has no start point in this layout.
                    if (Parent != null)
                    {
                        int startPointX = this.Left + this.Width / 2;
                        // This Bottom value is a default only; both branches below replace it.
                        int startPointY = this.Bottom;
                        if (this.Level == 0)
                            startPointY = this.Top + BackCtrl.Bottom - 1;
                        else
                            startPointY = this.Top + ExpendButton.Bottom - 1;
                        return new Point(startPointX, startPointY);
                    }
                    else
                        return Point.Empty;
                }
                else if (ParentPage.LayoutType == PageLayoutType.HoriLayout)//右拓扑结构起点
                {
                    // In the horizontal layout the line leaves from the vertical middle of
                    // BackCtrl. Example: Top 50, BackCtrl.Top 10 and Height 30 give Y 75; with
                    // Right 300, a root with a 16-wide ExpendButton starts at X 284, and any other
                    // node starts at X 298.
                    int startPointX = this.Right;
                    int startPointY = this.Top + BackCtrl.Top + BackCtrl.Height / 2;
                    if (this.Level == 0)
                        startPointX = this.Right - ExpendButton.Width;
                    else
                        startPointX = this.Right - 2;
                    return new Point(startPointX, startPointY);
                }
                else
                    return Point.Empty;
            }
        }

        /// <summary>
        /// 父子结点连线的左右侧终点
        /// </summary>
        public Point ConnectLineEndPoint
        {
            get
            {
                // The end point mirrors the start point of the other layout side: top centre plus
                // 2 pixels for vertical, left edge plus 2 at BackCtrl's middle for horizontal. Any
                // other layout, or a vertical node without a container, gives Point.Empty.
                if (ParentPage.LayoutType == PageLayoutType.VertiLayout)
                {
                    if (this.Parent != null)
                    {
                        int endPointX = this.Left + this.Width / 2;
                        int endPointY = this.Top + 2;
                        return new Point(endPointX, endPointY);
                    }
                }
                else if (ParentPage.LayoutType == PageLayoutType.HoriLayout)
                {
                    int endPointX = this.Left + 2;
                    int endPointY = this.Top + BackCtrl.Top + BackCtrl.Height / 2;
                    return new Point(endPointX, endPointY);
                }
                return Point.Empty;
            }
        }

        /// <summary>
        /// 是否折叠,折叠状态下将不会显示子节点
        /// </summary>
        public bool IsFold
        {
            get
            {
                return _isFold;
            }
            set
            {
                // Work happens only when the value changes. Child visibility and the button icon
                // are updated first, so RefreshLayout and DrawConnectPaths see the new visibility
                // before lines are redrawn.
                if (_isFold != value)
                {
                    _isFold = value;
                    this.ConfigFoldState();
                    this.ParentPage.RefreshLayout();
                    this.ParentPage.DrawConnectPaths();

                    // The model is saved only when its hideSubNode differs, so setting a fold
                    // state that already matches the model causes no database write; the scroll
                    // event is still published.
                    if (NodeModel.hideSubNode != _isFold)
                    {
                        NodeModel.hideSubNode = _isFold;

                        NodeRepository repository = new NodeRepository(ParentPage.DatabaseType);

                        repository.SaveToDatabase(NodeModel);
                    }
                    //缩略图
                    EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<GraphicsLayoutHelper.Notify.SetCurrPageScrollPos>().Publish(ParentPage.MapModel);
                }
            }
        }
        #endregion
        /// <summary>
        /// 背景
        /// </summary>
        public MMBaseNodeBackLevel BackCtrl;

        /// <summary>
        /// 添加结点按钮
        /// </summary>
        public CCWin.SkinControl.SkinPictureBox AddNormalNodeBtn;

        /// <summary>
        /// 添加文本节点按钮
        /// </summary>
        public CCWin.SkinControl.SkinPictureBox AddNoteNodeBtn;

        /// <summary>
        /// 展开按钮
        /// </summary>
        public PictureBox ExpendButton = new PictureBox();

        /// <summary>
        /// 导图连接线宽度
        /// </summary>
        private float DefConnectlineWidth = 1;

        /// <summary>
        /// 连接线线型
        /// </summary>
        private float[] DefDashPattern = { 5, 5 };

        /// <summary>
        /// 是否可以保存图片
        /// </summary>
        protected bool CanSaveImage;

        /// <summary>
        /// 节点右键菜单
        /// </summary>
        protected ContextMenu BaseNodeContextMenu;

        /// <summary>
        /// Level is derived from the parent, 0 for a root; for example, a parent at Level 2 gives
        /// 3. The constructor does not add the node to the parent's Childs; AddChildNode does that
        /// and sets ParentNode and Level again.
        /// </summary>
        public MMBaseNode(NodeModel nodeModel, GraphCanvas parentPage, MMBaseNode parentNode)
        {
            this.Childs = new List<MMBaseNode>();
            this.CtrlOrgInfo = new Dictionary<string, string>();
            this.Id = nodeModel.identifier;
            this.NodeModel = nodeModel;
            this.ParentPage = parentPage;
            this.ParentNode = parentNode;
            this.Level = parentNode == null ? 0 : parentNode.Level + 1;
            this.Type = nodeModel.nodeType;
            this.BackColor = Color.Transparent;
            this.KeyDown += MMBaseNode_KeyDown;
            this.KeyUp += MMBaseNode_KeyUp;
        }

        /// <summary>
        /// KeyData must equal the Control key alone, so releasing it ends multi-select; releases
        /// that carry other modifiers leave the mode unchanged.
        /// </summary>
        private void MMBaseNode_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.ControlKey)
                ParentPage.IsMultySelect = false;
        }

        private void MMBaseNode_KeyDown(object sender, KeyEventArgs e)
        {
            // Multi-select turns on only when KeyData equals exactly this combined value; any
            // other combination leaves IsMultySelect as it was.
            if (e.KeyData == (Keys.LButton | Keys.ShiftKey | Keys.Control))
            {
                ParentPage.IsMultySelect = true;
            }
        }

        /// <summary>
        /// 获取图片
        /// </summary>
        /// <returns></returns>
        public abstract Bitmap GetImage();


        /// <summary>
        /// Backing field for IsFold. SetFold writes it directly, without relayout, saving or
        /// events. SetChildNodesVisible reads it on children to skip their folded subtrees.
        /// </summary>
        private bool _isFold;
        /// <summary>
        /// 获取笔刷
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        public Pen GetPen(Color color)
        {
            // A new Pen is created on each call and the latest one is also kept in _pen; callers
            // draw with the returned pen. Ends are rounded, and label nodes get a dash pattern of
            // 5 on, 5 off, measured in pen widths, which is 5 pixels at the width of 1 used here.
            _pen = new Pen(color, DefConnectlineWidth);
            _pen.StartCap = LineCap.Round;
            _pen.EndCap = LineCap.Round;
            if (this.Type == MMNodeType.Label)
                _pen.DashPattern = DefDashPattern;
            return _pen;
        }



        /// <summary>
        /// 绘制连接线节点
        /// </summary>
        private Pen _pen;

        /// <summary>
        /// 记录一些后续操作的必要信息
        /// </summary>
        public abstract Dictionary<string, string> RecordOrgCtrlInfo();

        /// <summary>
        /// 测算节点大小
        /// </summary>
        public abstract void MeasureNodeSize();

        /// <summary>
        /// 刷新内部布局
        /// </summary>
        public abstract void RefreshInnerLayout();

        /// <summary>
        /// 判断传入节点是否在节点的祖先节点中
        /// </summary>
        /// <param name="node"></param>
        public bool IsPaternity(MMBaseNode node)
        {
            // Walks up the ParentNode chain comparing Ids, so it is true when node is any
            // ancestor, and false for the node itself or a descendant. Example: for a chain A,
            // then B, then C, C.IsPaternity(A) is true and C.IsPaternity(C) is false. The
            // recursion depth equals Level.
            if (this.ParentNode != null)
            {
                if (this.ParentNode.Id.Equals(node.Id))
                    return true;
                else
                    return this.ParentNode.IsPaternity(node);
            }
            return false;

        }

        /// <summary>
        /// 设置导图节点父节点
        /// </summary>
        /// <param name="targetNode">新父节点</param>
        /// <param name="nodeIndex">为0为左侧，1为右侧，仅对节点一级目录生效</param>
        protected void ChangeParent(MMBaseNode targetNode, NodeIndex nodeIndex)
        {
            // The model is moved first: the node is detached from its current parent model and
            // added under the target at nodeIndex. Then the control tree follows, which needs a
            // non-null ParentNode, so a root cannot be moved this way. AddChildNode rebuilds the
            // target's side lists from the model just updated.
            NodeRepository nodeRepository = new NodeRepository(ParentPage.DatabaseType);
            nodeRepository.RemoveSubModel(this.NodeModel, this.NodeModel.ParentNodeModel);
            nodeRepository.AddSubModel(this.NodeModel, nodeIndex, targetNode.NodeModel);
            this.ParentNode.RemoveChildNode(this.Id);
            targetNode.AddChildNode(this, nodeIndex);
            // A normal node's padding and size depend on its level, which AddChildNode has just
            // changed, so it is re-padded and re-measured before the canvas lays out and redraws
            // lines.
            if (this is MMNormalNode)
            {
                (this as MMNormalNode).SetBackControlPadding(this.BackCtrl);
                //更换父节点后 改变层级 需要重新测算大小
                MeasureNodeSize();
            }
            this.ParentPage.RefreshLayout();
            this.ParentPage.DrawConnectPaths();
        }

        /// <summary>
        ///  设置同层节点顺序
        /// </summary>
        /// <param name="targetParentNode"></param>
        /// <param name="nodeIndex">对于相对布局中心的左右索引</param>
        public void MoveToParentNode(MMBaseNode targetParentNode, NodeIndex nodeIndex)
        {
            //- 只允许在同一父节点下移动
            if (!targetParentNode.Id.Equals(ParentNode.Id))
                return;
            // The node is only reordered among its current siblings; a different parent returns
            // above without any change. The model is moved first, because the controls' side
            // lists are rebuilt from it.
            NodeRepository nodeRepository = new NodeRepository(ParentPage.DatabaseType);
            // Only the model's order and the parent control's lists change here; RefreshLayout and
            // DrawConnectPaths are not called here, and HasChangeIndex records that the order
            // changed.
            nodeRepository.MoveToParentModel(targetParentNode.NodeModel, nodeIndex, false, NodeModel);
            ParentNode.InsertChildNodeAtIndex(this, nodeIndex);
            HasChangeIndex = true;
        }

        /// <summary>
        /// 在指定位置重新插入子节点
        /// </summary>
        private void InsertChildNodeAtIndex(MMBaseNode node, NodeIndex nodeIndex)
        {
            // The node is removed before it is re-added so it never appears twice in Childs.
            // AddChildNode then uses TotalIndex against the shortened list and appends when that
            // index is out of range.
            RemoveChildNode(node.Id);
            AddChildNode(node, nodeIndex);
        }

        /// <summary>
        /// 递归移除指定id的子节点
        /// </summary>
        /// <param name="id"></param>
        public void RemoveChildNode(string id)
        {
            // Searches depth first. A direct match is removed from Childs and from whichever side
            // list holds it, and the loop breaks at once, so the modified list is never enumerated
            // again. Non-matching children are searched recursively. Only the first direct match
            // at each level is removed.
            foreach (MMBaseNode child in this.Childs)
            {
                if (child.Id.Equals(id))
                {
                    this.Childs.Remove(child);
                    if (this.LeftChilds.Contains(child))
                        this.LeftChilds.Remove(child);
                    if (this.RightChilds.Contains(child))
                        this.RightChilds.Remove(child);
                    break;
                }
                child.RemoveChildNode(id);
            }
            // Runs at every level the search visits, even when the id is not found, so each
            // visited node's expand button matches its child count.
            CheckHasChilds();
        }

        /// <summary>
        /// 省略展开按钮
        /// </summary>
        protected void CheckHasChilds()
        {
            // With no children the expand button is hidden. Otherwise ShowExpendBtn shows it,
            // except on the root, which never gets it from here.
            if (this.Childs.Count == 0)
            {
                this.ExpendButton.Visible = false;
            }
            else
            {
                ShowExpendBtn();
            }
        }

        /// <summary>
        /// Root children become Main, and children of every other type become Normal;
        /// AddNormalNodeBtn_MouseClick uses this to choose the new child's type.
        /// </summary>
        private MMNodeType getNewNodeType()
        {
            switch (Type)
            {
                case MMNodeType.Root:
                    return MMNodeType.Main;
                case MMNodeType.Main:
                    return MMNodeType.Normal;
                default:
                    return MMNodeType.Normal;
            }
        }

        /// <summary>
        /// 隐藏所有节点边框
        /// </summary>
        private void HideAllNodeClickBorder()
        {
            // Only MMNormalNode controls placed directly on the canvas are touched. Only the
            // border drawing changes; IsSelected and ParentPage.SelectNode keep their values.
            foreach (Control c in this.ParentPage.Controls)
            {
                if (c is MMNormalNode)
                    ((MMNormalNode)c).BackCtrl.ShowMouseClickBorder(false);
            }
        }

        internal void HideAddButton()
        {
            this.AddNormalNodeBtn.Hide();
            this.AddNoteNodeBtn.Hide();
        }
        private void ShowAddButton()
        {
            //仅编辑客户端且非文本节点时显示添加按钮
            if (ParentPage.ClientType == ClientType.Student
                && Type != MMNodeType.Label)
            {
                this.AddNormalNodeBtn.Show();
                this.AddNoteNodeBtn.Show();
            }
        }

        private void ShowExpendBtn()
        {
            // The root never shows an expand button.
            if (this.Level == 0) return;
            this.ExpendButton.Show();
        }

        internal void ShowAddNodeHelper()
        {
            // Every node's add buttons are hidden first, so at most this node shows them after a
            // mouse move.
            this.ParentPage.HideAllNodeAddButton();
            this.ShowAddButton();
            this.BackCtrl.ShowMouseHoverBorder(true);
        }

        /// <summary>
        /// 从当前节点开始获取指定id节点及其所有子节点的id，如果当前节点树不包含指定id的节点则返回空列表
        /// </summary>
        /// <param name="id"></param>
        public List<string> GetAllDeleteChildIds(string id)
        {
            // If this node has the id, the result is this id followed by all descendant ids.
            // Otherwise it is the union of the children's results, so an id not in the subtree
            // gives an empty list. Contains checks drop duplicates. Example: for tree A with
            // children B (child C) and D, A.GetAllDeleteChildIds("B") gives [B, C].
            var nodeIds = new List<string>();
            if (Id == id)
            {
                if (!nodeIds.Contains(Id))
                    nodeIds.Add(Id);
                var childs = this.GetAllChildIds();
                foreach (var s in childs)
                {
                    if (!nodeIds.Contains(s))
                        nodeIds.Add(s);
                }
            }
            else
            {
                foreach (var node in Childs)
                {
                    var ids = node.GetAllDeleteChildIds(id);
                    foreach (var s in ids)
                    {
                        if (!nodeIds.Contains(s))
                            nodeIds.Add(s);
                    }
                }
            }
            return nodeIds;
        }
        /// <summary>
        /// Pre-order ids of all descendants, excluding this node; folded or hidden children are
        /// included. Example: for B with child C this gives [C].
        /// </summary>
        private List<string> GetAllChildIds()
        {
            var nodeIds = new List<string>();
            foreach (var child in this.Childs)
            {
                nodeIds.Add(child.Id);
                nodeIds.AddRange(child.GetAllChildIds());
            }
            return nodeIds;
        }

        /// <summary>
        /// 通过Id查找节点控件 - 递归遍历
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public MMBaseNode SelectChild(string id)
        {
            // The order is this node, then every direct child, then each child's subtree depth
            // first, so a direct child is found before any deeper node. Returns null when no node
            // in the subtree has the id.
            if (this.Id.Equals(id))
                return this;
            else
            {
                foreach (MMBaseNode node in this.Childs)
                {
                    if (node.Id.Equals(id))
                        return node;
                }
            }
            foreach (var node in this.Childs)
            {
                var child = node.SelectChild(id);
                if (child != null)
                    return child;
            }

            return null;
        }

        public void AddChildNode(MMBaseNode node)
        {
            // Passing a null index appends the node after all existing children.
            AddChildNode(node, null);
        }

        /// <summary>
        /// 添加子节点
        /// </summary>
        /// <param name="node">需要添加的子节点</param>
        /// <param name="nodeIndex">对于相对布局中心的左右索引</param>
        public void AddChildNode(MMBaseNode node, NodeIndex nodeIndex)
        {

            // Any exception in this block is caught and discarded, so a failure leaves Childs and
            // the side lists in whatever state they had reached.
            try
            {
                if (this.Childs == null)
                    this.Childs = new List<MMBaseNode>();
                if (this.LeftChilds == null)
                    this.LeftChilds = new List<MMBaseNode>();
                if (this.RightChilds == null)
                    this.RightChilds = new List<MMBaseNode>();

                // The parent link and Level are reset here, but only for the added node; the Level
                // values stored in its own descendants are not changed.
                node.ParentNode = this;
                node.Level = this.Level + 1;
                if (nodeIndex != null)
                {
                    // Insertion needs 0 <= TotalIndex < Count. Example: with 3 children,
                    // TotalIndex 1 inserts at the second place, while 3 or -1 append at the end.
                    if (nodeIndex.TotalIndex >= 0 && nodeIndex.TotalIndex < Childs.Count)
                        Childs.Insert(nodeIndex.TotalIndex, node);
                    else
                        this.Childs.Add(node);
                }
                else
                    this.Childs.Add(node);



                if (this is MMNormalNode)
                    this.ShowExpendBtn();

                // The side lists are rebuilt from the model, so the model must already list the
                // child on the correct side before this call.
                ValidateSubNodes();

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 获取或者更新子节点信息
        /// </summary>
        public void ValidateSubNodes()
        {
            // With no children the method returns before touching LeftChilds and RightChilds, so
            // their old contents stay.
            if (Childs == null || Childs.Count == 0)
                return;

            // Fresh lists are filled in the model's right-then-left order, each control found from
            // the canvas root by identifier. A model node without a control on the page would add
            // a null entry, because SelectChild returns null then.
            this.LeftChilds = new List<MMBaseNode>();
            this.RightChilds = new List<MMBaseNode>();

            foreach (var nodeModel in this.NodeModel.RightNodeModels)
            {
                this.RightChilds.Add(ParentPage.RootNode.SelectChild(nodeModel.identifier));
            }

            foreach (var nodeModel in this.NodeModel.LeftNodeModels)
            {
                this.LeftChilds.Add(ParentPage.RootNode.SelectChild(nodeModel.identifier));
            }
        }

        /// <summary>
        /// 获取左右所有的索引
        /// </summary>
        /// <returns></returns>
        public NodeIndex GetOrIndex()
        {
            // A root has no position and gives null. Otherwise a side index is -1 when the node is
            // not on that side. Example: parent Childs [A, B, C], LeftChilds [A], RightChilds [B,
            // C] gives B the index (-1, 0, 1). Delete captures this so undo can reinsert at the
            // same place.
            if (this.ParentNode == null)
                return null;

            int leftIndex = -1;
            int rightIndex = -1;
            int totalIndex = -1;

            if (ParentNode.LeftChilds.Contains(this))
                leftIndex = ParentNode.LeftChilds.IndexOf(this);

            if (ParentNode.RightChilds.Contains(this))
                rightIndex = ParentNode.RightChilds.IndexOf(this);

            totalIndex = ParentNode.Childs.IndexOf(this);
            return new NodeIndex(leftIndex, rightIndex, totalIndex);
        }

        /// <summary>
        /// 初始化Fold状态
        /// </summary>
        /// <param name="value"></param>
        public void SetFold(bool value)
        {
            // Sets the fold state and child visibility without relayout, saving or events, so bulk
            // operations and loading can change many nodes and refresh the canvas once.
            _isFold = value;
            this.ConfigFoldState();
        }

        /// <summary>
        /// 配置Fold状态
        /// </summary>
        private void ConfigFoldState()
        {
            // Folding hides all descendants below unfolded levels. The icon is enlarge while
            // folded and shrink while expanded.
            this.SetChildNodesVisible(!this.IsFold);
            if (IsFold)
                ExpendButton.BackgroundImage = Resources.enlarge;
            else
                ExpendButton.BackgroundImage = Resources.shrink;
        }

        /// <summary>
        /// 设置所有子树结点的展开/闭合状态
        /// </summary>
        /// <param name="value"></param>
        private void SetAllChildNodesState(bool value)
        {
            // For each child, its visibility is set, its whole subtree is visited, and then this
            // node's own fold is set to the opposite of value. A node without children therefore
            // keeps its fold state. SetFold's visibility pass agrees with the value already set.
            foreach (MMBaseNode child in Childs)
            {
                child.Visible = value;
                child.SetAllChildNodesState(value);
                this.SetFold(!value);
            }
        }

        /// <summary>
        /// 设置直接子树结点展开
        /// </summary>
        /// <param name="value"></param>
        public void SetChildNodesVisible(bool value)
        {
            // Each direct child gets the value, but the method descends only into children that
            // are not folded. Showing a parent therefore keeps a folded child's subtree hidden,
            // and hiding leaves it as it already is.
            foreach (MMBaseNode child in Childs)
            {
                child.Visible = value;
                if (child._isFold)
                    continue;
                child.SetChildNodesVisible(value);
            }
        }

        /// <summary>
        /// 根据当前状态显示外边框
        /// </summary>
        public void ShowMouseClickBorder()
        {
            // In single-select mode, every MMBaseNode on the canvas is compared by Id, so only
            // this node keeps the click border, and SelectNode is replaced by a new list holding
            // just this node.
            if (!ParentPage.IsMultySelect)
            {
                var controls = ParentPage.Controls.OfType<MMBaseNode>();
                foreach (var node in controls)
                {
                    if (node.Id != this.Id)
                    {
                        node.BackCtrl.ShowMouseClickBorder(false);
                    }
                    else
                    {
                        node.BackCtrl.ShowMouseClickBorder(true);
                    }

                }
                ParentPage.SelectNode = new List<MMBaseNode>();
                ParentPage.SelectNode.Add(this);
            }
            else
            {
                // In multi-select mode a click toggles this node: membership is checked by Id, the
                // border always flips, but SelectNode itself is only changed for the Student
                // client type.
                if (ParentPage.SelectNode.Select(p => p.Id).Contains(this.Id))
                {
                    if (this.ParentPage.ClientType == ClientType.Student)
                        ParentPage.SelectNode.Remove(this);
                    BackCtrl.ShowMouseClickBorder(false);
                }
                else
                {
                    if (this.ParentPage.ClientType == ClientType.Student)
                        ParentPage.SelectNode.Add(this);
                    BackCtrl.ShowMouseClickBorder(true);
                }

            }
            // CurrNode is set in both modes, including when a multi-select click has just
            // deselected this node.
            ParentPage.CurrNode = this;

        }

        /// <summary>
        /// 选中当前节点，并返回鼠标位置上的目标节点
        /// </summary>
        public MMBaseNode SelectMoveTargetNode(Point mousePos)
        {
            // The canvas finds the node under the mouse. Here only the node itself and hidden
            // nodes are rejected, both giving null like an empty spot. Descendants of this node
            // are not filtered here.
            MMBaseNode node = ParentPage.SelectMoveTargetNode(mousePos);
            if (node == null)
                return node;
            //- 禁止将节点移动到自身上
            if (node.Id == Id)
                return null;
            //- 禁止将节点移动到Visible==false的节点上
            if (!node.Visible)
                return null;

            return node;
        }

        /// <summary>
        /// 添加控件信息， 一些控件信息将在后续操作中使用
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        protected void AddCtrlInfo(string key, string value)
        {
            // Works as an upsert: adding a key a second time replaces the first value instead of
            // throwing as Dictionary.Add would.
            if (this.CtrlOrgInfo.ContainsKey(key))
            {
                this.CtrlOrgInfo[key] = value;
            }
            else
            {
                this.CtrlOrgInfo.Add(key, value);
            }
        }

        /// <summary>
        /// Does nothing at this level; node types that accept formulas override it.
        /// </summary>
        public virtual void InsertFormula(FormulaData data)
        {
        }

        /// <summary>
        /// 获取以该节点为根节点的子数所占矩形X轴方向上的最左端坐标
        /// </summary>
        /// <returns></returns>
        protected int GetNodeTreeMinX()
        {
            // Builds the subtree's bounding box one edge at a time. Children of a folded node are
            // skipped, because they are hidden even though they keep old positions. Example: a
            // node at Left 100 with a child at 40 and a grandchild at 60 gives 40. The other three
            // methods follow the same pattern with Top, Right and Bottom.
            int minX = this.Left;
            if (!IsFold)
            {
                foreach (var child in this.Childs)
                {
                    var leftX = child.GetNodeTreeMinX();
                    minX = minX < leftX ? minX : leftX;
                }
            }

            return minX;
        }

        /// <summary>
        /// 获取以该节点为根节点的子数所占矩形Y轴方向上的最上端坐标
        /// </summary>
        /// <returns></returns>
        protected int GetNodeTreeMinY()
        {
            // Same walk as GetNodeTreeMinX using Top; folded subtrees are ignored.
            int minY = this.Top;
            if (!IsFold)
            {
                foreach (var child in this.Childs)
                {
                    var upY = child.GetNodeTreeMinY();
                    minY = minY < upY ? minY : upY;
                }
            }
            return minY;
        }

        /// <summary>
        /// 获取以该节点为根节点的子数所占矩形X轴方向上的最右端坐标
        /// </summary>
        /// <returns></returns>
        protected int GetNodeTreeMaxX()
        {
            // Same walk using Right, keeping the largest value; folded subtrees are ignored.
            int maxX = this.Right;
            if (!IsFold)
            {
                foreach (var child in this.Childs)
                {
                    var rightX = child.GetNodeTreeMaxX();
                    maxX = maxX > rightX ? maxX : rightX;
                }
            }

            return maxX;
        }

        /// <summary>
        /// 获取以该节点为根节点的子数所占矩形Y轴方向上的最下端坐标
        /// </summary>
        /// <returns></returns>
        protected int GetNodeTreeMaxY()
        {
            // Same walk using Bottom, keeping the largest value; folded subtrees are ignored.
            int maxY = this.Bottom;
            if (!IsFold)
            {
                foreach (var child in this.Childs)
                {
                    var downY = child.GetNodeTreeMaxY();
                    maxY = maxY > downY ? maxY : downY;
                }
            }
            return maxY;
        }

        /// <summary>
        /// 获取节点树截取的Rectangle
        /// </summary>
        /// <returns></returns>
        public abstract Rectangle GetNodeTreeClipSize();

        /// <summary>
        /// 创建菜单
        /// </summary>
        /// <returns></returns>
        protected ContextMenu CreateMenu()
        {
            // Other client types get only the expand-all and collapse-all items. The menu is
            // stored in BaseNodeContextMenu as well as returned.
            if (this.ParentPage.ClientType != ClientType.Student)
            {
                this.BaseNodeContextMenu = new ContextMenu();

                var item_ExpandAllNodes = Util.CreateMenuItem("展开所有子节点", Item_ExpandAllNodes_Click);
                var item_CollectAllNodes = Util.CreateMenuItem("收起所有子节点", Item_CollectAllNodes_Click);

                this.BaseNodeContextMenu.MenuItems.Add(item_ExpandAllNodes);
                this.BaseNodeContextMenu.MenuItems.Add(item_CollectAllNodes);
                return this.BaseNodeContextMenu;
            }
            else if (this.ParentPage.ClientType == ClientType.Student)
            {
                // The Student menu is built in three steps: create every item, then set enabled
                // and visible flags by level, node type and edit state, then add the items in a
                // fixed order with separators.
                this.BaseNodeContextMenu = new ContextMenu();
                //- 子地图
                var item_CreateChildMap = Util.CreateMenuItem("创建子图", Item_CreateChildMap_Click);
                //- 所有子节点迁移到子地图
                var item_MoveAllChildsToChildMap = Util.CreateMenuItem("将子节点迁移到子图", Item_MoveAllChildsToChildMap_Click);
                //关联子地图
                var item_AddContentMap = new MenuItem("添加子图");
                //- 添加图片节点
                var item_AddImageNode = Util.CreateMenuItem("创建图片节点", Item_CreateImageNode_Click);
                //- 重新选择图片
                var item_ReSelectImage = Util.CreateMenuItem("重新选择图片", Item_ReSelectImage_Click);
                //- 创建父节点
                var item_CreateParentNode = Util.CreateMenuItem("创建父节点", Item_CreateParentNode_Click);
                //- 插入公式
                var item_InsertFormula = Util.CreateMenuItem("插入公式", Item_InsertFormulaItem_Click);
                //- 复制
                var item_Copy = Util.CreateMenuItem("复制", Item_Copy_Click);
                //- 剪切
                var item_Cut = Util.CreateMenuItem("剪切", Item_Cut_Click);
                //- 粘贴
                var item_Paste = Util.CreateMenuItem("粘贴", Item_Paste_Click);
                //- 删除
                var item_Delete = Util.CreateMenuItem("删除", Item_Delete_Click);

                //全部展开
                var item_ExpandAllNodes = Util.CreateMenuItem("展开所有子节点", Item_ExpandAllNodes_Click);
                //全部收起
                var item_CollectAllNodes = Util.CreateMenuItem("收起所有子节点", Item_CollectAllNodes_Click);

                //设置重新载入图片默认不可用
                item_ReSelectImage.Enabled = false;

                //根节点  删除节点不可用 剪切不可用
                if (Level == 0)
                {
                    // The root cannot be deleted or cut; Item_Delete_Click also does nothing for a
                    // node without ParentNode. Create-parent is hidden at every level.
                    item_Delete.Enabled = false;
                    item_Cut.Enabled = false;

                    //隐藏 父节点不可用
                    item_CreateParentNode.Visible = false;
                }
                else
                {
                    //隐藏 父节点不可用
                    item_CreateParentNode.Visible = false;
                }

                //图片节点
                if (this.Type == MMNodeType.Image)
                {
                    // Image nodes can re-pick their picture but cannot take a formula.
                    item_ReSelectImage.Enabled = true;
                    //插入公式不可用
                    item_InsertFormula.Enabled = false;
                }


                if (Type == MMNodeType.Label)
                {
                    // Label nodes cannot own child maps, and paste and image-node creation are
                    // disabled for them.
                    item_CreateChildMap.Enabled = false;
                    item_MoveAllChildsToChildMap.Enabled = false;
                    item_AddContentMap.Enabled = false;
                    //禁止图片编辑
                    if (this.Type == MMNodeType.Label)
                    {
                        item_Paste.Enabled = false;
                        item_AddImageNode.Enabled = false;
                    }
                }
                else if (Type < MMNodeType.Label)
                {

                    // Applies to node types whose enum value is below Label. Any exception here,
                    // including a node that is not an MMNormalNode so the cast yields null, is
                    // swallowed and leaves the items as already set.
                    try
                    {

                        if ((this as MMNormalNode).Childs.Count == 0)
                        {
                            //没有子节点迁移地图不可用
                            item_MoveAllChildsToChildMap.Enabled = false;
                        }

                        // Candidate maps are searched across the whole workspace from its root
                        // file. Each becomes a submenu item whose AttachItem carries the MapModel,
                        // which Item_AddContentMap_click reads back; an empty result disables the
                        // parent item.
                        MapModel rootMapModel = this.NodeModel.MapModel.WorkSpaceModel.rootFileModel;

                        //查找关联子图
                        var maps = new MapRepository(ParentPage.DatabaseType).SearchFitContentMapForNodeModel(this.NodeModel, rootMapModel);
                        if (maps != null && maps.Count > 0)
                        {
                            foreach (var item in maps)
                            {
                                var menuItem = Util.CreateMMMenuItem(item.name, Item_AddContentMap_click);
                                menuItem.AttachItem = item;
                                item_AddContentMap.MenuItems.Add(menuItem);
                            }
                        }
                        else
                        {
                            if (maps.Count == 0)
                            {
                                //没有关联子图
                                item_AddContentMap.Enabled = false;
                            }
                        }

                    }
                    catch (Exception)
                    {
                    }
                }
                // While a normal node's text is being edited, the image and delete items are
                // hidden.
                if (this is MMNormalNode && ((MMNormalNode)this).Editing)
                {
                    item_AddImageNode.Visible = false;
                    item_ReSelectImage.Visible = false;
                    item_Delete.Visible = false;
                }
                else
                {
                    item_AddImageNode.Visible = true;
                    item_ReSelectImage.Visible = true;
                    item_Delete.Visible = true;
                }
                // The three child-map items are always hidden, whatever enabled state was set
                // above.
                item_CreateChildMap.Visible = false;
                item_MoveAllChildsToChildMap.Visible = false;
                item_AddContentMap.Visible = false;
                this.BaseNodeContextMenu.MenuItems.Add(item_CreateChildMap);
                this.BaseNodeContextMenu.MenuItems.Add(item_MoveAllChildsToChildMap);
                this.BaseNodeContextMenu.MenuItems.Add(item_AddContentMap);
                this.BaseNodeContextMenu.MenuItems.Add(item_AddImageNode);
                this.BaseNodeContextMenu.MenuItems.Add(item_ReSelectImage);
                this.BaseNodeContextMenu.MenuItems.Add(item_CreateParentNode);
                // Separators are added only after groups that are visible, so hidden groups do not
                // leave two separators next to each other.
                if (item_AddImageNode.Visible)
                {
                    //图片菜单
                    this.BaseNodeContextMenu.MenuItems.Add(new MenuItem("-"));
                }

                this.BaseNodeContextMenu.MenuItems.Add(item_InsertFormula);
                this.BaseNodeContextMenu.MenuItems.Add(new MenuItem("-"));
                this.BaseNodeContextMenu.MenuItems.Add(item_Copy);
                this.BaseNodeContextMenu.MenuItems.Add(item_Cut);
                this.BaseNodeContextMenu.MenuItems.Add(item_Paste);
                if (item_Delete.Visible)
                {
                    //图片菜单
                    this.BaseNodeContextMenu.MenuItems.Add(new MenuItem("-"));
                }
                this.BaseNodeContextMenu.MenuItems.Add(item_ExpandAllNodes);
                this.BaseNodeContextMenu.MenuItems.Add(item_CollectAllNodes);
                this.BaseNodeContextMenu.MenuItems.Add(item_Delete);

                return this.BaseNodeContextMenu;
            }
            return null;
        }

        private void Item_CollectAllNodes_Click(object sender, EventArgs e)
        {
            // A root (no ParentNodeModel) keeps its first-level children visible. Every model
            // below each first-level child is marked hidden and saved. The controls are then fully
            // expanded, and each first-level child has its subtree hidden and is folded, so only
            // the first level shows.
            if (NodeModel.ParentNodeModel == null)
            {
                //根节点：保留一级子节点可见，收起其下所有节点
                List<NodeModel> subNodes = NodeModel.SubNodeModels.SelectMany(s => s.GetAllNodes()).ToList();
                subNodes.ForEach(p => p.hideSubNode = true);
                new NodeRepository(ParentPage.DatabaseType).SaveToDatabase(subNodes);
                this.SetAllExpandState(true);
                this.SetFold(false);
                Childs.ForEach(child =>
                {
                    child.SetAllExpandState(false);
                    child.SetFold(true);
                });
                ParentPage.RefreshLayout();
                ParentPage.DrawConnectPaths();
                return;
            }

            // For any other node, every model in its subtree is marked hidden and saved. Then all
            // descendant controls are hidden and folded, and finally this node folds. The models
            // are written before the controls change.
            List<NodeModel> allNodes = NodeModel.GetAllNodes();
            allNodes.ForEach(p => p.hideSubNode = true);
            new NodeRepository(ParentPage.DatabaseType).SaveToDatabase(allNodes);
            this.SetAllExpandState(false);
            this.SetFold(true);
            ParentPage.RefreshLayout();
            ParentPage.DrawConnectPaths();
        }

        private void Item_ExpandAllNodes_Click(object sender, EventArgs e)
        {
            // Every model in this subtree is marked shown and saved. Then every descendant is made
            // visible and unfolded, and this node unfolds, before a single relayout.
            List<NodeModel> allNodes = NodeModel.GetAllNodes();
            allNodes.ForEach(p => p.hideSubNode = false);
            new NodeRepository(ParentPage.DatabaseType).SaveToDatabase(allNodes);
            this.SetAllExpandState(true);
            this.SetFold(false);
            ParentPage.RefreshLayout();
            ParentPage.DrawConnectPaths();
        }

        /// <summary>
        /// Each child gets the visibility, its subtree follows, and the child is folded exactly
        /// when value is false. Example: with true, every descendant ends visible and unfolded;
        /// with false, every child is hidden and folded.
        /// </summary>
        public void SetAllExpandState(bool value)
        {
            foreach (MMBaseNode child in Childs)
            {
                child.Visible = value;
                child.SetAllChildNodesState(value);
                child.SetFold(!value);
            }
        }

        /// <summary>
        /// 删除结点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void Item_Delete_Click(object sender, EventArgs e)
        {
            // Nothing is deleted when the prompt is declined or this node is a root, but the
            // layout is still refreshed at the end.
            bool result = ShowDeleteNodeTipForm();
            if (result)
            {
                // When nodes are selected, every selected node that has a parent is deleted and
                // this node is handled only if it is in that selection. When nothing is selected,
                // only this node is deleted.
                if (ParentNode != null)
                {
                    //触发指令删除
                    if (this.ParentPage.SelectNode.Any())
                    {
                        // The selection is copied to an array because nodes are removed from
                        // SelectNode inside the loop.
                        var selectNodes = this.ParentPage.SelectNode.ToArray();
                        for (int i = 0; i < selectNodes.Length; i++)
                        {
                            var node = selectNodes[i];
                            if (node.ParentNode != null)
                            {
                                // The position is captured before deletion, because afterwards the
                                // node is no longer in its parent's lists. The undo delegate
                                // reinserts it there. Each node is a separate undo action.
                                NodeIndex ordIndex = node.GetOrIndex();

                                ParentPage.UndoMG.RunAndRegisterUndoAction(() =>
                                {
                                    ParentPage.DeleteNode(node);
                                },
                                () =>
                                {
                                    ParentPage.AddNodeControl(node, ordIndex);
                                });

                                this.ParentPage.SelectNode.Remove(node);
                            }
                        }
                    }
                    else
                    {
                        NodeIndex ordIndex = GetOrIndex();

                        ParentPage.UndoMG.RunAndRegisterUndoAction(() =>
                        {
                            ParentPage.DeleteNode(this);
                        },
                        () =>
                        {
                            ParentPage.AddNodeControl(this, ordIndex);
                        });
                    }

                }

            }
            ParentPage.RefreshLayout();
            ParentPage.DrawConnectPaths();
        }

        /// <summary>
        /// 创建子图
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Item_CreateChildMap_Click(object sender, EventArgs e)
        {
            // Image and label nodes cannot own child maps.
            if (Type == MMNodeType.Image || Type == MMNodeType.Label)
                return;

            // A new map with a fresh GUID is registered under this node's map and given a root
            // node before its workspace, type, name and source node are filled in. The root node
            // takes this node's text and custom widths, and the map is linked to this node as a
            // content map before saving.
            MapModel childMapModel = new MapModel();
            childMapModel.identifier = Guid.NewGuid().ToString();
            MapModel parentMapModel = this.NodeModel.MapModel;
            MapRepository mapRepository = new MapRepository(ParentPage.DatabaseType);
            mapRepository.AddSubModel(childMapModel, true, parentMapModel);
            //添加根节点
            mapRepository.CreateMapModel(parentMapModel.fileType, "中心节点", parentMapModel.layoutType, parentMapModel.skinIndex, parentMapModel.lineType, childMapModel);
            childMapModel.WorkSpaceModel = parentMapModel.WorkSpaceModel;
            childMapModel.workSpaceIdentifier = parentMapModel.workSpaceIdentifier;
            childMapModel.fileType = MMMapType.Item;
            childMapModel.name = this.NodeModel.nodeString;
            childMapModel.sourceNodeModel = NodeModel;
            //根节点名称赋值
            childMapModel.RootNodeModel.nodeString = childMapModel.name;
            childMapModel.RootNodeModel.customContentWidth = this.NodeModel.customContentWidth;
            //依赖关系
            NodeRepository nodeRepository = new NodeRepository(ParentPage.DatabaseType);
            nodeRepository.AddContentMapModel(childMapModel, this.NodeModel);
            //保存
            mapRepository.SaveData(childMapModel);
            //标记节点包含子图
            if (this is MMNormalNode)
            {
                (this as MMNormalNode).ContainsChildMap = true;
            }
            //埋点统计
            EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<Infrastucture.EventNames.TrackMessageEvent>().Publish(LANVOTRA.Business.Enum.EventType.Event_Create_ChildFile);
            // Only the canvas is repainted; the node controls on this page are unchanged.
            this.ParentPage.Refresh();

        }

        /// <summary>
        /// 所有子节点迁移到子地图
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Item_MoveAllChildsToChildMap_Click(object sender, EventArgs e)
        {
            //- 标签 文件节点 不允许迁移子图
            if (Type == MMNodeType.Label || Type == MMNodeType.Image)
                return;

            // The child map's root is a copy of this node made by CopySelf, retyped as Root,
            // attached to the new map and stripped of content maps, so it does not point back to
            // maps this node owns.
            NodeRepository nodeRepository = new NodeRepository(ParentPage.DatabaseType);
            MapRepository mapRepository = new MapRepository(ParentPage.DatabaseType);
            MapModel childMapModel = new MapModel();
            childMapModel.identifier = Guid.NewGuid().ToString();
            MapModel parentMapModel = this.NodeModel.MapModel;

            mapRepository.AddSubModel(childMapModel, true, parentMapModel);

            NodeModel childNodeModel = nodeRepository.CopySelf(this.NodeModel);
            childNodeModel.nodeType = MMNodeType.Root;
            childNodeModel.MapModel = childMapModel;
            childNodeModel.contentMapIdentifiers = null;
            childNodeModel.ContentMapModels = null;
            childNodeModel.mapIdentifier = childMapModel.identifier;
            childMapModel.RootNodeModel = childNodeModel;
            childMapModel.rootNodeIdentifier = childNodeModel.identifier;
            childMapModel.name = childNodeModel.nodeString;

            childMapModel.WorkSpaceModel = parentMapModel.WorkSpaceModel;
            childMapModel.workSpaceIdentifier = parentMapModel.workSpaceIdentifier;
            childMapModel.fileType = MMMapType.Item;
            childMapModel.sourceNodeModel = NodeModel;
            nodeRepository.AddContentMapModel(childMapModel, this.NodeModel);

            // 添加子节点及其字数
            List<NodeModel> addChildNodes = new List<NodeModel>();
            // The loop runs over a separate copy, so it does not depend on any change AddSubModel
            // makes to SubNodeModels; every current sub node is added under the copied root.
            addChildNodes.AddRange(this.NodeModel.SubNodeModels);
            foreach (NodeModel nodeModel in addChildNodes)
            {
                nodeRepository.AddSubModel(nodeModel, null, false, childNodeModel);
            }

            nodeRepository.ValidateChildModel(childNodeModel);

            // 添加子节点的关联子地图
            List<MapModel> addChildMaps = new List<MapModel>();
            // Child maps found under each child control's model are detached from this page's map
            // and attached to the new map, so they follow the nodes.
            foreach (MMBaseNode node in this.Childs)
            {
                addChildMaps.AddRange(nodeRepository.GetAllChildMapModels(node.NodeModel));
            }
            foreach (var map in addChildMaps)
            {
                mapRepository.RemoveModel(map, false, this.NodeModel.MapModel);
                mapRepository.AddSubModel(map, false, childMapModel);
            }
            if (this is MMNormalNode)
            {
                (this as MMNormalNode).ContainsChildMap = true;
            }

            // Both maps are written: the new one with its nodes, and the current one after its
            // child maps were moved.
            mapRepository.SaveData(childMapModel);
            mapRepository.SaveToDatabase(this.NodeModel.MapModel);

            this.ParentPage.Refresh();
        }

        public void Item_Copy_Click(object sender, EventArgs e)
        {
            // The paste board is cleared once and this node is added to the selection if missing.
            // Each selected node then adds to the board: a node whose text is being edited copies
            // its rich text to the clipboard instead.
            PasteBoard.DefaultPasteBoard().ClearNodeModel();

            if (!ParentPage.SelectNode.Contains(this))
                ParentPage.SelectNode.Add(this);
            foreach (var node in ParentPage.SelectNode)
            {
                if (node is MMNormalNode && ((MMNormalNode)node).Editing)
                    ((MMNormalNode)node).CopyRichTextBoxTextToClipboard();
                else
                    this.CopyNodeToPasteBoard(node.NodeModel);
            }

        }

        public void Item_Cut_Click(object sender, EventArgs e)
        {
            // Same selection handling as copy. Each node that is not being edited is copied to the
            // paste board and then removed from its parent as an undo action whose undo pastes the
            // same model back under that parent.
            PasteBoard.DefaultPasteBoard().ClearNodeModel();
            if (!ParentPage.SelectNode.Contains(this))
                ParentPage.SelectNode.Add(this);
            foreach (var node in ParentPage.SelectNode)
            {
                if (node is MMNormalNode && ((MMNormalNode)node).Editing)
                {
                    ((MMNormalNode)node)?.CutRichTextBoxTextToClipboard();
                    continue;
                }
                this.CopyNodeToPasteBoard(node.NodeModel);

                //触发指令 移除
                if (node.ParentNode != null)
                {
                    // The parent is captured now because the node loses its parent link once it is
                    // removed, and both delegates must act on the same parent later.
                    MMBaseNode supNode = node.ParentNode;
                    ParentPage.UndoMG.RunAndRegisterUndoAction(() =>
                    {
                        supNode.UnpasteModel(node.NodeModel, true);
                    },
                    () =>
                    {
                        supNode.PasteModel(node.NodeModel, true);
                    });
                }
            }
        }

        public void Item_Paste_Click(object sender, EventArgs e)
        {
            if (this is MMNormalNode && ((MMNormalNode)this).Editing)
            {
                ((MMNormalNode)this).PasteRichTextBoxText();
                return;
            }
            // With nothing copied there is nothing to paste, and the node keeps its fold state.
            if (PasteBoard.DefaultPasteBoard().pasteNodeModels.Count == 0)
                return;
            // Unfolding goes through IsFold, so the node relays out and saves its fold state
            // before the paste. The paste then runs in one undo transaction, so a multi-node paste
            // undoes as a unit.
            IsFold = false;
            ParentPage.UndoMG.runActionInUndoTransaction(() =>
            {

                List<NodeModel> nodeModels = PasteBoard.DefaultPasteBoard().pasteNodeModels;
                List<NodeModel> pasteModels = new List<NodeModel>();
                if (nodeModels.Count > 0)
                {
                    foreach (var item in nodeModels)
                    {
                        bool flag = false;
                        // An entry is skipped when any of its ancestor models is also on the
                        // board, because it already travels inside that ancestor's subtree.
                        // Example: with A and its child B both on the board, only A is pasted.
                        for (var nodeModel = item.ParentNodeModel; nodeModel != null; nodeModel = nodeModel.ParentNodeModel)
                        {
                            if (nodeModels.Contains(nodeModel))
                            {
                                flag = true;
                                break;
                            }
                        }
                        if (!flag)
                        {
                            pasteModels.Add(item);
                        }
                    }

                    foreach (var item in pasteModels)
                    {
                        //对 非节点的对象：超链接  关联子图 等进行复制；
                        MapModel localMap = this.NodeModel.MapModel;

                        item.MapModel = localMap;
                        NodeRepository nodeRepository = new NodeRepository(ParentPage.DatabaseType);
                        // Each paste copies the board entry again, so repeated pastes do not share
                        // a model. For types below Label the copy takes the type one step after
                        // this node's type, capped at Normal. Example: below a node of type Normal
                        // it stays Normal.
                        NodeModel newModel = nodeRepository.CopyNodeModel(item, false);
                        if (newModel.nodeType < MMNodeType.Label)
                        {
                            newModel.nodeType = (MMNodeType)Math.Min((int)(this.NodeModel.nodeType + 1), (int)MMNodeType.Normal);

                        }

                        ParentPage.UndoMG.RunAndRegisterUndoAction(() =>
                        {
                            this.PasteModel(newModel, true);
                        },
                        () =>
                        {
                            this.UnpasteModel(newModel, true);
                        });
                    }

                }
            });
        }
        /// <summary>
        /// 跳转到关联子图
        /// </summary>
        protected void Item_GotoContentMap_Click(object sender, EventArgs e)
        {
            // The menu item's Index is used as the position in ContentMapModels, so the menu must
            // list the content maps in the same order as that list.
            if (sender is MenuItem)
            {
                MenuItem menuItem = sender as MenuItem;
                var fileModel = NodeModel.ContentMapModels[menuItem.Index];
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<GraphicsLayoutHelper.Notify.ShowPage>().Publish(fileModel.identifier);
            }
        }

        /// <summary>
        /// 添加菜单中选中的关联子图
        /// </summary>
        private void Item_AddContentMap_click(object sender, EventArgs e)
        {
            if (sender is MenuItem)
            {
                // Only a map that already has a parent file is handled. It is detached from that
                // parent, which is saved, then linked to this node as a content map and registered
                // under this node's map.
                var mapModel = (sender as MMMenuItem).AttachItem as MapModel;

                if (mapModel != null)
                {
                    if (mapModel.ParentFileModel != null)
                    {
                        MapModel oldMapModel = mapModel.ParentFileModel;
                        //移除关联
                        MapRepository mapRepository = new MapRepository(ParentPage.DatabaseType);

                        mapRepository.RemoveModel(mapModel, false, oldMapModel);

                        mapRepository.SaveToDatabase(oldMapModel);

                        MapModel parentMapModel = this.NodeModel.MapModel;

                        NodeRepository nodeRepository = new NodeRepository(ParentPage.DatabaseType);
                        //添加关联
                        nodeRepository.AddContentMapModel(mapModel, this.NodeModel);

                        mapRepository.AddSubModel(mapModel, true, parentMapModel);

                        if (this is MMNormalNode)
                        {
                            (this as MMNormalNode).ContainsChildMap = true;
                        }

                    }
                }
            }
        }

        private void Item_CreateImageNode_Click(object sender, EventArgs e)
        {
            //埋点统计
            EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<Infrastucture.EventNames.TrackMessageEvent>().Publish(LANVOTRA.Business.Enum.EventType.Event_Cteate_ImageNode_ClickBtn);
            //按钮点击
            EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<Infrastucture.EventNames.TrackMessageEvent>().Publish(LANVOTRA.Business.Enum.EventType.Event_Create_Node_ClickBtn);
            // Two tracking events are published before the dialog opens, even if it is cancelled.
            // The node unfolds first so the new image child is visible, and CanSaveImage is true
            // only while the canvas adds the image node.
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.FilterIndex = 0;
            openFileDialog.Filter += "图片文件(*.png)|*png";
            openFileDialog.Filter += "|图像文件(*.jpg)|*.jpg";
            openFileDialog.Filter += "|图像文件(*.jpeg)|*.jpeg";
            openFileDialog.Filter += "|图像文件(*.bmp)|*.bmp";
            openFileDialog.RestoreDirectory = true;
            if (DialogResult.OK == openFileDialog.ShowDialog())
            {
                CanSaveImage = true;
                if (this.IsFold)
                    this.IsFold = false;
                ParentPage.AddImageNodeControl(this, openFileDialog.FileName);
                //隐藏子节点长虚线框
                this.HideAllNodeClickBorder();
                CanSaveImage = false;
                this.ParentPage.Refresh();
            }
        }
        /// <summary>
        /// 重新选择图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Item_ReSelectImage_Click(object sender, EventArgs e)
        {
            // This handler expects an image node. Any exception, including a cast failure on
            // another node type or a missing current image, is swallowed.
            try
            {
                OpenFileDialog openFileDialog = new OpenFileDialog();
                openFileDialog.FilterIndex = 0;
                openFileDialog.Filter += "图片文件(*.png)|*png";
                openFileDialog.Filter += "|图像文件(*.jpg)|*.jpg";
                openFileDialog.Filter += "|图像文件(*.jpeg)|*.jpeg";
                openFileDialog.Filter += "|图像文件(*.bmp)|*.bmp";
                openFileDialog.RestoreDirectory = true;
                if (DialogResult.OK == openFileDialog.ShowDialog())
                {
                    CanSaveImage = true;
                    (this as MMImageNode).IsReLoadImage = true;
                    MMImageNode currImageNode = (MMImageNode)this;
                    // The old bitmap is disposed and cleared before the new file loads. The
                    // model's stored size is then taken from the image control after
                    // LoadImageFromPath has sized it, and saved before relayout.
                    currImageNode.ImageCtrl.BackgroundImage.Dispose();
                    currImageNode.ImageCtrl.BackgroundImage = null;
                    currImageNode.ImageCtrl.Anchor = AnchorStyles.None;
                    currImageNode.LoadImageFromPath(openFileDialog.FileName);
                    currImageNode.NodeModel.imageSize = new KeyValuePair<int, int>(currImageNode.ImageCtrl.Width, currImageNode.ImageCtrl.Height);

                    NodeRepository nodeRepository = new NodeRepository(ParentPage.DatabaseType);
                    nodeRepository.SaveToDatabase(currImageNode.NodeModel);

                    ParentPage.RefreshLayout();
                    ParentPage.DrawConnectPaths();
                    CanSaveImage = false;
                }
            }
            catch (Exception)
            {
            }


        }
        private void Item_CreateParentNode_Click(object sender, EventArgs e)
        {
            //- 创建父节点
        }
        /// <summary>
        /// 插入公式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Item_InsertFormulaItem_Click(object sender, EventArgs e)
        {
            // Opens the formula form for this node; the form's returned data reaches the node
            // through InsertFormula.
            var formulaWebForm = FormulaWebForm.GetInstance(this);
            formulaWebForm.ShowOut();
        }

        /// <summary>
        /// - 添加子节点按钮点击
        /// </summary>
        protected void AddNormalNodeBtn_MouseClick(object sender, MouseEventArgs e)
        {
            // Only the left button acts. IsAddNewNode is true only while the canvas creates the
            // child, and the child's type comes from getNewNodeType. Afterwards the expand button
            // is updated, click borders cleared, and the canvas scrolls this node to the centre.
            if (e.Button == MouseButtons.Left)
            {
                if (this.IsFold)
                    this.IsFold = false;
                ParentPage.IsAddNewNode = true;
                this.ParentPage.AddNewNodeControl(this.getNewNodeType(), this);

                this.CheckHasChilds();

                ParentPage.IsAddNewNode = false;

                this.HideAllNodeClickBorder();
                this.ParentPage.Refresh();
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<GraphicsLayoutHelper.Notify.ScrollNodeToPageCenter>().Publish(this);

                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<Infrastucture.EventNames.TrackMessageEvent>().Publish(LANVOTRA.Business.Enum.EventType.Event_Cteate_NormalNode_ClickBtn);
            }
        }

        /// <summary>
        /// - 添加文本子节点按钮点击
        /// </summary>
        protected void AddNoteNodeBtn_MouseClick(object sender, MouseEventArgs e)
        {
            // Same flow as adding a normal child, but the child is always a label and no
            // scroll-to-centre event is published.
            if (e.Button == MouseButtons.Left)
            {
                if (this.IsFold)
                    this.IsFold = false;

                ParentPage.IsAddNewNode = true;
                this.ParentPage.AddNewNodeControl(MMNodeType.Label, this);

                this.CheckHasChilds();

                ParentPage.IsAddNewNode = false;
                this.HideAllNodeClickBorder();
                this.ParentPage.Refresh();



                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<Infrastucture.EventNames.TrackMessageEvent>().Publish(LANVOTRA.Business.Enum.EventType.Event_Create_LableNode_ClickBtn);
            }
        }

        protected void MMNodeControl_MouseMove(object sender, MouseEventArgs e)
        {
            // Any mouse move over the node makes it the only node showing add buttons, with a
            // hover border.
            ShowAddNodeHelper();
        }

        /// <summary>
        /// 复制指令操作
        /// </summary>
        private void PasteModel(NodeModel newModel, bool fresh)
        {
            // The canvas' static layout flag is off while models and controls change, and on again
            // before the optional refresh, so the intermediate steps do not trigger layouts.
            GraphCanvas.EnbaleReflushLayout = false;  //关闭  去掉滚动条
            MapModel parentMap = this.NodeModel.MapModel;

            // The whole pasted subtree joins this map, also when it was copied from another map.
            newModel.GetAllNodes().ForEach(n => { n.MapModel = parentMap; n.mapIdentifier = this.NodeModel.mapIdentifier; });
            NodeRepository nodeRepository = new NodeRepository(ParentPage.DatabaseType);
            MapRepository mapRepository = new MapRepository(ParentPage.DatabaseType);

            // The model is appended under this node's model, with no index. Any child maps found
            // in the pasted subtree are registered under this map, moved into its workspace,
            // saved, and announced so their pages load.
            nodeRepository.AddSubModel(newModel, null, false, this.NodeModel);
            List<MapModel> addChildMaps = nodeRepository.GetAllChildMapModels(newModel);
            foreach (var map in addChildMaps)
            {
                mapRepository.AddSubModel(map, false, parentMap);
                map.workSpaceIdentifier = parentMap.workSpaceIdentifier;
                map.WorkSpaceModel = parentMap.WorkSpaceModel;

                mapRepository.SaveData(map);
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<GraphicsLayoutHelper.Notify.LoadPageByMapModel>().Publish(new List<object> { map, true });
            }


            // Controls are created only after the model is attached, so LoadNodeControl can build
            // them from the complete subtree.
            ParentPage.LoadNodeControl(newModel, this);
            ParentPage.RefreshPageCtrlOrgInfo();

            // The parent map is written only when child maps were added to it.
            if (addChildMaps.Count != 0)
            {

                mapRepository.SaveToDatabase(parentMap);
            }

            nodeRepository.SaveData(newModel);
            GraphCanvas.EnbaleReflushLayout = true;  //开启  去掉滚动条
            // With fresh set, this node's model is saved and the canvas relays out and redraws
            // lines; the undoable paste and cut actions always pass true.
            if (fresh)
            {
                nodeRepository.SaveToDatabase(this.NodeModel);
                ParentPage.RefreshLayout();
                ParentPage.DrawConnectPaths();
            }
        }

        /// <summary>
        /// 剪切指令操作
        /// </summary>
        private void UnpasteModel(NodeModel newModel, bool fresh)
        {
            // Child maps in the removed subtree are detached from the map the model belongs to,
            // which may differ from the map of this node's model that the refresh below saves.
            GraphCanvas.EnbaleReflushLayout = false;  //关闭  去掉滚动条
            NodeRepository nodeRepository = new NodeRepository(ParentPage.DatabaseType);
            MapRepository mapRepository = new MapRepository(ParentPage.DatabaseType);
            //子图移除
            List<MapModel> addChildMaps = nodeRepository.GetAllChildMapModels(newModel);
            MapModel parentMap = newModel.MapModel;

            foreach (var map in addChildMaps)
            {
                mapRepository.DeleteSubModel(map, false, false, parentMap);
            }

            // The control is removed before the model is deleted, while newModel.ParentNodeModel
            // still gives the parent that Delete needs.
            ParentPage.RemoveNode(newModel.identifier);
            nodeRepository.Delete(newModel.ParentNodeModel, newModel);
            mapRepository.SaveData(parentMap);
            GraphCanvas.EnbaleReflushLayout = true;  //开启  去掉滚动条
            if (fresh)
            {
                nodeRepository.SaveToDatabase(this.NodeModel);
                ParentPage.RefreshLayout();
                ParentPage.DrawConnectPaths();
            }
        }

        private void CopyNodeToPasteBoard(NodeModel baseNode)
        {
            NodeRepository nodeRepository = new NodeRepository(ParentPage.DatabaseType);
            // The board receives the model returned by CopyNodeModel, one per call. Copy and cut
            // clear the board once and then call this for each selected node.
            NodeModel newModel = nodeRepository.CopyNodeModel(baseNode, false);
            List<NodeModel> pasteModels = new List<NodeModel>();
            pasteModels.Add(newModel);
            PasteBoard.DefaultPasteBoard().AddNodeModels(pasteModels);
        }

        /// <summary>
        /// 显示删除提示窗口
        /// </summary>
        private bool ShowDeleteNodeTipForm()
        {
            // When the tip is enabled a modal prompt opens above the node. The Enable value in the
            // dialog is stored in PageMgr and the configuration whether the user confirms or
            // cancels. Only OK returns true; with the tip disabled the delete proceeds without
            // asking.
            if (PageMgr.IsDeleteNodeTipEnable)
            {
                DeleteNodeControlTipForm tipForm = new DeleteNodeControlTipForm();
                tipForm.Location = GetDeleteNodeTipFormShowPos(tipForm.Size);
                if (tipForm.ShowDialog() == DialogResult.OK)
                {
                    PageMgr.IsDeleteNodeTipEnable = tipForm.Enable;
                    Common.ConfigHelper.UpdateIsShowDeleteTipForm(tipForm.Enable);
                    return true;
                }
                else
                {
                    PageMgr.IsDeleteNodeTipEnable = tipForm.Enable;
                    Common.ConfigHelper.UpdateIsShowDeleteTipForm(tipForm.Enable);
                    return false;
                }
            }
            else
                return true;
        }

        /// <summary>
        /// 获取弹窗位置
        /// </summary>
        private Point GetDeleteNodeTipFormShowPos(Size tipFormSize)
        {
            // The form is centred over the node and placed 10 pixels above it, then converted to
            // screen coordinates through the canvas. Example: Left 200, Width 100, Top 400 and a
            // 300 by 150 form give (100, 240) on the canvas.
            var newFormLeft = this.Left + (this.Width - tipFormSize.Width) / 2;
            var newFormTop = this.Top - 10 - tipFormSize.Height;
            var newPoint = new Point(newFormLeft, newFormTop);
            return this.ParentPage.PointToScreen(newPoint);
        }

        #region 皮肤设置部分
        /// <summary>
        /// 返回皮肤颜色
        /// </summary>
        /// <param name="skinModel"></param>
        /// <returns></returns>
        protected List<Color> GetSkinColors(SkinModel skinModel)
        {
            // Colors are returned in the order border, back, text. Label nodes use the label
            // colors at any level; otherwise level 0 is root, level 1 is main, and level 2 and
            // deeper are normal.
            List<Color> list = new List<Color>();
            if (Type == MMNodeType.Label)
            {
                list.Add(skinModel.labelNodeBorderColor);
                list.Add(skinModel.labelNodeBackColor);
                list.Add(skinModel.labelNodeTextColor);
            }
            else
            {
                switch (Level)
                {
                    case 0:
                        list.Add(skinModel.rootNodeBorderColor);
                        list.Add(skinModel.rootNodeBackColor);
                        list.Add(skinModel.rootNodeTextColor);
                        break;
                    case 1:
                        list.Add(skinModel.mainNodeBorderColor);
                        list.Add(skinModel.mainNodeBackColor);
                        list.Add(skinModel.mainNodeTextColor);
                        break;
                    case 2:
                        list.Add(skinModel.normalNodeBorderColor);
                        list.Add(skinModel.normalNodeBackColor);
                        list.Add(skinModel.normalNodeTextColor);
                        break;
                    default:
                        list.Add(skinModel.normalNodeBorderColor);
                        list.Add(skinModel.normalNodeBackColor);
                        list.Add(skinModel.normalNodeTextColor);
                        break;
                }
            }
            return list;
        }

        /// <summary>
        /// 递归设置皮肤
        /// </summary>
        /// <param name="skinModel"></param>
        /// <param name="orgLayoutType"></param>
        public void SetSkinAttribute(SkinModel skinModel,string orgLayoutType)
        {
            // When the current layout has no custom width but the previous one has, the old width
            // is copied under the new layout name. Example: widths {"A": 200} with current layout
            // "B" become {"A": 200, "B": 200}.
            string layoutType = this.ParentPage.GetLayoutName();
            if (!this.NodeModel.customContentWidth.ContainsKey(layoutType)
                && this.NodeModel.customContentWidth.ContainsKey(orgLayoutType))
            {
                this.NodeModel.customContentWidth.Add(layoutType, this.NodeModel.customContentWidth[orgLayoutType]);
            }
            SetSkinFont();
            if (Type == MMNodeType.Label)
            {
                // Label nodes return here, so this recursive pass does not visit children below a
                // label.
                SetSkinAttribute(skinModel.labelNodeBorderColor, skinModel.labelNodeBackColor, skinModel.labelNodeTextColor);
                return;
            }
            else
            {
                switch (Level)
                {
                    case 0:
                        SetSkinAttribute(skinModel.rootNodeBorderColor, skinModel.rootNodeBackColor, skinModel.rootNodeTextColor);
                        break;
                    case 1:
                        SetSkinAttribute(skinModel.mainNodeBorderColor, skinModel.mainNodeBackColor, skinModel.mainNodeTextColor);
                        break;
                    case 2:
                        SetSkinAttribute(skinModel.normalNodeBorderColor, skinModel.normalNodeBackColor, skinModel.normalNodeTextColor);
                        break;
                    default:
                        SetSkinAttribute(skinModel.normalNodeBorderColor, skinModel.normalNodeBackColor, skinModel.normalNodeTextColor);
                        break;
                }
            }
            // Every other node passes the same skin and previous layout name down to all its
            // children, folded or not.
            if (Childs != null && Childs.Count > 0)
            {
                foreach (var child in Childs)
                {
                    child.SetSkinAttribute(skinModel, orgLayoutType);
                }
            }

        }

        /// <summary>
        /// 设置字体 皮肤
        /// </summary>
        private void SetSkinFont()
        {
            // Only normal nodes get a font; other node types keep their own.
            if (this is MMNormalNode)
            {
                // SetupFont stores the skin font in the model and shows it scaled by the page's
                // zoom.
                ((MMNormalNode)this).SetupFont(GetSkinFont());
            }

        }
        /// <summary>
        /// 获取属性皮肤 字体
        /// </summary>
        /// <returns></returns>
        private Font GetSkinFont()
        {

            // The font family is fixed; only the size depends on level and type.
            string fontName = "宋体";
            float fontSize = 0f;
            // Level 0 uses the root size, level 1 the main size, and level 2 and deeper the normal
            // size, unscaled: the zoom is applied when the font is shown.
            switch (Level)
            {
                case 0:
                    fontSize = ParentPage.LayoutHelper.RootFontSize;
                    break;
                case 1:
                    fontSize = ParentPage.LayoutHelper.MainFontSize;
                    break;
                case 2:
                    fontSize = ParentPage.LayoutHelper.NormalFontSize;
                    break;
                default:
                    fontSize = ParentPage.LayoutHelper.NormalFontSize;
                    break;
            }
            if (Type == MMNodeType.Label)
            {
                // Label text is 2 points smaller than its level's size. Example: NormalFontSize 12
                // gives 12, or 10 for a label.
                fontSize -= 2;
            }
            return new Font(fontName, fontSize, FontStyle.Regular);

        }

        /// <summary>
        /// 设置属性皮肤
        /// </summary>
        private void SetSkinAttribute(Color borderColor, Color backColor, Color textColor)
        {
            // Only normal nodes are recolored. Redraw is held off while the text and border colors
            // change and is enabled again before the background color is set. The model's own
            // colors are then cleared through the repository.
            if (this is MMNormalNode)
            {
                MMNormalNode node = (MMNormalNode)this;
                node.BackCtrl.CanRedraw = false;
                node.TextBox.ForeColor = textColor;
                node.NodeView.ForeColor = textColor;
                node.BackCtrl.SetBorderColor(borderColor);
                node.BackCtrl.CanRedraw = true;
                node.BackCtrl.SetBackgroundColor(backColor);
                new NodeRepository(ParentPage.DatabaseType).ClearColor(NodeModel);
            }
        }
        #endregion
        /// <summary>
        /// 设置布局属性
        /// </summary>
        /// <param name="layoutType"></param>
        public void SetLayoutAttribute(PageLayoutType layoutType)
        {
            //设置
            if (Childs != null && Childs.Count > 0)
            {
                foreach (var child in Childs)
                {
                    child.SetLayoutAttribute(layoutType);
                }
            }

        }
        #region 书签部分

        /// <summary>
        /// 获取包含自身在内的所有子孙节点
        /// </summary>
        /// <returns></returns>
        public System.Collections.Generic.List<MMBaseNode> GetAllChildNodes()
        {
            // Pre-order list starting with this node; folded and hidden descendants are included.
            var nodes = new List<MMBaseNode>();
            nodes.Add(this);
            foreach (var child in Childs)
            {
                nodes.AddRange(child.GetAllChildNodes());
            }
            return nodes;
        }
        #endregion

        /// <summary>
        /// 重写释放
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // A full garbage collection runs after every node dispose.
            base.Dispose(disposing);
            GC.Collect();
        }
    }
}
