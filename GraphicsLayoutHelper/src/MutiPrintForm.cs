/*
 * Builds a paged print preview of a mind-map canvas and prints it. When the form is first shown,
 * cutNodeTree repeatedly asks PrintMgr for the best-fitting subtree and renders it as an image. It
 * then folds that subtree away and re-lays out the canvas, loosening the accepted size ratios,
 * until the root has been cut. PrintMgr then numbers the pages. LoadData turns PrintMgr's images
 * into PreViewTokenCtrl thumbnails laid out two per row. The print button sends one page per
 * thumbnail through _printDoc, rotating wide images and adding a page number and a watermark.
 * _tipShow links the help balloon to the click, move and close handlers.
 */
using Infrastucture;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace GraphicsLayoutHelper
{
    public partial class MutiPrintForm : CCWin.CCSkinMain
    {
        #region 属性
        /// <summary>
        /// Created in the constructor by initPrintDoc; its PrintPage handler is called once per
        /// token while Print runs.
        /// </summary>
        PrintDocument _printDoc;
        /// <summary>
        /// Preview thumbnails in the order LoadData created them; the print handler indexes this
        /// list with _currPrintedCount, so it also fixes the print order.
        /// </summary>
        List<PreViewTokenCtrl> _tokens;
        /// <summary>
        /// Image of the page being printed; getPrintDirection reads it to decide whether that page
        /// is rotated.
        /// </summary>
        Image _currResImg = null;
        int _currPageNumber;
        GraphCanvas _targetPage;
        /// <summary>
        /// Index into _tokens of the next page the PrintPage handler will print.
        /// </summary>
        int _currPrintedCount;
        /// <summary>
        /// True while the help balloon is open; the move, click and closing handlers read it to
        /// reposition or close the balloon.
        /// </summary>
        bool _tipShow = false;
        /// <summary>
        /// When true, mutiCut widens the ratio window in steps of 0.05 instead of 0.01; cutNodeTree
        /// sets it only around one mutiCut call.
        /// </summary>
        bool _finCut = false;

        private string TipText = "为了打印出来的内容清晰可见，幂宝思维为您\r\n推出了智能分页打印！\r\n\r\n当内容较多时，将一个导图分成几个关联的子\r\n图，每个子图一张打印纸；另外，我们会在打\r\n印稿上标出页码关系，方便浏览与整理。";

        /// <summary>
        /// Layout spacing for the thumbnails: left and top margins, the gap between the two columns
        /// (centerSapce) and the gap between rows (inLineSapce).
        /// </summary>
        int leftSpace = 20;
        int centerSapce = 20;
        int inLineSapce = 20;
        int topSapce = 20;

        #endregion 属性

        #region 方法

        /// <summary>
        /// 对旋转后的图片进行适当裁剪
        /// </summary>
        /// <param name="width">原始宽度</param>
        /// <param name="height">原始高度</param>
        /// <param name="angle">顺时针为正值</param>
        /// <returns></returns>
        public Rectangle GetRotateRectangle(int width, int height, float angle)
        {
            // Returns the size of the bounding box of a width-by-height rectangle rotated by angle
            // degrees, anchored at the origin. Each extent is the larger of the two corner
            // projections. At 90° with 800x600, cos is about 0 and sin is 1, giving 600x800; at
            // 45° with 100x100, both give about 141. The (int) casts truncate.
            double radian = angle * Math.PI / 180;
            double cos = Math.Cos(radian);
            double sin = Math.Sin(radian);
            //只需要考虑到正弦，余弦相互变换，而且有正负的因素。新图片旋转后的宽度：
            int newWidth = (int)(Math.Max(Math.Abs(width * cos - height * sin), Math.Abs(width * cos + height * sin)));
            int newHeight = (int)(Math.Max(Math.Abs(width * sin - height * cos), Math.Abs(width * sin + height * cos)));
            return new Rectangle(0, 0, newWidth, newHeight);
        }

        //这个方法是把原图片进行旋转，而没有裁剪的功能。
        public Image GetRotateImage(Image srcImage, int angle)
        {
            // Draws srcImage onto a new bitmap sized to the rotated bounding box, rotated about
            // the bitmap's centre. The caller owns the returned bitmap; the print handler disposes
            // it after drawing. The % keeps the sign of a negative angle, and RotateTransform
            // treats it as counter-clockwise.
            angle = angle % 360;
            //原始图片（即需要旋转的图片）的宽和高
            int srcWidth = srcImage.Width;
            int srcHeight = srcImage.Height;
            //图片旋转之后实际占用的大小
            Rectangle rotateRect = GetRotateRectangle(srcWidth, srcHeight, angle);
            //确定旋转画布
            int dstWidth = rotateRect.Width; // 旋转后画布的宽
            int dstHeight = rotateRect.Height; // 旋转后画布的长
                                               //按实际需要的宽高创建位图，不留空白
            Bitmap bmp = null;
            Graphics graph = null;
            try
            {
                bmp = new Bitmap(dstWidth, dstHeight);

                //创建画布
                graph = Graphics.FromImage(bmp);
                graph.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
                #region 以画布中心点为旋转圆心
                // The transform rotates about the canvas centre: translate there, rotate, then
                // translate back.
                Point rotatePoint = new Point(dstWidth / 2, dstHeight / 2);
                graph.TranslateTransform(rotatePoint.X, rotatePoint.Y); //平移绘图表面(绘图表面向后平移，为旋转留出画布空白)
                graph.RotateTransform(angle); //延原点（绘图表面左上角）顺时针旋转绘图表面(这一步完成后，旋转后的画布应该是空的)
                graph.TranslateTransform(-rotatePoint.X, -rotatePoint.Y); //还原绘图表面的坐标原点(还原画布尺寸)
                // Centres the unrotated image on the canvas so that rotation about the centre
                // fills it. For 800x600 at 90° the canvas is 600x800, so the image is drawn at
                // (-100, 100) and rotates into place.
                Point imgPoint = new Point((dstWidth - srcWidth) / 2, (dstHeight - srcHeight) / 2); //原图片在画布中的居中位置
                graph.DrawImage(srcImage, new Rectangle(imgPoint.X, imgPoint.Y, srcWidth, srcHeight));
                #endregion            
                graph.ResetTransform(); //重置坐标变换
                graph.Save();    //保存绘图表面
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Only the Graphics is released here; the bitmap is returned to the caller.
                if (graph != null)
                    graph.Dispose();
            }
            return bmp;
        }
        public MutiPrintForm(GraphCanvas targetPage)
        {
            // initPrintDoc reads _targetPage.MapModel.name, so the page must be stored first.
            InitializeComponent();
            _targetPage = targetPage;
            _tokens = new List<PreViewTokenCtrl>();
            initPrintDoc();
            this.TopMost = false;
            // Keeps an open help balloon attached to the question icon when the form moves.
            this.LocationChanged += MutiPrintForm_LocationChanged;
        }

        void MutiPrintForm_LocationChanged(object sender, EventArgs e)
        {
            if (_tipShow)
            {
                // Anchor point is the icon's right edge at half its height, in screen coordinates,
                // matching where pictureBox_Q_MouseClick first showed it.
                Point tipPoint = pictureBox_Q.PointToScreen(new Point(pictureBox_Q.Width, pictureBox_Q.Height / 2));
                BalloonTip.GetInstace().Location = tipPoint;
            }
        }


        /// <summary>
        /// 获取指定页码对应的令牌
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public PreViewTokenCtrl GetToken(int number)
        {
            // Linear search that returns the first token with the given page number, or null when
            // none matches.
            foreach (PreViewTokenCtrl pt in _tokens)
            {
                if (pt.PageNumber == number)
                {
                    return pt;
                }
            }
            return null;
        }
        /// <summary>
        /// 加载打印图片材料
        /// </summary>
        public void LoadData()
        {
            // Reads the images produced by cutNodeTree, so this must run after cutting and before
            // PrintMgr.Clear, which is the order OnShown uses.
            List<PrintImage> pimgs = PrintMgr.GetInstance().PrintImgs;
            Cursor.Current = Cursors.WaitCursor;
            if (pimgs == null)
            {
                return;
            }
            setPageCount(pimgs.Count);
            // A single page gets one large thumbnail (658x415 at the top-left margin) without a
            // page-number badge, and skips the two-column layout.
            if (pimgs.Count == 1)
            {
                PreViewTokenCtrl pt = new PreViewTokenCtrl(pimgs[0], true, getSignWaterText());
                pt.PrintForm = this;
                pt.Location = new Point(leftSpace, topSapce);
                pt.Size = new Size(658, 415);
                panel_Main.Controls.Add(pt);
                _tokens.Add(pt);
                return;
            }
            // With several pages each token keeps its default 320x226 size, and ReflushLayout
            // places it by page number.
            foreach (PrintImage image in pimgs)
            {
                PreViewTokenCtrl pt = new PreViewTokenCtrl(image, false, getSignWaterText());
                pt.PrintForm = this;
                panel_Main.Controls.Add(pt);
                _tokens.Add(pt);
            }
            ReflushLayout();
        }

        private void setPageCount(int count)
        {
            label_PageCount.Text = string.Format("共打印{0}页", count);
        }

        /// <summary>
        /// 根据可打印纸张的大小和原始截图的长宽，等比刷新一遍layout
        /// </summary>
        public void ReflushLayout()
        {
            // Places tokens in two columns by page number. Odd pages go left and even pages right,
            // and each pair shares a row. The column and row pitch come from the first token's
            // size. With 320x226 tokens, the right column starts at 20+320+20 = 360. Page 3 is row
            // 1, so y = 20 + 1*(226+20) = 266.
            if (_tokens == null)
            {
                return;
            }
            if (_tokens.Count == 0)
            {
                return;
            }

            int leftSpace = this.leftSpace;
            int rightSpace = leftSpace + _tokens[0].Width + centerSapce;
            int topSpace = this.topSapce;

            int toggle = 0;
            int height = 0;
            int max_Y = 0;

            foreach (PreViewTokenCtrl token in _tokens)
            {
                toggle = (token.PageNumber - 1) % 2;
                height = (token.PageNumber - 1) / 2;

                int x = 0;
                int y = 0;
                if (toggle == 0)
                {
                    x = leftSpace;
                }
                else if (toggle == 1)
                {
                    x = rightSpace;
                }
                // Pages numbered 0 or 1 sit on the top row.
                if (token.PageNumber == 0 || token.PageNumber == 1)
                {
                    y = topSpace;
                }
                else
                {
                    y = topSpace + height * (token.Height + inLineSapce);
                }
                token.Location = new Point(x, y);
                // Tracks the lowest token bottom edge.
                int cal_y = token.Location.Y + token.Height;
                max_Y = max_Y > cal_y ? max_Y : cal_y;
            }

            // Moves the helper picture box to the bottom of the lowest token, so the
            // auto-scrolling panel's scroll range reaches past the last row.
            pictureBox_Helper.Location = new Point(50, max_Y);
        }

        public int TokenCount
        {
            get { return _tokens.Count; }
        }

        #endregion

        #region 事件
        private void Button_Print_MouseClick(object sender, MouseEventArgs e)
        {
            if (_tokens == null)
            {
                return;
            }
            // Print calls _printDoc_PrintPage once per page until HasMorePages is false. Setting
            // DialogResult closes the form when it was shown with ShowDialog.
            _printDoc.Print();
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// 初始化printdoc
        /// </summary>
        private void initPrintDoc()
        {
            // The PrintPage handler is attached once here; every later Print call reuses it.
            _printDoc = new System.Drawing.Printing.PrintDocument();
            _printDoc.PrintPage += _printDoc_PrintPage;
            _printDoc.DocumentName = _targetPage.MapModel.name;
            // A4 is matched by exact paper name. If the printer lists no "A4", its default paper
            // size stays. Without a printer there are no paper sizes to read.
            if (_printDoc.PrinterSettings.IsValid)
                foreach (PaperSize ps in _printDoc.PrinterSettings.PaperSizes)//获取A4纸型
                {
                    if (ps.PaperName.Equals("A4"))
                    {
                        _printDoc.DefaultPageSettings.PaperSize = ps;
                        break;
                    }
                }
            // Zero margins, so the print handler treats the page as fully usable apart from the
            // printable-area limits.
            _printDoc.DefaultPageSettings.Margins = new System.Drawing.Printing.Margins(0, 0, 0, 0);
        }

        /// <summary>
        /// 设置打印相关
        /// </summary>
        private void setPrintDoc()
        {
            _printDoc.DefaultPageSettings.Landscape = getPrintDirection();
            _printDoc.DocumentName = _targetPage.MapModel.name;
        }

        private bool getPrintDirection()
        {
            // Returns true (landscape) for a wide or square image, and false for a tall image or
            // no image.
            if (_currResImg == null)
            {
                return false;
            }
            if (_currResImg.Width >= _currResImg.Height)
            {
                return true;//横向
            }
            return false;
        }
        private void _printDoc_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
            // Handles one page per call: it picks the token at _currPrintedCount, fits its image
            // onto the page, stamps the badge and watermark, then advances the counter.
            _currResImg = _tokens[_currPrintedCount].ResImage;
            _currPageNumber = _tokens[_currPrintedCount].PageNumber;
            // A wide image is rotated 90° clockwise rather than switching the page to landscape,
            // so it runs along the long side of the paper.
            bool isRot = getPrintDirection();
            // PrintableArea and the default page graphics unit are both hundredths of an inch, so
            // these sizes are used directly as drawing coordinates. Mono leaves PrintableArea
            // empty; there the whole page (the margins are zero) is the printable area.
            RectangleF rect = e.PageSettings.PrintableArea;
            if (rect.IsEmpty)
                rect = e.PageBounds;
            int printWid = (int)rect.Width;
            int printHeight = (int)rect.Height;
            Image img = _currResImg;
            if (isRot)
            {
                img = GetRotateImage(_currResImg, 90);
            }
            Graphics g = e.Graphics;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
            if (_currResImg != null)
            {
                // Util.AdjustImageSize gives the drawn size, which is centred on the printable
                // area. If it returned 827x620 on an 827x1169 area, the image would start at y =
                // (1169-620)/2 = 274.
                Size imgSize = Util.AdjustImageSize(img.Width, img.Height, printWid, printHeight);
                g.DrawImage(img, new Rectangle((int)((printWid - imgSize.Width) / 2 + 0.5),
                    (int)((printHeight - imgSize.Height) / 2 + 0.5),
                    imgSize.Width, imgSize.Height),
                new Rectangle(0, 0, img.Width, img.Height), GraphicsUnit.Pixel);
            }
            // Only the rotated copy is disposed; the unrotated image still belongs to the token.
            if (isRot)
                img.Dispose();
            //页码
            if (_tokens.Count > 1)
            {
                Font f = new Font("微软雅黑", 9, FontStyle.Regular);
                string pageNumText = "页码 " + _currPageNumber;
                SizeF size = g.MeasureString(pageNumText, f);
                int x = printWid - (int)size.Width - 10;
                int y = 0;
                printPageNumber(g, new Point(x, y), pageNumText, f, size);
                f.Dispose();
            }

            // The watermark goes on every page, including single-page prints.
            drawStudentSign(g, getSignWaterText(), printWid, printHeight);

            // After the last token the counter exceeds Count-1, which ends the job. With 3 tokens,
            // the third call raises it to 3 and sets HasMorePages to false.
            _currPrintedCount++;
            if (_currPrintedCount > _tokens.Count - 1)
            {
                e.HasMorePages = false;
                return;
            }
            else
            {
                e.HasMorePages = true;
            }
        }

        private string getSignWaterText()
        {
            // Returns the base watermark text, extended with the author name when GetAuthorName
            // finds one. It is rebuilt on each call, so it reflects the stored user and school at
            // that time.
            string authorName = string.Empty,
                 waterText = "幂宝思维";
            authorName = GetAuthorName();
            if (!string.IsNullOrEmpty(authorName))
            {
                waterText = string.Format("幂宝思维 | 作者：{0}", authorName);
            }

            return waterText;
        }
        private void printPageNumber(Graphics g, Point location, string content, Font font, SizeF textSize)
        {
            // Draws a gray box padded 4 units left and right and 2 above and below, with white
            // text inside. Text measuring 50x17 gives a 58x21 box whose top-left corner is at
            // location.
            Color fontClr = Color.White;
            Color bgClr = Color.FromArgb(102, 102, 102);
            int horMargin = 4;
            int verMargin = 2;
            int width = horMargin * 2 + (int)textSize.Width;
            int height = (int)textSize.Height + verMargin * 2;
            Rectangle bgRec = new Rectangle(location, new Size(width, height));
            using (SolidBrush bgBrush = new SolidBrush(bgClr))
                g.FillRectangle(bgBrush, bgRec);
            int x = location.X + horMargin;
            int y = location.Y + verMargin;
            using (SolidBrush fontBrush = new SolidBrush(fontClr))
                g.DrawString(content, font, fontBrush, new Point(x, y));
        }

        /// <summary>
        /// Places the watermark at the bottom-right, 10 units in from the right edge. The format is
        /// used only for measuring; DrawString gets a point, so the text starts at (x, y). Text
        /// measuring 150x18 on an 827x1169 page is drawn at (667, 1151).
        /// </summary>
        private void drawStudentSign(Graphics g, string text, int pageWidth, int pageHeight)
        {
            Color sinFClr = Color.FromArgb(0x99, 0x99, 0x99);
            Font f = new Font("微软雅黑", 10f);

            StringFormat format = new StringFormat(StringFormatFlags.NoClip);
            format.LineAlignment = StringAlignment.Center;
            format.Alignment = StringAlignment.Center;

            SizeF size = g.MeasureString(text, f, PointF.Empty, format);

            int x = (int)(pageWidth - size.Width - 10);
            int y = (int)(pageHeight - size.Height);

            using (SolidBrush brush = new SolidBrush(sinFClr))
                g.DrawString(text, f, brush, new Point(x, y));
            f.Dispose();
            format.Dispose();
        }

        /// <summary>
        /// 获取作者签名信息
        /// </summary>
        /// <returns></returns>
        private string GetAuthorName()
        {
            // Returns the school name only when a current user and school info both exist and the
            // user's email equals the school's email; otherwise it returns an empty string.
            string authorName = string.Empty;
            Business.User currUser = Util.GetUserInfo();
            Business.User.Instance.GetUserFromFile(currUser);
            var school = Util.GetSchoolInfo();
            if (currUser != null && school != null && currUser.Email == school.email)
            {
                authorName = school.name;
            }
            return authorName;
        }

        /// <summary>
        /// 是否需要打印学技标志
        /// </summary>
        /// <returns></returns>
        private bool needStudentWater()
        {
            if (string.IsNullOrEmpty(GetAuthorName()))
            {
                return false;
            }
            return true;
        }

        public void HideWaitLabel()
        {
            Lable_Wait.Visible = false;
        }

        public void ShowWaitLable()
        {
            Lable_Wait.Visible = true;
        }
        #endregion

        #region 教育版特征
        /// <summary>
        /// Toggles the help balloon. The first click shows TipText next to the icon, and the next
        /// click closes it. _tipShow records which state is current.
        /// </summary>
        private void pictureBox_Q_MouseClick(object sender, MouseEventArgs e)
        {
            if (!_tipShow)
            {
                Point tipPoint = pictureBox_Q.PointToScreen(new Point(pictureBox_Q.Width, pictureBox_Q.Height / 2));
                BalloonTip.GetInstace().ShowAt(tipPoint.X, tipPoint.Y, "", TipText, BalloonTipIconType.None, BalloonTipExtendDirection.LeftTop);
                _tipShow = true;
            }
            else
            {
                BalloonTip.GetInstace().Close();
                _tipShow = false;
            }
        }

        #endregion  
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Closes an open balloon so it does not stay on screen after the form.
            if (_tipShow)
            {
                BalloonTip.GetInstace().Close();
            }
            base.OnClosing(e);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // All of this runs on the UI thread: the cutting step fills PrintMgr with page images,
            // and LoadData turns them into thumbnails. PrintMgr.Clear runs only after LoadData has
            // read those images.
            ShowWaitLable();
            cutNodeTree(_targetPage);//对当前页面进行分割
            LoadData();  //数据处理
            HideWaitLabel();

            //将修改前的页面节点滚动视图滚动到当前
            Infrastucture.EventAggregatorRepository.GetInstance().eventAggregator
                .GetEvent<Notify.SetCurrPageScrollPos>().Publish(_targetPage.MapModel);

            //打印完清除打印缓存内容
            PrintMgr.GetInstance().Clear();
        }

        /// <summary>
        /// Any click on the form or its panels closes an open help balloon.
        /// </summary>
        private void MutiPrintForm_MouseClick(object sender, MouseEventArgs e)
        {
            if (_tipShow)
            {
                BalloonTip.GetInstace().Close();
                _tipShow = false;
            }
        }

        private void panel_Main_MouseClick(object sender, MouseEventArgs e)
        {
            if (_tipShow)
            {
                BalloonTip.GetInstace().Close();
                _tipShow = false;
            }
        }

        private void panel_Bottom_MouseClick(object sender, MouseEventArgs e)
        {
            if (_tipShow)
            {
                BalloonTip.GetInstace().Close();
                _tipShow = false;
            }
        }
        private void button_PrintSetting_MouseClick(object sender, MouseEventArgs e)
        {
            // The dialog is bound to _printDoc, so the printer and page choices it writes into
            // _printDoc's settings apply to the next print. Its result is not checked.
            PrintDialog pd = new PrintDialog();
            pd.Document = _printDoc;
            pd.ShowDialog();
        }
        #region 分割方法

        private void cutNodeTree(GraphCanvas currPage)
        {
            // Cuts the page into printable pieces. IsOnPrint is set while cutting, and the node
            // folds are restored afterwards. Pages are numbered only once every piece exists.
            PrintMgr pMgr = PrintMgr.GetInstance();
            if (currPage == null)
            {
                return;
            }
            PrintMgr.IsOnPrint = true;
            currPage.RefreshLayout();
            // First pass: start at PrintMgr's best-fitting node and allow up to 50 rounds of ratio
            // relaxation.
            MMBaseNode mostCutNode = pMgr.GetMostFitCutNode();
            mutiCut(mostCutNode, currPage, 50);
            // Repeats until the root has been captured.
            while (!currPage.RootNode.IsCuted)
            {
                // If the remaining map is small enough relative to the page (PrintCutRatio at most
                // 1.8), the whole rest becomes one image. Otherwise another relaxation pass runs
                // with the wider steps. Starting from null makes the first cut call return false
                // at once, so the window is widened before any node is taken.
                if (currPage.RootNode.PrintCutRatio <= 1.8)//根节点占整个整个导图的比例小于1.8
                {
                    Image image = currPage.GetImage(currPage.RootNode);
                    if (image != null)
                    {
                        currPage.RootNode.IsCuted = true;
                        pMgr.AddCutedNodes(currPage.RootNode);
                    }
                    pMgr.AddPrintImg(currPage.RootNode.Id, currPage.RootNode.Level, image);
                }
                else
                {
                    _finCut = true;
                    mutiCut(null, currPage, 50);
                    _finCut = false;
                }
                // If the root is still not cut, it is cut directly, which captures it together
                // with any further nodes PrintMgr offers.
                if (!currPage.RootNode.IsCuted)
                {
                    cut(currPage.RootNode, currPage);
                }
            }
            pMgr.RecoverCutNodeFold();

            PrintMgr.IsOnPrint = false;
            currPage.RefreshLayout();
            pMgr.SetPageNumber();
            pMgr.DrawChildNodeNumbers();
        }

        private void mutiCut(MMBaseNode node, GraphCanvas currPage, int count)
        {
            // Calls cut and, while the root has not been reached, widens PrintMgr's accepted ratio
            // window, re-lays out the page and picks a new node. cut runs before the counter
            // check, so it runs up to count+1 times. In normal mode, round k uses min 0.9-0.01k
            // (floored at 0.8) and max 1.3+0.01k (capped at 1.8); round 1 gives 0.89 to 1.31.
            int mutiCutCount = 1;
            while (!cut(node, currPage) && mutiCutCount < count + 1)
            {
                if (!_finCut)
                {
                    double curMin = 0.9 - mutiCutCount * 0.01;
                    double curMax = 1.3 + mutiCutCount * 0.01;
                    curMin = curMin < 0.8 ? 0.8 : curMin;
                    curMax = curMax > 1.8 ? 1.8 : curMax;
                    PrintMgr.CutRatio_Min = curMin;
                    PrintMgr.CurRatio_Max = curMax;
                    currPage.RefreshLayout();
                    mutiCutCount++;
                    node = PrintMgr.GetInstance().GetMostFitCutNode();
                }
                else
                {
                    // With _finCut the window widens five times faster and further: min 0.9-0.05k
                    // floored at 0.5 (reached at k=8), max 1.5+0.05k capped at 1.8 (reached at
                    // k=6).
                    double curMin = 0.9 - mutiCutCount * 0.05;
                    double curMax = 1.5 + mutiCutCount * 0.05;
                    curMin = curMin < 0.5 ? 0.5 : curMin;
                    curMax = curMax > 1.8 ? 1.8 : curMax;
                    PrintMgr.CutRatio_Min = curMin;
                    PrintMgr.CurRatio_Max = curMax;
                    currPage.RefreshLayout();
                    mutiCutCount++;
                    node = PrintMgr.GetInstance().GetMostFitCutNode();
                }
            }
        }
        private bool cut(MMBaseNode node, GraphCanvas currPage)
        {
            // Follows PrintMgr's suggestions until it returns null. Each node is rendered and
            // recorded, then folded so its subtree leaves the layout before the next node is
            // picked. Returns true if a root node (level 0) was processed in this run.
            PrintMgr pMgr = PrintMgr.GetInstance();
            bool rootCuted = false;
            while (node != null)
            {
                if (node.Level == 0)
                {
                    rootCuted = true;
                }
                Image image = currPage.GetImage(node);
                if (image != null)
                {
                    node.IsCuted = true;
                    node.IsNeedCut = false;
                    pMgr.AddCutedNodes(node);
                }
                // The image is passed to PrintMgr even when GetImage returned null; only a
                // non-null image marks the node as cut.
                pMgr.AddPrintImg(node.Id, node.Level, image);
                pMgr.ClearCutNodeList();
                // Folding hides the subtree so the next RefreshLayout and best-fit search ignore
                // it. For non-root nodes the expand button is hidden and the node is registered
                // with PrintMgr.
                if (!node.IsFold)
                {
                    node.SetFold(true);
                    if (node.Level != 0)
                    {
                        node.ExpendButton.Hide();
                        pMgr.AddHidedExpendBtnNode(node);
                    }
                }
                // Layout must be refreshed before GetMostFitCutNode so the search sees the folded
                // tree.
                currPage.RefreshLayout();
                node = pMgr.GetMostFitCutNode();
            }

            return rootCuted;
        }
        #endregion
    }
}
