using System;
using System.Configuration;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
namespace GraphicsLayoutHelper
{
    public class DralaTorModelSelectBack : PictureBox
    {
        private GraphicsPath _backPath;
        private readonly Color defLineColor = Color.FromArgb(114, 178, 255);
        
        private readonly Color _lineColor;
        private readonly int _lineWidth;
        public int DefLineWidth = 2;
        public DralaTorModelSelectBack()
        {
            _lineColor = defLineColor;
            // A missing key yields null, which Convert.ToInt32 turns into 0, giving no inset and
            // a one-pixel (zero-width) stroke.
            DefLineWidth=Convert.ToInt32(ConfigurationManager.AppSettings["DefLineWidth"]);
            // The stroke width is copied after the setting is read, so it follows the configured
            // value like the inset.
            _lineWidth = DefLineWidth;

        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
            var g = pe.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            using (var pen = new Pen(_lineColor, _lineWidth))
                g.DrawPath(pen, _backPath);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // The path is rebuilt here so the border keeps tracking the client size after every
            // resize.
            initBackPath();
        }

        private void initBackPath()
        {
            var x = DefLineWidth;
            var y =DefLineWidth;
            // The border is inset on both sides, so a 100-pixel client width with an inset of 2
            // gives a 96-pixel path.
            var width = ClientRectangle.Width - DefLineWidth * 2;
            var height = ClientRectangle.Height - DefLineWidth * 2;
            _backPath = GraphicsHelp.GetRoundRectanglePath(new System.Drawing.Rectangle(x, y, width, height), 8);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            GC.Collect();
        }
    }
}
