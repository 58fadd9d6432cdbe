/*
 * An abstract WinForms panel that draws the background layer behind a node, using coordinates
 * relative to itself. It holds the node's normal, hover and click border colours, widths and
 * radii. From its own size it builds two rounded-rectangle paths: one for the node's border and
 * one for the hover effect. Their corner radius scales with the target node's page ratio. The
 * colour setters store the new value, pass a background colour on to a normal node's text box and
 * view, and repaint only when CanRedraw is set. Subclasses decide how hover and click borders are
 * shown and supply the clip path.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace GraphicsLayoutHelper
{
    /// <summary>
    /// 节点的背景类，这里的所有点都是相对于节点自己而言的。
    /// </summary>
    public abstract class MMBaseNodeBackLevel : Panel
    {
        /// <summary>
        /// Double buffering cuts flicker on repaint. The two private default colours are field
        /// initializers, so they are already set before this body copies them into the public
        /// properties.
        /// </summary>
        public MMBaseNodeBackLevel()
        {
            this.DoubleBuffered = true;
            MouseHoverBorderColor = DefouseHoverBorderColor;
            MouseClickBorderColor = DefMouseClickBorderColor;
        }

        /// <summary>
        /// 鼠标悬停时边框宽度
        /// </summary>
        public int MouseHoverBorderWidth
        {
            get;
            set;
        }

        /// <summary>
        /// 鼠标悬停时边框颜色
        /// </summary>
        public Color MouseHoverBorderColor
        {
            get;
            set;
        }

        /// <summary>
        /// 鼠标悬停时边框中心路径半径
        /// </summary>
        public int MouseHoverBorderRadius
        {
            get;
            set;
        }

        /// <summary>
        /// 节点自身边框宽度
        /// </summary>
        public int TopCtrlBorderWidth
        {
            get;
            set;
        }

        /// <summary>
        /// 节点自身边框中心路径半径
        /// </summary>
        public int TopCtrlBorderRadius
        {
            get;
            set;
        }

        /// <summary>
        /// 背景颜色
        /// </summary>
        public Color NormalBackgroundColor
        {
            get;
            set;
        }

        /// <summary>
        /// 边框颜色
        /// </summary>
        public Color NormalBorderColor
        {
            get;
            set;
        }

        /// <summary>
        /// 是否被鼠标点击
        /// </summary>
        public bool IsMouseClick
        {
            get;
            set;
        }

        /// <summary>
        /// 是否被鼠标悬停
        /// </summary>
        public bool IsMouseHover
        {
            get;
            set;
        }

        /// <summary>
        /// 节点自己本身的边框轮廓路径
        /// </summary>
        public GraphicsPath NormalBorderPath
        {
            get;
            set;
        }

        /// <summary>
        /// 鼠标悬停特效边框轮廓路径
        /// </summary>
        public GraphicsPath MouseHoverBorderPath
        {
            get;
            set;
        }

        /// <summary>
        /// 鼠标按下时特效边框颜色
        /// </summary>
        public Color MouseClickBorderColor
        {
            get;
            set;
        }

        /// <summary>
        /// 目标节点
        /// </summary>
        public MMBaseNode TargetNode
        {
            get;
            set;
        }

        /// <summary>
        /// 控制能否重绘
        /// </summary>
        public bool CanRedraw
        {
            get;
            set;
        }

        private Color DefouseHoverBorderColor = Color.FromArgb(48, 190, 255);

        private Color DefMouseClickBorderColor = Color.FromArgb(134, 95, 197);

        public abstract void ShowMouseClickBorder(bool value);

        public GraphicsPath GetBorderPath()
        {
            // Each side is inset by twice the border width, and the size shrinks by four border
            // widths plus one so the right and bottom edges stay inside the control. For example,
            // Width 100 and border 2 give x 4 and width 91, spanning 4 to 95.
            int x = 2 * TopCtrlBorderWidth;
            int y = 2 * TopCtrlBorderWidth;
            int width = this.Width - TopCtrlBorderWidth * 4 - 1;
            int height = this.Height - TopCtrlBorderWidth * 4 - 1;
            return GraphicsHelp.GetRoundRectanglePath(new Rectangle(x, y, width, height), GetRadius());
        }

        /// <summary>
        /// Subclasses supply the path used to clip a moving picture of the node.
        /// </summary>
        public abstract GraphicsPath GetMovePictureClipPath();

        public GraphicsPath GetFocuBorderPath()
        {
            // The inset is half the hover width, so a stroke centred on the path stays inside the
            // control. For example, Width 100 and hover width 4 give x 2 and width 95. An odd
            // width such as 3 truncates the inset to 1.
            int x = MouseHoverBorderWidth / 2;
            int y = MouseHoverBorderWidth / 2;
            int width = this.Width - MouseHoverBorderWidth - 1;
            int height = this.Height - MouseHoverBorderWidth - 1;
            return GraphicsHelp.GetRoundRectanglePath(new Rectangle(x, y, width, height), GetRadius());
        }

        public abstract void ShowMouseHoverBorder(bool value);

        public void SetBackgroundColor(Color c)
        {
            // The alpha channel is dropped, so the stored colour and the colour given to the
            // node's text box and view are fully opaque.
            c = Color.FromArgb(c.R, c.G, c.B);
            this.NormalBackgroundColor = c;
            if (this.TargetNode is MMNormalNode)
            {
                MMNormalNode node = this.TargetNode as MMNormalNode;
                node.TextBox.BackColor = c;
                node.NodeView.BackColor = c;
            }
            // When CanRedraw is false, the value is only stored and appears at the next paint.
            if (this.CanRedraw)
            {
                this.Invalidate();
            }
        }

        public void SetBorderColor(Color c)
        {
            NormalBorderColor = c;
            if (this.CanRedraw)
            {
                this.Invalidate();
            }
        }

        public Color GetBorderColor()
        {
            return NormalBorderColor;
        }

        public Color GetBackgroundColor()
        {
            return NormalBackgroundColor;
        }

        public Bitmap GetImage()
        {
            // Renders the panel at its current size into a new bitmap, which the caller then
            // holds.
            Bitmap image = new Bitmap(this.Width, this.Height);
            this.DrawToBitmap(image, new Rectangle(0, 0, this.Width, this.Height));
            return image;
        }
        protected int GetRadius()
        {
            // With no target node, the fixed default radius of 4 is used.
            if (TargetNode == null)
            {
                return 4;
            }
            // The radius scales with the page's RotateRatio, is truncated, and is clamped to at
            // least 1. For example, ratio 0.2 gives 0.8, then 0, then 1, while ratio 1.5 gives 6.
            int radius = (int)(4 * TargetNode.ParentPage.RotateRatio);
            radius = radius < 1 ? 1 : radius;
            return radius;
        }

        protected override void Dispose(bool disposing)
        {
            // After the base disposal, a full garbage collection is requested on every call,
            // whatever the value of disposing.
            base.Dispose(disposing);
            GC.Collect();
        }
    }
}
