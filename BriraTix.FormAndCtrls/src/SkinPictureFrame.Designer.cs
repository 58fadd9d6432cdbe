using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace BriraTix.FormAndCtrls
{
    /// <summary>
    /// 皮肤模板当前选中效果
    /// </summary>
    public class SkinPictureFrame : PictureBox
    {
        private int deflineWidth = 2;
        private Color deflineColor = Color.FromArgb(48, 190, 255);
        private GraphicsPath _framePath;

        public SkinPictureFrame()
        {
            this.Width = 80;
            this.Height = 60;
            initFramePath();
            setRegion();
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);

            Graphics g = pe.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            Pen pen = new Pen(deflineColor, deflineWidth);
            g.DrawPath(pen, _framePath);
            pen.Dispose();
        }

        private void initFramePath()
        {
            GraphicsPath path = new GraphicsPath();
            Point point1 = new Point(deflineWidth, deflineWidth);
            Point point2 = new Point(this.Width - deflineWidth, deflineWidth);
            Point point3 = new Point(this.Width - deflineWidth, this.Height - deflineWidth);
            Point point4 = new Point(deflineWidth, this.Height - deflineWidth);
            Point[] points = new Point[] { point1, point2, point3, point4 };

            path.AddLines(points);
            path.CloseFigure();
            _framePath = path;
        }

        private void setRegion()
        {
            GraphicsPath gp = new GraphicsPath();
            Rectangle line1 = new Rectangle(0, 0, deflineWidth + 1, this.Height - deflineWidth);
            Rectangle line2 = new Rectangle(deflineWidth + 1, 0, this.Width - deflineWidth, deflineWidth + 1);
            Rectangle line3 = new Rectangle(this.Width - deflineWidth, deflineWidth + 1, deflineWidth, this.Height - deflineWidth);
            Rectangle line4 = new Rectangle(0, this.Height - deflineWidth, this.Width - deflineWidth, deflineWidth);
            gp.AddRectangle(line1);
            gp.AddRectangle(line2);
            gp.AddRectangle(line3);
            gp.AddRectangle(line4);

            this.Region = new Region(gp);
        }


    }
}
