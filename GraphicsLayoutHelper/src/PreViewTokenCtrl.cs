/*
 * Thumbnail of one print page. It shows the page image zoomed on white and paints a page badge for
 * multi-page jobs, the watermark and a light gray border. A double-click opens a larger preview.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Windows.Forms;

namespace GraphicsLayoutHelper
{
    /// <summary>
    /// 打印预览令牌控件
    /// </summary>
    public partial class PreViewTokenCtrl : PictureBox
    {
        private PrintImage _printImage;
        private bool _isOnePage = false;

        private string _signWaterText;

        /// <summary>
        /// Default thumbnail size, used by MutiPrintForm's two-column layout; single-page previews
        /// are resized by the form.
        /// </summary>
        int DefWidth = 320;
        int DefHeight = 226;
        public PreViewTokenCtrl(PrintImage printImage, bool isOnePage, string signWaterText)
        {
            InitializeComponent();
            _signWaterText = signWaterText;
            _isOnePage = isOnePage;
            _printImage = printImage;
            this.BackColor = Color.White;
            this.BackgroundImage = printImage.ResImg;
            this.BackgroundImageLayout = ImageLayout.Zoom;
            this.Width = DefWidth;
            this.Height = DefHeight;
            this.PageNumber = printImage.PageNumber;

            Util.AddToolTip(this, "鼠标左键双击预览");
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            // The page badge image from PrintMgr is drawn flush top-right and disposed right
            // after, so each repaint fetches it again.
            if (!_isOnePage)
            {
                Image pageLableTmpImg = PrintMgr.GetInstance().GetPageNumberLableImgInA4(this.PageNumber);
                if (pageLableTmpImg!=null)
                {
                    int x = this.Width - pageLableTmpImg.Width;
                    int y = 0;
                    pe.Graphics.SmoothingMode = SmoothingMode.HighQuality;
                    pe.Graphics.DrawImage(pageLableTmpImg, new Point(x, y));
                    pageLableTmpImg.Dispose();
                }
                
            }
         
            if (!string.IsNullOrEmpty(_signWaterText))
            {
                Color sinFClr = Color.FromArgb(0x99, 0x99, 0x99);
                Font f = new System.Drawing.Font("微软雅黑", 8f);

                SizeF size = pe.Graphics.MeasureString(_signWaterText, f);

                // The watermark is placed 10 px from the right and 5 px from the bottom edge.
                int x = this.Width - (int)size.Width - 10;
                int y = this.Height - (int)size.Height - 5;

                using (SolidBrush brush = new SolidBrush(sinFClr))
                    pe.Graphics.DrawString(_signWaterText, f, brush, new Point(x, y));
                f.Dispose();
            }

            // Width-1 and Height-1 keep the right and bottom border lines inside the control.
            Rectangle rec = new Rectangle(0, 0, this.Width - 1, this.Height - 1);

            pe.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            using (Pen pen = new Pen(Color.LightGray, 1))
                pe.Graphics.DrawRectangle(pen, rec);

            // The base call runs last, so the Paint event handlers draw over these marks.
            base.OnPaint(pe);
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            // GetInstance receives this token, whose image the preview form can read.
            PrintPreViewForm.GetInstance(this).Show();
        }

        public int PageNumber { get; set; }

        public Image ResImage
        {
            get
            {
                // Returns the print image's bitmap, or null when the token has no print image.
                if (_printImage != null)
                {
                    return _printImage.ResImg;
                }
                return null;
            }
        }

        public MutiPrintForm PrintForm
        {
            get;
            set;
        }
    }
}
