/*
 * Draws a transparent overlay on an image node and, for student clients, lets the user resize the
 * node by dragging one of eight 6-pixel edge or corner bands while keeping the aspect ratio taken
 * at press time. Moving the mouse without a button held hit-tests the bands and sets the resize
 * cursor. Pressing the left button snapshots the parent node's position and size and this
 * control's height-to-width ratio. Further moves with the button held call ControlSizeMove, which
 * resizes this control, shifts the parent when a top or left edge is dragged, and resizes the
 * node's inner image. Releasing refreshes the page layout and connectors and writes the new image
 * size to the database; every size change rebuilds the border paths and the hit bands.
 */
using Business.BusinessModel;
using Business.Enum;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace GraphicsLayoutHelper
{
    /// <summary>
    /// 图片节点的背板
    /// </summary>
    public class ImageNodeBackLevel : MMBaseNodeBackLevel
    {
        /// <summary>
        /// 智能添加节点时的矩形框
        /// </summary>
        private readonly Rectangle[] _bounds;

        /// <summary>
        /// Screen position of the cursor at the latest move while the button is held; compared with
        /// _mouseDownPos to get the drag offset.
        /// </summary>
        private Point _currMousePos;

        /// <summary>
        /// 判断是否处于鼠标按下拖动状态的标志
        /// </summary>
        private bool _mouseDown;

        /// <summary>
        /// Screen position of the cursor when the left button went down; every drag offset is
        /// measured from here, not from the previous move.
        /// </summary>
        private Point _mouseDownPos;

        /// <summary>
        /// 鼠标所在方位类型
        /// </summary>
        private MousePosOnCtrl _mouseShapeType;

        /// <summary>
        /// 原始节点控件位置
        /// </summary>
        private Point _nodeOrgPos;

        /// <summary>
        /// 原始节点控件尺寸
        /// </summary>
        private Size _nodeOrgSize;

        /// <summary>
        /// 原始节点控件高宽比
        /// </summary>
        private double _xyRatio;

        /// <summary>
        /// 图片节点控件的最小高度
        /// </summary>
        private readonly int MinHeight = 60;

        /// <summary>
        /// 图片节点控件的最小宽度
        /// </summary>
        private readonly int MinWidth = 60;

        /// <summary>
        /// Mouse handlers are attached only when a target node is given and its page's client type
        /// is Student; otherwise the overlay has no resize behaviour.
        /// </summary>
        public ImageNodeBackLevel(GraphCanvas parentPage, MMBaseNode targetNode)
        {
            MouseHoverBorderWidth = 2;
            MouseHoverBorderRadius = 0;
            ParentPage = parentPage;

            //方形边框
            TopCtrlBorderWidth = 1;
            TopCtrlBorderRadius = 0;
            // One rectangle per hit band, indexed clockwise from the top-left corner: 0 top-left,
            // 1 top, 2 top-right, 3 right, 4 bottom-right, 5 bottom, 6 bottom-left, 7 left.
            _bounds = new Rectangle[8];

            TargetNode = targetNode;

            if (TargetNode != null)
            {
                if (TargetNode.ParentPage.ClientType == ClientType.Student)
                {
                    this.MouseMove += this.ImageNodeBackLevel_MouseMove;
                    this.MouseDown += this.ImageNodeBackLevel_MouseDown;
                    this.MouseUp += this.ImageNodeBackLevel_MouseUp;
                }
            }

            this.BackColor = Color.Transparent;
            // Uses the size the control has at this point; OnSizeChanged recomputes the bands
            // whenever the size changes afterwards.
            this.SetBounds();
        }

        /// <summary>
        /// 实现IDisposable接口
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Removing a handler that was never attached, as for a non-student client, has no
            // effect, so this is done unconditionally.
            this.MouseMove -= this.ImageNodeBackLevel_MouseMove;
            this.MouseDown -= this.ImageNodeBackLevel_MouseDown;
            this.MouseUp -= this.ImageNodeBackLevel_MouseUp;
            base.Dispose(disposing);
            GC.Collect();
        }


        /// <summary>
        /// 鼠标左键按下时鼠标开始拖动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImageNodeBackLevel_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // The band type was set by the last move without a button held; a press in the
                // interior keeps whichever band was hit before.
                SetCursorShape();
                // Cursor.Position is in screen coordinates, so the offset stays correct while the
                // parent moves under the cursor during a top or left drag.
                _mouseDownPos = Cursor.Position;
                _mouseDown = true;
                _nodeOrgPos = Parent.Location;
                _nodeOrgSize = Parent.Size;
                // Ratio of this control, e.g. 200 wide by 100 high gives 0.5; width-driven cases
                // multiply by it and the TOP and BOTTOM cases divide by it.
                _xyRatio = (double)Height / (double)Width;
            }
        }

        /// <summary>
        /// 鼠标移动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImageNodeBackLevel_MouseMove(object sender, MouseEventArgs e)
        {
            // Called on every move, whether or not a button is held.
            this.TargetNode.ShowAddNodeHelper();

            //鼠标处于没有按下的时候，判断鼠标的位置，修改鼠标形状
            if (!_mouseDown)
            {
                // e.Location is in this control's client coordinates, the same space as the
                // rectangles in _bounds.
                SetCursorShapeType(e.Location);
                SetCursorShape();
            }

            if (_mouseDown)
            {
                _currMousePos = Cursor.Position;
                // Hides the click border for the duration of the resize.
                ShowMouseClickBorder(false);

                ControlSizeMove();
            }
        }


        /// <summary>
        /// 鼠标左键抬起时改变图片节点大小
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImageNodeBackLevel_MouseUp(object sender, MouseEventArgs e)
        {
            // Cleared on release of any button, not only the left one; the remaining lines persist
            // the result of the drag.
            _mouseDown = false;

            var imgNode = this.Parent as MMImageNode;
            imgNode.ParentPage.RefreshPageCtrlOrgInfo();
            imgNode.ParentPage.RefreshLayout();
            imgNode.ParentPage.DrawConnectPaths();
            // Stored as (width, height) of the inner image control, which ControlSizeMove keeps 6
            // pixels smaller than this overlay in each direction.
            imgNode.NodeModel.imageSize = new KeyValuePair<int, int>(imgNode.ImageCtrl.Width, imgNode.ImageCtrl.Height);

           // A new repository is created for each save, using the page's database type.
           new Business.BusinessModel.Repository.NodeRepository(this.ParentPage.DatabaseType).SaveToDatabase(imgNode.NodeModel);
        }

        /// <summary>
        /// 尺寸改变
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Border paths and hit bands depend on Width and Height, so they are rebuilt after
            // every resize, including each step of a drag.
            this.NormalBorderPath = GetBorderPath();
            this.MouseHoverBorderPath = GetFocuBorderPath();
            this.SetBounds();
        }

        /// <summary>
        /// 控件绘制方法 重写
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                base.OnPaint(e);
                e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

                // The click border takes precedence over the hover border; both use the hover path
                // and width and differ only in colour.
                if (IsMouseClick && MouseHoverBorderPath != null)
                {
                    // The pen is recreated on each paint and disposed after it. Paint exceptions are
                    // caught and only logged, so a drawing failure never takes down the UI thread.
                    using (var pen = new Pen(MouseClickBorderColor, MouseHoverBorderWidth)
                    {
                        LineJoin = LineJoin.Round,
                        StartCap = LineCap.Round
                    })
                    {
                        e.Graphics.DrawPath(pen, MouseHoverBorderPath);
                    }
                }
                else
                {
                    if (IsMouseHover && MouseHoverBorderPath != null)
                    {
                        using (var pen = new Pen(MouseHoverBorderColor, MouseHoverBorderWidth)
                        {
                            LineJoin = LineJoin.Round,
                            StartCap = LineCap.Round
                        })
                        {
                            e.Graphics.DrawPath(pen, MouseHoverBorderPath);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }


        /// <summary>
        /// 鼠标点击状态控件样式显示
        /// </summary>
        /// <param name="value"></param>
        public override void ShowMouseClickBorder(bool value)
        {
            IsMouseClick = value;
            // Invalidate queues a repaint so OnPaint picks up the new flag.
            Invalidate();
        }

        public override GraphicsPath GetMovePictureClipPath()
        {
            var left = 0;
            var top = 0;
            var width = Width;
            var height = Height;
            var rect = new Rectangle(left, top, width, height);
            // Covers the whole client area, with corners rounded by GetRadius() plus one pixel.
            return GraphicsHelp.GetRoundRectanglePath(rect, GetRadius() + 1);
        }

        private GraphCanvas ParentPage { get; set; }

        /// <summary>
        /// 鼠标移动到控件上的效果
        /// </summary>
        /// <param name="value"></param>
        public override void ShowMouseHoverBorder(bool value)
        {
            // Hover feedback is shown only for student clients.
            if (ParentPage.ClientType == ClientType.Student)
            {
                // Repaints only when the flag actually changes, so repeated calls with the same
                // value trigger no redraw.
                if (IsMouseHover != value)
                {
                    IsMouseHover = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// 设置矩形框的位置和尺寸
        /// </summary>
        private void SetBounds()
        {
            // Each band is 6 pixels thick: corners are 6x6 squares and edges fill the span between
            // them. For a 100x80 control, ew is 88 and eh is 68, so the top band is (6,0,88,6) and
            // the bottom-right corner is (94,74,6,6).
            var tcRoundWidth = 6; // 矩形框偏移量
            var ew = this.Width - tcRoundWidth * 2;
            var eh = this.Height - tcRoundWidth * 2;
            _bounds[0] = new Rectangle(0, 0, tcRoundWidth, tcRoundWidth);
            _bounds[1] = new Rectangle(tcRoundWidth, 0, ew, tcRoundWidth);
            _bounds[2] = new Rectangle(Width - tcRoundWidth, 0, tcRoundWidth, tcRoundWidth);
            _bounds[3] = new Rectangle(Width - tcRoundWidth, tcRoundWidth, tcRoundWidth, eh);
            _bounds[4] = new Rectangle(Width - tcRoundWidth, Height - tcRoundWidth, tcRoundWidth, tcRoundWidth);
            _bounds[5] = new Rectangle(tcRoundWidth, Height - tcRoundWidth, ew, tcRoundWidth);
            _bounds[6] = new Rectangle(0, Height - tcRoundWidth, tcRoundWidth, tcRoundWidth);
            _bounds[7] = new Rectangle(0, tcRoundWidth, tcRoundWidth, eh);
        }

        /// <summary>
        /// 设置鼠标所在的位置类型
        /// </summary>
        /// <param name="p"></param>
        private void SetCursorShapeType(Point p)
        {
            if (_bounds == null || _bounds.Length != 8)
            {
                return;
            }

            // Bands are tested in index order and the first hit wins; a point in the interior
            // matches none and leaves _mouseShapeType unchanged.
            if (_bounds[0].Contains(p))
            {
                _mouseShapeType = MousePosOnCtrl.TOPLEFT;
            }
            else if (_bounds[1].Contains(p))
            {
                _mouseShapeType = MousePosOnCtrl.TOP;
            }
            else if (_bounds[2].Contains(p))
            {
                _mouseShapeType = MousePosOnCtrl.TOPRIGHT;
            }
            else if (_bounds[3].Contains(p))
            {
                _mouseShapeType = MousePosOnCtrl.RIGHT;
            }
            else if (_bounds[4].Contains(p))
            {
                _mouseShapeType = MousePosOnCtrl.BOTTOMRIGHT;
            }
            else if (_bounds[5].Contains(p))
            {
                _mouseShapeType = MousePosOnCtrl.BOTTOM;
            }
            else if (_bounds[6].Contains(p))
            {
                _mouseShapeType = MousePosOnCtrl.BOTTOMLEFT;
            }
            else if (_bounds[7].Contains(p))
            {
                _mouseShapeType = MousePosOnCtrl.LEFT;
            }
        }

        /// <summary>
        /// 根据鼠标的方位类型显示箭头的形状
        /// </summary>
        private void SetCursorShape()
        {
            // Top-left and bottom-right share one diagonal arrow, top-right and bottom-left the
            // other; edges get vertical or horizontal arrows.
            switch (_mouseShapeType)
            {
                case MousePosOnCtrl.TOPLEFT:
                    Cursor.Current = Cursors.SizeNWSE;
                    break;
                case MousePosOnCtrl.TOP:
                    Cursor.Current = Cursors.SizeNS;
                    break;
                case MousePosOnCtrl.TOPRIGHT:
                    Cursor.Current = Cursors.SizeNESW;
                    break;
                case MousePosOnCtrl.RIGHT:
                    Cursor.Current = Cursors.SizeWE;
                    break;
                case MousePosOnCtrl.BOTTOMRIGHT:
                    Cursor.Current = Cursors.SizeNWSE;
                    break;
                case MousePosOnCtrl.BOTTOM:
                    Cursor.Current = Cursors.SizeNS;
                    break;
                case MousePosOnCtrl.BOTTOMLEFT:
                    Cursor.Current = Cursors.SizeNESW;
                    break;
                case MousePosOnCtrl.LEFT:
                    Cursor.Current = Cursors.SizeWE;
                    break;
            }
        }

        /// <summary>
        /// 改变节点大小
        /// </summary>
        private void ControlSizeMove()
        {
            // Keeps the node being resized drawn above its siblings while it grows.
            Parent.BringToFront();
            // Offset from the press point in screen pixels; positive X is rightward and positive Y
            // downward.
            var xMove = _currMousePos.X - _mouseDownPos.X;
            var yMove = _currMousePos.Y - _mouseDownPos.Y;

            var w = 0;
            var h = 0;
            // Width-driven cases clamp the width to MinWidth and derive the height from _xyRatio;
            // TOP and BOTTOM clamp the height to MinHeight and derive the width. Only the driving
            // dimension is clamped, so with a ratio of 0.5 a 60-pixel width gives a 30-pixel
            // height.
            switch (_mouseShapeType)
            {
                case MousePosOnCtrl.TOPLEFT:
                    var topLeftWidth = _nodeOrgSize.Width - xMove;
                    var topLeftHeight = _nodeOrgSize.Height - yMove;

                    // Example: original 200x100 at (50,50), ratio 0.5, cursor moved 40 left: xMove
                    // is -40, width 240, height 120, Left 10, Top 50 + 100 - 120 = 30, so the
                    // bottom stays at 150. Vertical cursor motion does not change the result.
                    Width = (topLeftWidth > MinWidth) ? topLeftWidth : MinWidth;
                    Height = (int)(Width * _xyRatio);
                    // When the width is clamped the parent is not moved, so the node stops
                    // shrinking instead of sliding.
                    if (topLeftWidth > MinWidth)
                    {
                        Parent.Left = _nodeOrgPos.X + xMove;
                    }

                    // The height follows the width, so the top moves by the change from the height
                    // at press and the bottom edge stays where it was.
                    if (topLeftWidth > MinWidth)
                    {
                        Parent.Top = _nodeOrgPos.Y + (int)Math.Round(_nodeOrgSize.Width * _xyRatio) - Height;
                    }

                    w = Width;
                    h = Height;
                    break;
                case MousePosOnCtrl.TOP:
                    // Dragging the top edge up makes yMove negative and the height larger; the
                    // parent's top follows the cursor only while the height stays above MinHeight.
                    var topHeight = _nodeOrgSize.Height - yMove;

                    if (topHeight > MinHeight)
                    {
                        Parent.Top = _nodeOrgPos.Y + yMove;
                    }

                    Height = topHeight > MinHeight ? topHeight : MinHeight;
                    // Width follows the height: with ratio 0.5 a height of 120 gives a width of
                    // 240.
                    Width = (int)(Height / _xyRatio);

                    w = Width;
                    h = Height;
                    break;
                case MousePosOnCtrl.TOPRIGHT:
                    // The left edge stays put; as in TOPLEFT, the top is shifted by the height
                    // change so the bottom edge holds.
                    var topRightWidth = _nodeOrgSize.Width + xMove;
                    var topRightHeight = _nodeOrgSize.Height - yMove;

                    Width = (topRightWidth > MinWidth) ? topRightWidth : MinWidth;
                    Height = (int)(Width * _xyRatio);
                    if (topRightWidth > MinWidth)
                    {
                        Parent.Top = _nodeOrgPos.Y + (int)Math.Round(_nodeOrgSize.Width * _xyRatio) - Height;
                    }

                    w = Width;
                    h = Height;
                    break;
                case MousePosOnCtrl.RIGHT:
                    // The top-left corner stays fixed; the width follows the cursor and the height
                    // follows the width.
                    var rightWidth = _nodeOrgSize.Width + xMove;

                    Width = (rightWidth > MinWidth) ? rightWidth : MinWidth;
                    Height = (int)(Width * _xyRatio);

                    w = Width;
                    h = Height;
                    break;
                case MousePosOnCtrl.BOTTOMRIGHT:
                    var bottomRightWidth = _nodeOrgSize.Width + xMove;

                    Width = (bottomRightWidth > MinWidth) ? bottomRightWidth : MinWidth;
                    Height = (int)(Width * _xyRatio);

                    w = Width;
                    h = Height;
                    break;
                case MousePosOnCtrl.BOTTOM:
                    // The top edge stays fixed; the height follows the cursor and the width
                    // follows the height.
                    var bottomHeight = _nodeOrgSize.Height + yMove;

                    Height = bottomHeight > MinHeight ? bottomHeight : MinHeight;
                    Width = (int)(Height / _xyRatio);

                    w = Width;
                    h = Height;
                    break;
                case MousePosOnCtrl.BOTTOMLEFT:
                    // xMove is subtracted, so moving the cursor left widens the node; the parent's
                    // position is not changed in this case.
                    var bottomLeftWidth = _nodeOrgSize.Width - xMove;

                    Width = (bottomLeftWidth > MinWidth) ? bottomLeftWidth : MinWidth;
                    Height = (int)(Width * _xyRatio);

                    w = Width;
                    h = Height;
                    break;
                case MousePosOnCtrl.LEFT:
                    // Moving left widens the node and moves the parent's left edge with the
                    // cursor; the top stays, so the height changes at the bottom.
                    var leftWidth = _nodeOrgSize.Width - xMove;
                    Width = (leftWidth > MinWidth) ? leftWidth : MinWidth;
                    Height = (int)(Width * _xyRatio);
                    if (leftWidth > MinWidth)
                    {
                        Parent.Left = _nodeOrgPos.X + xMove;
                    }

                    w = Width;
                    h = Height;
                    break;
            }

            //同时改变网格容器中的图片尺寸
            var item = Parent as MMImageNode;
            // The image control is kept 6 pixels smaller than the overlay in each direction, e.g.
            // 240x120 gives 234x114; then the node re-measures itself, lays out its contents and
            // the page repaints at once.
            if (item != null)
            {
                item.ImageCtrl.Width = w - 6;
                item.ImageCtrl.Height = h - 6;
                item.MeasureNodeSize();
                item.RefreshInnerLayout();
                item.ParentPage.Refresh();
            }
        }
    }
}
