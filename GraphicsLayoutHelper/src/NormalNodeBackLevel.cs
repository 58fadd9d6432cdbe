/*
 * The backing control drawn behind a normal node: it paints the node's rounded background and
 * borders and, for the Student client type, turns mouse gestures into edits. A press on one of the
 * 3-pixel strips at the left or right edge starts a width resize of the node's text box. A press
 * elsewhere starts a move: a helper image follows the cursor, the node's place among its siblings
 * is updated live, and releasing over another non-Label node reparents it. MouseDown sets the mode
 * flags and start positions, MouseMove reads them, and MouseUp saves the result and clears them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

using System.Linq;
using System.Windows.Forms;
using Business.BusinessModel.Repository;
using Infrastucture;
using InfrastuctureForm;
using Notify = GraphicsLayoutHelper.Notify;
using Business.Enum;

namespace GraphicsLayoutHelper
{
    public class NormalNodeBackLevel : MMBaseNodeBackLevel
    {
        /// <summary>
        /// Width in pixels of each edge strip that starts a resize.
        /// </summary>
        private static readonly int defSideWidth = 3;

        public NormalNodeBackLevel(GraphCanvas parentPage, MMBaseNode targetNode)
        {
            this.DoubleBuffered = true;
            this.ParentPage = parentPage;
            this.CanRedraw = true;
            this._sideRects = new List<Rectangle>();
            MouseHoverBorderWidth = 2;
            MouseHoverBorderRadius = 4;
            TopCtrlBorderWidth = 1;
            TopCtrlBorderRadius = 4;
            TargetNode = targetNode;
            // Mouse handlers are attached only for the Student client type. Other clients get a
            // node that paints but ignores these gestures.
            if (TargetNode != null && TargetNode.ParentPage.ClientType == ClientType.Student)
            {
                this.MouseDown += BackControl_MouseDown;
                this.MouseMove += BackControl_MouseMove;
                this.MouseUp += BackControl_MouseUp;
                this.MouseDoubleClick += TextBoxBackLevel_MouseDoubleClick;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Removing a handler that was never added has no effect in C#, so this runs for every
            // client type.
            this.MouseDown -= BackControl_MouseDown;
            this.MouseMove -= BackControl_MouseMove;
            this.MouseUp -= BackControl_MouseUp;
            this.MouseDoubleClick -= TextBoxBackLevel_MouseDoubleClick;
            base.Dispose(disposing);
            System.GC.Collect();

        }
        /// <summary>
        /// A left double-click switches the node into editing with all its text selected and the
        /// text box focused.
        /// </summary>
        private void TextBoxBackLevel_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {

                return;
            }
            MMNormalNode node = this.TargetNode as MMNormalNode;
            node.Editing = true;
            node.TextBox.SelectAll();
            node.TextBox.Focus();
        }
        private GraphCanvas ParentPage { get; set; }

        /// <summary>
        /// The paths and side strips are cached per size, so they are rebuilt here. Painting and
        /// hit tests read only the cached values.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            this._backGroundpath = this.GetFillPath();
            this.NormalBorderPath = this.GetBorderPath();
            this.MouseHoverBorderPath = this.GetFocuBorderPath();
            this.RefreshRightSideRect();
        }

        /// <summary>
        /// Layers are painted back to front: fill, click border, normal border, then hover border,
        /// so the hover border ends up over the others. An exception is written to the console and
        /// skips the remaining layers.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            try
            {

                SolidBrush brush = new SolidBrush(NormalBackgroundColor);

                if (this._backGroundpath != null)
                {
                    e.Graphics.FillPath(brush, this._backGroundpath);
                }
                brush.Dispose();
                if (this.IsMouseClick && this.MouseHoverBorderPath != null)
                {
                    Pen pen = new Pen(MouseClickBorderColor, MouseHoverBorderWidth);
                    pen.LineJoin = LineJoin.Round;
                    pen.StartCap= LineCap.Round;
                    e.Graphics.DrawPath(pen, this.MouseHoverBorderPath);
                    pen.Dispose();
                }
                if (this.NormalBorderPath != null)
                {
                    Pen pen = new Pen(NormalBorderColor, TopCtrlBorderWidth);
                    pen.LineJoin = LineJoin.Round;
                    pen.StartCap = LineCap.Round;
                    e.Graphics.DrawPath(pen, this.NormalBorderPath);
                    pen.Dispose();
                }
                if (this.IsMouseHover && this.MouseHoverBorderPath != null)
                {
                    Pen pen = new Pen(MouseHoverBorderColor, MouseHoverBorderWidth);
                    pen.LineJoin = LineJoin.Round;
                    pen.StartCap= LineCap.Round;
                    e.Graphics.DrawPath(pen, this.MouseHoverBorderPath);
                    pen.Dispose();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Ends whichever gesture MouseDown started. It always re-shows the node and hides the move
        /// helper and tip label, then finishes a resize (checked first) or a move.
        /// </summary>
        private void BackControl_MouseUp(object sender, MouseEventArgs e)
        {
            this.TargetNode.Show();
            this.TargetNode.ParentPage.HideNodeMoveHelper();
            this.TargetNode.ParentPage.HideNodeMoveTipLable();
            NodeRepository nodeRepository = new NodeRepository(ParentPage.DatabaseType);
            if (_isMouseBorderSizeDown)
            {
                MMNormalNode node = this.TargetNode as MMNormalNode;
               
                // The width reached by dragging becomes the node's maximum text width. It is
                // stored under the page's current layout name before the node is saved and the
                // layout refreshed.
                node.TextBoxMaxWidth = node.TextBox.Width;
                nodeRepository.AddCustomContentWidth(TargetNode.ParentPage.GetLayoutName(), node.TextBoxMaxWidth, node.NodeModel);
                node.ParentPage.RefreshPageCtrlOrgInfo();
                nodeRepository.SaveToDatabase(node.NodeModel);
                _isMouseBorderSizeDown = false;
                this._isDownInLeftSideRegion = false;
                this._isDownInRightSideRegion = false;
                // Undoes the SetDrawConnectPathImage call made during the resize drag, so
                // connection lines are drawn normally again.
                node.ParentPage.ClearDrawConnectPathImage();
                node.ParentPage.RefreshLayout();
                node.OnDragBorder = false;
                return;
            }
            if (_isMouseDown)
            {
           
            this._isMouseDown = false;
            this.TargetNode.ParentPage.IsOnMoveNode = false;
            this.TargetNode.IsOnMove = false;
                // A folded node keeps its children hidden after the drag hid them.
                if (!this.TargetNode.IsFold)
                {
                    this.TargetNode.SetChildNodesVisible(true);
                }
                // Dropping onto a Label node, or onto no node, leaves the parent unchanged.
                // Otherwise the node is detached by Id, added to the drop target, and the target
                // is unfolded so the moved node is visible.
                if (_currMoveTargetNode != null && _currMoveTargetNode.Type != MMNodeType.Label)
                {
                    this.TargetNode.ParentNode.RemoveChildNode(this.TargetNode.Id);
                    _currMoveTargetNode.AddChildNode(this.TargetNode);
                    this.TargetNode.ParentPage.RefreshLayout();
                    _currMoveTargetNode.IsFold = false;
                }
                this._currMoveTargetNode = null;
            
            // HasChangeIndex is read and then cleared here, and the parent node's model is saved
            // only when it was set.
            if (this.TargetNode.HasChangeIndex)
            {

                nodeRepository.SaveToDatabase(this.TargetNode.ParentNode.NodeModel);

            }
            this.TargetNode.HasChangeIndex = false;
            this.TargetNode.ParentPage.Refresh();
            }
            
        }
        /// <summary>
        /// 改变文本框边框维度
        /// </summary>
        bool _isMouseBorderSizeDown = false;
        /// <summary>
        /// Which edge strip the resize started on; MouseDown tests the right strip first.
        /// </summary>
        bool _isDownInLeftSideRegion = false;
        bool _isDownInRightSideRegion = false;
        /// <summary>
        /// Cursor screen position at the press; every drag step computes its total offset from it.
        /// </summary>
        Point _mouseDownPos;
        /// <summary>
        /// Node location and text-box size at the start of a resize. Each move recomputes from
        /// these originals plus the total offset, so per-step errors do not accumulate.
        /// </summary>
        Point _targetNodeorPosition;
        Size _textBoxorSize;

        /// <summary>
        /// Only the left button starts a gesture.
        /// </summary>
        private void BackControl_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left) return;

            this.TargetNode.ShowMouseClickBorder();
            this._mouseDownPos = Cursor.Position;

            // The side strips take priority over the node body, so a press within 3 pixels of
            // either edge resizes rather than moves.
            if (this.isMouseInSideRegion(e.Location))
            {
                MMNormalNode node = this.TargetNode as MMNormalNode;
                _targetNodeorPosition = TargetNode.Location;
                _textBoxorSize = node.TextBox.Size;

                this._isMouseBorderSizeDown = true;
                node.OnDragBorder = true;
                Cursor.Current = Cursors.SizeWE;



                if (this.isMouseInRightSideRegion(e.Location))
                {
                    _isDownInRightSideRegion = true;
                }
                else if (this.isMouseInLeftSideRegion(e.Location))
                {
                    _isDownInLeftSideRegion = true;
                }

            }

            else
            {
                this._isMouseDown = true;
                _isFirstDragMove = true;
                // The level 0 node gets no move helper. MouseMove also returns early for it, so it
                // cannot be dragged.
                if (this.TargetNode.Level != 0)
                {
                    this.TargetNode.ParentPage.InitNodeMoveHelper(this.TargetNode);
                }
                // Stores the press offset inside this control, the helper's starting location and
                // the node's starting location. MouseMove uses them to place the helper and to
                // work out insertion indexes.
                _mouseDownPosInBack = e.Location;
               _movePictureBoxOrPos = this.TargetNode.ParentPage.MoveHelper.Location;
               _nodeSourcePosition = this.TargetNode.Location;


                this._orgFold = this.TargetNode.IsFold;
            }
        }

        Point _currMouseScreenPos;
        bool _isFirstDragMove;
        MMBaseNode _currMoveTargetNode;
        /// <summary>
        /// Runs on every move, pressed or not. It calls ShowAddNodeHelper and sets the resize
        /// cursor over the edge strips, then acts on whichever drag mode MouseDown set.
        /// </summary>
        private void BackControl_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {

                this._currMouseScreenPos = Cursor.Position;
                this.TargetNode.ShowAddNodeHelper();
                MMNormalNode node = this.TargetNode as MMNormalNode;
                if (this.isMouseInSideRegion(e.Location))
                {
                    Cursor.Current = Cursors.SizeWE;
                }
                if (this._isMouseBorderSizeDown)
                {
                    this.TargetNode.BringToFront();
                    TargetNode.ParentPage.CanReDraw = false;
                    TargetNode.ParentPage.SetDrawConnectPathImage();
               
                    // Total horizontal offset since the press, in screen pixels.
                    int xMove =  _currMouseScreenPos.X - _mouseDownPos.X;

                    int newWidth = 0;
                    int newMaxWidth = 0;
                    // Left-edge drag: with an original width of 200 at X 50, moving 30 pixels left
                    // gives xMove -30, width 230 and X 20, so the right edge stays where it was. A
                    // right-edge drag moves only the right edge: xMove 40 gives width 240.
                    if(_isDownInLeftSideRegion)
                    {
                        //位置左移，宽度增加

                        newWidth = _textBoxorSize.Width - xMove;
                        TargetNode.Location = new Point(_targetNodeorPosition.X + xMove, _targetNodeorPosition.Y);
                    }
                    else if(_isDownInRightSideRegion)
                    {
                        //位置不变，宽度增加
                       
                        newWidth = _textBoxorSize.Width + xMove;

                    }
                    node.TextBoxMaxWidth = newMaxWidth;
                    // Widths below TextBoxMinWidth are raised to it; with a minimum of 60, a
                    // computed width of 40 becomes 60.
                    node.TextBox.Width = newWidth < node.TextBoxMinWidth ? node.TextBoxMinWidth : newWidth;
                }
                else if (this._isMouseDown)
                {
                    if (this.TargetNode.Level == 0) return;
                    int xMove = _currMouseScreenPos.X - _mouseDownPos.X;
                    int yMove = _currMouseScreenPos.Y - _mouseDownPos.Y;
                    // The helper follows the cursor, offset from its own starting point by the
                    // same total amount.
                    this.TargetNode.ParentPage.MoveHelper.Location = new Point(_movePictureBoxOrPos.X + xMove, _movePictureBoxOrPos.Y + yMove);

                    this.TargetNode.ParentPage.MoveHelper.BringToFront();
                    // Movements of 5 pixels or less on both axes leave the node in place, so a
                    // click with small jitter does not start a drag. An offset of (3, 4) does
                    // nothing here, while (6, 0) hides the node and shows the helper.
                    if (Math.Abs(xMove) > 5 || Math.Abs(yMove) > 5)
                    {
                       
                        Cursor.Current = Cursors.SizeAll;
                        this.TargetNode.Hide();
                        this.TargetNode.ParentPage.MoveHelper.Show();
                        this.TargetNode.IsOnMove = true;
                        this.TargetNode.ParentPage.IsOnMoveNode = true;

                        // _isFirstDragMove, set on mouse down, makes the child hiding and relayout run once
                        // per drag.
                        if (_isFirstDragMove)
                        {
                            //如果此时拖动节点下面有子节点，就把node的子节点隐藏
                            this.TargetNode.SetChildNodesVisible(false);
                            this.TargetNode.ParentPage.RefreshLayout();
                            this.TargetNode.ParentPage.DrawConnectPaths();
                            _isFirstDragMove = false;
                        }
                    }

                    // The helper's location plus the press offset inside this control gives the
                    // point under the cursor in the helper's coordinates. It is used for both the
                    // drop-target lookup and the insertion-index lookup.
                    Point node_middlePoint = new Point(this.TargetNode.ParentPage.MoveHelper.Location.X + _mouseDownPosInBack.X, this.TargetNode.ParentPage.MoveHelper.Location.Y + _mouseDownPosInBack.Y);
                    //检测有没有可以插入的父节点，并判断子节点的位置
                    this._currMoveTargetNode = this.TargetNode.SelectMoveTargetNode(node_middlePoint);

                    // The tip label appears only over a non-Label drop target; a Label target
                    // neither shows nor hides it.
                    if (_currMoveTargetNode != null)
                    {
                        if (_currMoveTargetNode.Type != MMNodeType.Label)
                        {
                            this.TargetNode.ParentPage.ShowNodeMoveTipLable(_currMoveTargetNode);
                        }
                    }
                    else
                    {
                        this.TargetNode.ParentPage.HideNodeMoveTipLable();
                    }
                    try
                    {

                        // -1 means the dragged node is not in that side's child list.
                        int leftIndex = -1;
                        int rightIndex = -1;
                        if (this.TargetNode.ParentNode.LeftChilds != null)
                        {
                            if (this.TargetNode.ParentNode.LeftChilds.Contains(this.TargetNode))
                                leftIndex = this.TargetNode.ParentNode.LeftChilds.IndexOf(this.TargetNode);
                        }
                        if (this.TargetNode.ParentNode.RightChilds != null)
                        {
                            if (this.TargetNode.ParentNode.RightChilds.Contains(this.TargetNode))
                                rightIndex = this.TargetNode.ParentNode.RightChilds.IndexOf(this.TargetNode);
                        }
                        // targetIndex is the node's current position in its parent: its index on
                        // the left side, its index on the right side, and its index in the whole
                        // child list.
                        Business.BusinessModel.Model.NodeIndex targetIndex = new Business.BusinessModel.Model.NodeIndex(leftIndex, rightIndex,
                            this.TargetNode.ParentNode.Childs.IndexOf(this.TargetNode));
                        Business.BusinessModel.Model.NodeIndex nodeIndex = this.TargetNode.ParentPage.LayoutHelper.GetNodeInsertIndexWithMousePosition(this.TargetNode, node_middlePoint, this._nodeSourcePosition);
                        // A null result ends this move step without reordering.
                        if (nodeIndex == null)
                        {
                            return;
                        }
                        // Reorders only when the layout helper returns a non-negative total index
                        // that differs from the current position in any of the three indexes.
                        // Repeated moves over the same slot therefore do nothing.
                        if (nodeIndex.TotalIndex >= 0)
                        {
                            if (nodeIndex.TotalIndex != targetIndex.TotalIndex || nodeIndex.LeftIndex != targetIndex.LeftIndex ||
                                nodeIndex.RightIndex != targetIndex.RightIndex)
                            {
                                // Invoke runs the reorder synchronously on this control's UI
                                // thread. _nodeSourcePosition is then set to the node's new
                                // location, so the next insertion lookup is measured from there.
                                this.Invoke(new EventHandler(delegate (object o, EventArgs eh)
                                {

                                    this.TargetNode.MoveToParentNode(this.TargetNode.ParentNode, nodeIndex);
                                    this.TargetNode.ParentPage.RefreshPartLayout(this.TargetNode.ParentNode);
                                    this._nodeSourcePosition = this.TargetNode.Location;
                                    this.TargetNode.ParentPage.Refresh();
                                }));

                            }
                        }



                    } catch (Exception ex)
                    {
                        System.Console.WriteLine(ex.ToString());
                    }
                }

            } catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Index 1 is the left strip and index 0 the right, matching the order RefreshRightSideRect
        /// adds them. Before the first size change the list is empty, and both checks return false.
        /// </summary>
        private bool isMouseInLeftSideRegion(Point p)
        {
            if (this._sideRects.Count != 2) return false;
            return this._sideRects[1].Contains(p);
        }

        private bool isMouseInRightSideRegion(Point p)
        {
            if (this._sideRects.Count != 2) return false;
            return this._sideRects[0].Contains(p);
        }
        private bool isMouseInSideRegion(Point p)
        {
            foreach (Rectangle r in _sideRects)
            {
                if (r.Contains(p)) return true;
            }
            return false;

        }

        /// <summary>
        /// Always invalidates, unlike ShowMouseHoverBorder.
        /// </summary>
        public override void ShowMouseClickBorder(bool value)
        {
            this.IsMouseClick = value;

            this.Invalidate();
        }
        /// <summary>
        /// Ignored outside the Student client type, and repaints only when the hover state actually
        /// changes.
        /// </summary>
        public override void ShowMouseHoverBorder(bool value)
        {
            if (ParentPage.ClientType != ClientType.Student) return;
            if (this.IsMouseHover != value)
            {
                this.IsMouseHover = value;

                this.Invalidate();
            }
        }

        /// <summary>
        /// A rounded rectangle covering the whole control, with a radius one larger than
        /// GetRadius().
        /// </summary>
        public override GraphicsPath GetMovePictureClipPath()
        {


            int x = 0;
            int y = 0;
            int width = this.Width;
            int height = this.Height;
            int radius = this.GetRadius() + 1;

            return GraphicsHelp.GetRoundRectanglePath(
                new Rectangle(x, y, width, height), radius);

        }

        /// <summary>
        /// Clips the control's window to a rounded rectangle over its client area, so the area
        /// outside the rounded corners is not shown.
        /// </summary>
        public void SetRegion()
        {
            GraphicsPath path = GraphicsHelp.GetRoundRectanglePath(this.ClientRectangle, this.GetRadius());
            this.Region = new Region(path);
        }

        public void SetNodeNormalRegion()
        {
        }

        public void SetNodeFocusRegion()
        {
        }

        List<Rectangle> _sideRects;
        /// <summary>
        /// For a 120 by 40 control, the right strip is (117, 0, 3, 40) and the left strip is (0, 0,
        /// 3, 40).
        /// </summary>
        private void RefreshRightSideRect()
        {
            this._sideRects = new List<Rectangle>();
            Rectangle rightRect = new Rectangle(this.Width - defSideWidth, 0, defSideWidth, this.Height);
            Rectangle leftRect = new Rectangle(0, 0, defSideWidth, this.Height);
            this._sideRects.Add(rightRect);
            this._sideRects.Add(leftRect);
        }
        #region back


        #region MouseHover

        GraphicsPath _backGroundpath;
        /// <summary>
        /// Inset by twice the border width at the top and left, with one extra pixel taken off the
        /// far sides. With border width 1 and a 120 by 40 control this gives (2, 2, 115, 35).
        /// </summary>
        private GraphicsPath GetFillPath()
        {
            int x = 2 * this.TopCtrlBorderWidth;
            int y = 2 * this.TopCtrlBorderWidth;
            int width = this.Width - TopCtrlBorderWidth * 4 - 1;
            int height = this.Height - TopCtrlBorderWidth * 4 - 1;


            return GraphicsHelp.GetRoundRectanglePath(new Rectangle(x, y, width, height), this.GetRadius());
        }

        /// <summary>
        /// Set by a press on the node body. MouseMove moves the node only while it is true, and
        /// MouseUp clears it.
        /// </summary>
        bool _isMouseDown = false;

        #region 拖拽彼此
        bool _orgFold;
        #endregion

        System.Drawing.Point _mouseDownPosInBack;
        System.Drawing.Point _movePictureBoxOrPos;
        System.Drawing.Point _nodeSourcePosition;
        #endregion
        #endregion
    }

}
