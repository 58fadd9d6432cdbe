/*
 * A hidden 100 by 30 label with a red caption that paints a translucent red rounded rectangle and
 * a light border behind its text. The constructor adds it to a parent on that parent's UI thread.
 * OnPaint builds a fresh brush, pen and paths on each paint and disposes them afterwards.
 */
using System.Drawing;
using System.Windows.Forms;
using InfrastuctureForm;

namespace GraphicsLayoutHelper
{
    public class NodeMoveTipLable : Label
    {
        private System.ComponentModel.IContainer components;

        public NodeMoveTipLable(Control parent)
        {
            this.InitializeComponent();
            this.Hide();
            // Adding to Controls is marshalled to the parent's UI thread when the constructor runs
            // on another thread.
            if (parent.InvokeRequired)
            {
                parent.Invoke(new MethodInvoker(() =>
                {
                    parent.Controls.Add(this);
                }));
            }
            else
            {
                parent.Controls.Add(this);
            }
            this.BackColor = Color.Transparent;
            this.AutoSize = false;
            this.Size = new System.Drawing.Size(100, 30);
            this.Text = "成为子节点";
            this.Font = new System.Drawing.Font("微软雅黑", 11F, System.Drawing.FontStyle.Regular);
            this.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.ForeColor = System.Drawing.Color.Red;
        }

        readonly Color DefBorderColor = Color.FromArgb(214, 219, 233);
        /// <summary>
        /// An alpha of 100 out of 255 lets whatever lies under the label show through the red fill.
        /// </summary>
        readonly Color DefBackColor = Color.FromArgb(100, 255, 0, 0);
        readonly int DefPenWidth = 1;

        /// <summary>
        /// Fill and border are drawn before base.OnPaint, so the caption is painted on top of them.
        /// </summary>
        protected override void OnPaint(PaintEventArgs pe)
        {
            Graphics graphics = pe.Graphics;
            graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            using (SolidBrush brush = getBrush())
            using (Pen pen = getPen())
            using (System.Drawing.Drawing2D.GraphicsPath fillPath = getFillPath(), borderPath = getBorderPath())
            {
                graphics.FillPath(brush, fillPath);
                graphics.DrawPath(pen, borderPath);
            }
            base.OnPaint(pe);
        }

        /// <summary>
        /// Builds a rounded region inset by the pen width on the left and top only. At 100 by 30 it
        /// is (1, 1, 99, 29) with radius 6.
        /// </summary>
        private void setRegion()
        {
            int x = 0 + DefPenWidth;
            int y = 0 + DefPenWidth;
            int width = this.Width - DefPenWidth;
            int height = Height - DefPenWidth;
            Rectangle cltRect = new Rectangle(x, y, width, height);
            int radius = 6;
            this.Region = new Region(GraphicsHelp.GetRoundRectanglePath(cltRect, radius));
        }

        /// <summary>
        /// At the 100 by 30 size the border rectangle is (1, 1, 98, 28). It is inset one pen width
        /// on every side, so the 1-pixel line stays inside the control.
        /// </summary>
        private System.Drawing.Drawing2D.GraphicsPath getBorderPath()
        {
            int x = 0 + DefPenWidth;
            int y = 0 + DefPenWidth;
            int width = this.Width - 2 * DefPenWidth;
            int height = this.Height - 2 * DefPenWidth;
            Rectangle cltRect = new Rectangle(x, y, width, height);
            int radius = 6;
            return GraphicsHelp.GetRoundRectanglePath(cltRect, radius);
        }

        /// <summary>
        /// The fill is inset twice as far, (2, 2, 96, 26) at the default size, so it sits just
        /// inside the border line.
        /// </summary>
        private System.Drawing.Drawing2D.GraphicsPath getFillPath()
        {
            int x = 2 * DefPenWidth;
            int y = 2 * DefPenWidth;
            int width = this.Width - 4 * DefPenWidth;
            int height = this.Height - 4 * DefPenWidth;
            Rectangle cltRect = new Rectangle(x, y, width, height);
            int radius = 6;
            return GraphicsHelp.GetRoundRectanglePath(cltRect, radius);
        }

        private Pen getPen()
        {
            return new Pen(DefBorderColor, DefPenWidth);
        }

        private SolidBrush getBrush()
        {
            return new SolidBrush(DefBackColor);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
