/*
 * Collects the pages of a paged print of a node tree and numbers them. Layout code feeds it page
 * images, node sizes, label positions and the cut child ids of each page through the Add methods,
 * while SetNodeCutRatio and GetMostFitCutNode choose which node to cut onto a page of its own by
 * comparing its needed size with A4. SetPageNumber then numbers the pages by level, after which
 * DrawChildNodeNumbers stamps each cut child's page number onto its parent's page. Clear undoes
 * the node state changed during cutting and empties every map, so it belongs before a new print.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using GraphicsLayoutHelper.Properties;

/// <summary>
/// 分页打印功能相关
/// </summary>
/// 请确保分页打印界面中页缩略图与实际大图显示一致
namespace GraphicsLayoutHelper {
    public class PrintMgr {
        /// <summary>
        /// Last page number handed out; getCurrPageNumber pre-increments it, so numbering starts at
        /// 1, and only Clear resets it.
        /// </summary>
        private int _pageNumber = 0;
        private List<PrintImage> _printImgs; // 用于打印
        private Dictionary<string, int> _numbers; // 页码对应map
        private Dictionary<string, Point> _lableLocations; // 页码标签坐标
        private Dictionary<string, Size> _nodeSizes; //点对应大小
        // 当前分页下由路径切割生成的节点，keys是原始界面节点，value是根节点切割分页生成的子节点
        private Dictionary<string, List<string>> _cutNodeIds;
        /// <summary>
        /// Label rectangles already placed, keyed by the id of the root whose page they sit on;
        /// overlap is checked only among labels of the same root.
        /// </summary>
        private Dictionary<string, List<Rectangle>> _labelFields;
        private List<Rectangle> _pageNumberLableRects; // 已绘制页码版位置
        /// <summary>
        /// Filled by SetNodeCutRatio with nodes whose cut ratio is in range; GetMostFitCutNode
        /// picks from it and ClearCutNodeList empties it.
        /// </summary>
        private List<MMBaseNode> _preCutNode; // 待选择的切割节点
        private List<MMBaseNode> _cutedNodes; // 已切割下的节点
        /// <summary>
        /// Nodes whose expand button was hidden for printing; Clear shows each button again.
        /// </summary>
        private List<MMBaseNode> _hidedExpendBtnNodes;

        /// <summary>
        /// A4纸宽高，用于衡量节切割分页后生成打印页面的合理性参考
        /// </summary>
        private const int A4_Width = 827;
        /// <summary>
        /// 827 x 1169 matches A4 at 100 pixels per inch (8.27 x 11.69 inches); SetNodeCutRatio
        /// swaps the two for nodes that are wider than tall.
        /// </summary>
        private const int A4_Height = 1169;
        /// <summary>
        /// 切定比例，越接近 1 时优先级越高（切割比例：节点需要的打印高、宽与 A4 纸大小的比值的较大值）
        /// </summary>
        private const double CutRatio_Optimal = 1.3;


        public static bool IsOnPrint = false;
        /// <summary>
        /// Inclusive bounds used by isFitCutRatio; they are public and static so callers can change
        /// them, and Clear puts back 0.9 and 1.5.
        /// </summary>
        public static double CutRatio_Min = 0.9;
        public static double CurRatio_Max = 1.5;

        private static PrintMgr _instance;

        /// <summary>
        /// 当前打印的序号
        /// </summary>
        private int _curNumberedPageNmuber = 0;

        /// <summary>
        /// Creates one shared instance on the first call; the constructor is public as well, so
        /// separately constructed instances keep their own state.
        /// </summary>
        public static PrintMgr GetInstance() {
            if (_instance == null) {
                _instance = new PrintMgr();
            }
            return _instance;
        }

        /// <summary>
        /// 页码标签宽高
        /// </summary>
        int DefLableWidth = 62;
        int DefLableHeight = 22;


        /// <summary>
        /// PrintImgs is set through its setter, which stores into _printImgs.
        /// </summary>
        public PrintMgr() {
            _pageNumber = 0;
            PrintImgs = new List<PrintImage>();
            _numbers = new Dictionary<string, int>();
            _preCutNode = new List<MMBaseNode>();
            _lableLocations = new Dictionary<string, Point>();
            _nodeSizes = new Dictionary<string, Size>();
            _cutNodeIds = new Dictionary<string, List<string>>();
            _cutedNodes = new List<MMBaseNode>();
            _pageNumberLableRects = new List<Rectangle>();
            _hidedExpendBtnNodes = new List<MMBaseNode>();
            _labelFields = new Dictionary<string, List<Rectangle>>();
        }

        /// <summary>
        /// 清除分页打印相关数据
        /// </summary>
        public void Clear() {
            _printImgs = new List<PrintImage>();
            _numbers = new Dictionary<string, int>();
            _preCutNode = new List<MMBaseNode>();
            _lableLocations = new Dictionary<string, Point>();
            _nodeSizes = new Dictionary<string, Size>();
            _cutNodeIds = new Dictionary<string, List<string>>();
            _labelFields = new Dictionary<string, List<Rectangle>>();
            // The tracked nodes have to be reset before their lists are replaced, otherwise
            // IsCuted and the hidden expand buttons would stay as they were set for printing.
            foreach (MMBaseNode node in _cutedNodes) {
                node.IsCuted = false;
            }
            _cutedNodes = new List<MMBaseNode>();
            foreach (MMBaseNode node in _hidedExpendBtnNodes) {
                node.ExpendButton.Show();
            }
            _hidedExpendBtnNodes = new List<MMBaseNode>();
            _pageNumberLableRects = new List<Rectangle>();
            _pageNumber = 0;

            // Restores the cut-ratio bounds in case a caller changed them.
            CutRatio_Min = 0.9;
            CurRatio_Max = 1.5;
        }

        /// <summary>
        /// Pre-increment: the first call returns 1, matching StartPageNumber, and the count keeps
        /// rising across calls until Clear.
        /// </summary>
        private int getCurrPageNumber() {
            return ++_pageNumber;
        }

        public int StartPageNumber {
            get { return 1; }
        }

        /// <summary>
        /// 需要打印的图片
        /// </summary>
        public List<PrintImage> PrintImgs {
            set { _printImgs = value; }
            get { return _printImgs; }
        }

        /// <summary>
        /// Null images are dropped, so every stored page has an image.
        /// </summary>
        public void AddPrintImg(string nodeId, int level, Image img) {
            if (img == null) {
                return;
            }
            PrintImgs.Add(new PrintImage(nodeId, level, img));
        }

        /// <summary>
        /// Empty ids are ignored; a repeated id overwrites its earlier number instead of throwing.
        /// </summary>
        public void AddPageNumber(string nodeId, int pageNumber) {
            if (string.IsNullOrEmpty(nodeId)) {
                return;
            }
            if (_numbers.ContainsKey(nodeId)) {
                _numbers[nodeId] = pageNumber;
                return;
            }
            _numbers.Add(nodeId, pageNumber);
        }

        /// <summary>
        /// Shifts the point away from labels already placed under the same root, stores it for the
        /// node (replacing an earlier one), then records the label rectangle so later labels avoid
        /// it. Recording before adjusting would make the label collide with its own rectangle.
        /// </summary>
        public void AddLablePos(string nodeId, Point pt, string rootNodeId) {
            if (string.IsNullOrEmpty(nodeId)) {
                return;
            }
            pt = adjustLablePosition(pt, rootNodeId);
            if (_lableLocations.ContainsKey(nodeId)) {
                _lableLocations[nodeId] = pt;
            } else {
                _lableLocations.Add(nodeId, pt);
            }
            addPageNumberLableRect(rootNodeId, new Rectangle(pt, new Size(DefLableWidth, DefLableHeight)));
        }

        private void addPageNumberLableRect(string rootNodeId, Rectangle rect) {
            if (_labelFields.ContainsKey(rootNodeId)) {
                _labelFields[rootNodeId].Add(rect);
            } else {
                _labelFields.Add(rootNodeId, new List<Rectangle>() { rect });
            }
        }

        /// <summary>
        /// For an unknown root a new empty list is returned, so adding to it changes no stored
        /// state.
        /// </summary>
        private List<Rectangle> getPageNumberLableRects(string rootNodeId) {
            if (_labelFields.ContainsKey(rootNodeId)) {
                return _labelFields[rootNodeId];
            }
            return new List<Rectangle>();
        }

        /// <summary>
        /// 加入页码标签时如果遇到重叠，先往右移动，无法移动再往左移动
        /// </summary>
        /// <param name="pt"></param>
        /// <returns></returns>
        private Point adjustLablePosition(Point pt, string rootNodeId) {
            // Moves the label one pixel at a time, to the right when the first overlapping label
            // starts to its left and to the left otherwise, until it overlaps none of the root's
            // labels; only X changes and the direction is fixed once. Example: a 62-wide label at
            // X 100 that overlaps one at X 80 (covering up to 142) ends at X 142.
            int posX = pt.X;
            int posY = pt.Y;
            Rectangle currRect = new Rectangle(posX, posY, DefLableWidth, DefLableHeight);
            var rects = getPageNumberLableRects(rootNodeId);
            Rectangle intersect = getIntersectRect(currRect, rects);
            if (intersect != Rectangle.Empty) {
                if (intersect.X < currRect.X) { // 重叠标签在左方，页码标签往右移动
                    while (intersect != Rectangle.Empty) {
                        posX++;
                        currRect = new Rectangle(posX, posY, DefLableWidth, DefLableHeight);
                        intersect = getIntersectRect(currRect, rects);
                    }
                } else { // 重叠标签在右方，往左
                    while (intersect != Rectangle.Empty) {
                        posX--;
                        currRect = new Rectangle(posX, posY, DefLableWidth, DefLableHeight);
                        intersect = getIntersectRect(currRect, rects);
                    }
                }
            }
            return new Point(posX, posY);
        }

        /// <summary>
        /// Returns the first listed rectangle that overlaps, or Rectangle.Empty when none does;
        /// rectangles that only touch at an edge do not count as overlapping.
        /// </summary>
        private Rectangle getIntersectRect(Rectangle currRect, List<Rectangle> allRects) {
            foreach (var rect in allRects) {
                if (rect.IntersectsWith(currRect)) {
                    return rect;
                }
            }
            return Rectangle.Empty;
        }
        /// <summary>
        /// 当前位置是否已被页码标签占用
        /// </summary>
        /// <param name="pt"></param>
        /// <returns></returns>
        private bool isLableIntersect(Point pt) {
            // Checks the point against _pageNumberLableRects, which is kept apart from the
            // per-root lists in _labelFields.
            foreach (Rectangle rect in _pageNumberLableRects) {
                if (rect.Contains(pt)) {
                    return true;
                }
            }
            return false;
        }

        public void AddHidedExpendBtnNode(MMBaseNode node) {
            _hidedExpendBtnNodes.Add(node);
        }

        /// <summary>
        /// Records a node's on-screen size so that labels drawn on cut pages can be centred over a
        /// box of the same width.
        /// </summary>
        public void AddNodeSize(string nodeId, Size size) {
            if (string.IsNullOrEmpty(nodeId)) {
                return;
            }
            if (_nodeSizes.ContainsKey(nodeId)) {
                _nodeSizes[nodeId] = size;
                return;
            }
            _nodeSizes.Add(nodeId, size);
        }

        /// <summary>
        /// Empty ids and null lists are ignored; an earlier list for the same root is replaced, and
        /// the list reference is stored as given.
        /// </summary>
        public void AddChildCutNodeIds(string rootId, List<string> childCutIds) {
            if (string.IsNullOrEmpty(rootId)) {
                return;
            }
            if (childCutIds == null) {
                return;
            }
            if (_cutNodeIds.ContainsKey(rootId)) {
                _cutNodeIds[rootId] = childCutIds;
                return;
            }
            _cutNodeIds.Add(rootId, childCutIds);
        }

        public void AddCutedNodes(MMBaseNode node) {
            _cutedNodes.Add(node);
        }

        /// <summary>
        /// 获取当前页对应切割子节点ID集合
        /// </summary>
        /// <param name="nodeId"></param>
        /// <returns></returns>
        public List<string> GetChildCutNodeIds(string nodeId) {
            // Unknown or empty ids give a new empty list, so callers can loop over the result
            // without null checks.
            if (string.IsNullOrEmpty(nodeId)) {
                return new List<string>();
            }
            if (_cutNodeIds.ContainsKey(nodeId)) {
                return _cutNodeIds[nodeId];
            }
            return new List<string>();
        }

        /// <summary>
        /// 获取页码标签位置
        /// </summary>
        /// <param name="nodeId"></param>
        /// <returns></returns>
        public Point GetLablePos(string nodeId) {
            // Unknown ids give Point.Empty (0,0), which cannot be told apart from a label really
            // placed at the origin.
            if (string.IsNullOrEmpty(nodeId)) {
                return Point.Empty;
            }
            if (_lableLocations.ContainsKey(nodeId)) {
                return _lableLocations[nodeId];
            }
            return Point.Empty;
        }

        /// <summary>
        /// 获取界面上指定节点的大小，用于在切割子节点上绘制大小相同的节点
        /// </summary>
        /// <param name="nodeId"></param>
        /// <returns></returns>
        public Size GetNodeSize(string nodeId) {
            // An unknown id gives Size.Empty, and with zero width drawPageNumber does not centre
            // the label.
            if (string.IsNullOrEmpty(nodeId)) {
                return Size.Empty;
            }
            if (_nodeSizes.ContainsKey(nodeId)) {
                return _nodeSizes[nodeId];
            }
            return Size.Empty;
        }

        /// <summary>
        /// 根据节点的需求空间与 A4 纸的大小设定切割比例
        /// 切割比例：节点需要的打印高、宽与 A4 纸大小的比值的较大值
        /// </summary>
        /// <param name="node"></param>
        public void SetNodeCutRatio(MMBaseNode node) {
            if (node == null) {
                return;
            }
            // Compares with portrait A4 unless the node is wider than tall, in which case
            // landscape is used, and keeps the larger of the two ratios. Example: a need of 1654 x
            // 1000 is wider, so it is compared with 1169 x 827: 1654/1169 ≈ 1.41 and 1000/827 ≈
            // 1.21, giving 1.41, which lies in 0.9–1.5, so the node becomes a candidate. The ratio
            // is stored on the node even when it is out of range.
            int wBase = node.LayoutPosiUtil.TotalNeedsSize.Width;
            int hBase = node.LayoutPosiUtil.TotalNeedsSize.Height;
            int w1 = A4_Width;
            int h1 = A4_Height;
            if (wBase > hBase) {
                w1 = A4_Height;
                h1 = A4_Width;
            }
            double ratioWidth = (double)wBase / (double)w1;
            double ratioHeight = (double)hBase / (double)h1;
            double cutRatio = ratioWidth > ratioHeight ? ratioWidth : ratioHeight;
            node.PrintCutRatio = cutRatio;

            if (isFitCutRatio(cutRatio)) { // 节点打印宽高与 A4 纸的宽高比合理则加入待切割队列
                _preCutNode.Add(node);
            }
        }

        /// <summary>
        /// 清空缓存的切割节点信息
        /// </summary>
        public void ClearCutNodeList() {
            // Only the candidate list is emptied; the PrintCutRatio values already set on nodes
            // remain.
            _preCutNode = new List<MMBaseNode>();
        }

        private bool isFitCutRatio(double ratio) {
            return ratio >= CutRatio_Min && ratio <= CurRatio_Max;
        }

        private double widthRatioToA4(int value) {
            return (double)value / (double)A4_Width;
        }
        private double heightRatioToA4(int value) {
            return (double)value / (double)A4_Height;
        }

        /// <summary>
        /// 取最适合的节点切割
        /// </summary>
        /// <returns></returns>
        public MMBaseNode GetMostFitCutNode() {
            // Finds the largest ratio among the candidates, and when several share it the last one
            // in the list wins. With no candidates it returns null and marks nothing.
            MMBaseNode node = null;
            double selectVal = 0;
            foreach (MMBaseNode temp in _preCutNode) {
                selectVal = selectVal > temp.PrintCutRatio ? selectVal : temp.PrintCutRatio;
            }

            foreach (MMBaseNode temp in _preCutNode) {
                if (temp.PrintCutRatio == selectVal) {
                    node = temp;
                }
            }

            if (node != null) {
                node.IsNeedCut = true;
            }
            return node;
        }

        /// <summary>
        /// 还原由于切割打印而收起的节点
        /// </summary>
        public void RecoverCutNodeFold() {
            foreach (MMBaseNode node in _cutedNodes) {
                // Folds or unfolds each cut node according to its model's hideSubNode flag.
                node.SetFold(node.NodeModel.hideSubNode);
            }
        }

        /// <summary>
        /// 获取指定分页的序号
        /// </summary>
        /// <param name="nodeId"></param>
        /// <returns></returns>
        public int GetPageNumber(string nodeId) {
            // Gives -1 for ids that were never numbered; a null id makes the dictionary lookup
            // throw.
            if (_numbers.ContainsKey(nodeId)) {
                return _numbers[nodeId];
            }
            return -1;
        }

        /// <summary>
        /// 设置分页页码
        /// </summary>
        public void SetPageNumber() {
            // Exchange sort by Level ascending so that shallower pages get lower numbers. It is
            // not stable, so pages on one level may swap places: levels 2,1,1 become 1,1,2 and are
            // numbered 1,2,3.
            for (int i = 0; i < _printImgs.Count - 1; i++) {
                for (int j = i + 1; j < _printImgs.Count; j++) {
                    if (_printImgs[j].Level < _printImgs[i].Level) {
                        PrintImage temp = _printImgs[j];
                        _printImgs[j] = _printImgs[i];
                        _printImgs[i] = temp;
                    }
                }
            }

            // Numbering continues from _pageNumber, so calling this again without Clear assigns
            // new, higher numbers.
            foreach (PrintImage printImg in _printImgs) {
                int pageNumber = getCurrPageNumber();
                printImg.PageNumber = pageNumber;
                AddPageNumber(printImg.TargetNodeId, pageNumber);
            }
        }

        /// <summary>
        /// Walks the pages in number order starting from pmg: for each page it numbers that page's
        /// cut child pages, lowest level first and, within a level, by label X from left to right,
        /// then moves to the page whose number equals the next value of _curNumberedPageNmuber. It
        /// stops once no page carries that number.
        /// </summary>
        private void setPageNumber(PrintImage pmg) {
            while (pmg != null) {
                List<string> childCutNodeIds = GetChildCutNodeIds(pmg.TargetNodeId);
                var levels = new List<int>();
                List<PrintImage> childPrintImgs = new List<PrintImage>();
                foreach (string childNodeId in childCutNodeIds) {
                    PrintImage childPrintImg = _printImgs.Find(p => p.TargetNodeId.Equals(childNodeId));
                    childPrintImgs.Add(childPrintImg);
                    if (childPrintImg != null) {
                        if (!levels.Contains(childPrintImg.Level)) {
                            levels.Add(childPrintImg.Level);
                        }
                    }
                }

                levels.Sort();
                foreach (int level in levels) {
                    List<PrintImage> pgs = new List<PrintImage>();
                    foreach (var pg in childPrintImgs) {
                        if (pg.Level == level) {
                            pgs.Add(pg);
                        }
                    }

                    // Exchange sort by label X so that pages whose labels sit further left get
                    // lower numbers.
                    for (int i = 0; i < pgs.Count - 1; i++) {
                        int belowLableX = GetLablePos(pgs[i].TargetNodeId).X;
                        for (int j = i + 1; j < pgs.Count; j++) {
                            int upLableX = GetLablePos(pgs[j].TargetNodeId).X;
                            if (belowLableX > upLableX) {
                                PrintImage temp = pgs[j];
                                pgs[j] = pgs[i];
                                pgs[i] = temp;
                            }
                        }
                    }

                    foreach (PrintImage pg in pgs) {
                        int pageNumber = getCurrPageNumber();
                        pg.PageNumber = pageNumber;
                        AddPageNumber(pg.TargetNodeId, pageNumber);
                    }
                }

                _curNumberedPageNmuber++;
                pmg = _printImgs.Find(p => p.PageNumber == _curNumberedPageNmuber);
            }
        }

        /// <summary>
        /// 在根节点切割分页后出现的子节点上绘制对应的页码
        /// </summary>
        public void DrawChildNodeNumbers() {
            // Draws onto each page image in place, one label per cut child, from positions, sizes
            // and numbers recorded earlier, so SetPageNumber has to run first; a child without a
            // number shows -1.
            foreach (PrintImage image in _printImgs) {
                string rootNodeId = image.TargetNodeId;
                List<string> childNodeIds = GetChildCutNodeIds(rootNodeId);
                using (Graphics gs = Graphics.FromImage(image.ResImg)) {
                    foreach (string childNodeId in childNodeIds) {
                        Point pos = GetLablePos(childNodeId);
                        int posX = pos.X;
                        int posY = pos.Y;
                        Size nodeSize = GetNodeSize(childNodeId);
                        drawPageNumber(gs, new Point(posX, posY), nodeSize, GetPageNumber(childNodeId));
                    }
                }
            }
        }

        /// <summary>
        /// Draws a rounded grey label with an arrow icon and the page number at the node's
        /// position, centred horizontally when the label is narrower than the node. Example: with a
        /// 10-pixel icon and 40-pixel text the width is 6*2+2+10+40+1 = 65, and over a node 105
        /// wide the label moves right by (105-65)/2 = 20.
        /// </summary>
        private void drawPageNumber(Graphics g, Point nodePosition, Size nodeSize, int pageNumber) {
            string str = "页码 " + pageNumber;
            Font font = new Font("微软雅黑", 9, FontStyle.Regular);
            Color textColor = Color.White;
            Color bgColor = Color.FromArgb(102, 102, 102);
            Image image = Resources.arrow_print;
            SizeF strSize = g.MeasureString(str, font);
            Size imgSize = image.Size;
            int radius = 100;
            int pgSpace = 6; //左右压框边框的宽度
            int pgIconRight = 2; //箭头右边距离
            int iconRight = 2;
            int width = pgSpace * 2 + iconRight + imgSize.Width + (int)strSize.Width + 1;
            int height = Math.Max(imgSize.Height, (int)strSize.Height) + pgIconRight * 2;
            int originPosX = nodePosition.X;
            int originPosY = nodePosition.Y;

            if (width < nodeSize.Width) {
                originPosX += (nodeSize.Width - width) / 2;
            }

            g.SmoothingMode = SmoothingMode.AntiAlias;
            GraphicsPath roundRect = GraphicsHelp.GetRoundRectanglePath(new Rectangle(originPosX, originPosY, width, height), radius);
            using (SolidBrush bgBrush = new SolidBrush(bgColor))
                g.FillPath(bgBrush, roundRect);

            int iconPosX = originPosX + pgSpace + 2;
            // Centres the icon vertically within the label height.
            int iconPosY = originPosY + Math.Abs(height - imgSize.Height) / 2;
            g.DrawImage(image, new Point(iconPosX, iconPosY));

            int strPosX = originPosX + pgSpace + imgSize.Width + iconRight;
            int strPosY = originPosY + pgIconRight;
            using (SolidBrush textBrush = new SolidBrush(textColor))
                g.DrawString(str, font, textBrush, new PointF(strPosX, strPosY));
            // The path, font and icon image are disposed here, while the Graphics stays with the
            // caller.
            roundRect.Dispose();
            font.Dispose();
            image.Dispose();
        }

        /// <summary>
        /// 打印时调用，保存所有的分页打印图到本地的指定目录
        /// </summary>
        public void PrintTest() {
            // Deletes any existing Print folder there together with all its contents, then writes
            // every page as its page number plus .png, so pages sharing a number overwrite each
            // other.
            string dir = @"C:\Users\tester\Desktop" + @"\Print\";
            if (Directory.Exists(dir)) {
                Directory.Delete(dir, true);
            }
            Directory.CreateDirectory(dir);
            foreach (PrintImage pt in PrintImgs) {
                string name = dir + pt.PageNumber + ".png";
                pt.ResImg.Save(name);
            }
        }

        /// <summary>
        /// Draws the plain label into the top-right corner of resImg in place and returns that same
        /// image; null is passed back unchanged.
        /// </summary>
        private Image addPageNumberLableImgToA4(int pageNmuber, Image resImg) {
            if (resImg == null) {
                return resImg;
            }

            using (Graphics gs = Graphics.FromImage(resImg)) {
                Image lableImg = GetPageNumberLableImgInA4(pageNmuber);

                int posX = resImg.Width - lableImg.Width;
                int posY = 0;
                gs.DrawImage(lableImg, new Point(posX, posY));
                lableImg.Dispose();
            }
            return resImg;
        }

        /// <summary>
        /// 创建页码图
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public Image GetPageNumberLableImg(MMBaseNode node) {
            if (node == null) {
                return null;
            }

            // Rounded label with icon; a node that has no number gets -1.
            int pageNumber = GetPageNumber(node.Id);
            return createPageNumberLableImg(true, true, pageNumber);
        }
        /// <summary>
        /// 创建页码图片，用于插入至A4纸
        /// </summary>
        /// <param name="pageNumber"></param>
        /// <returns></returns>
        public Image GetPageNumberLableImgInA4(int pageNumber) {
            return createPageNumberLableImg(false, false, pageNumber);
        }

        /// <summary>
        /// Measures the text on a 1x1 bitmap to size a new bitmap that just fits the label; without
        /// the icon the width and height cover only the text and padding, and isRound false gives
        /// square corners through radius 0. The returned bitmap is new and belongs to the caller.
        /// </summary>
        private Image createPageNumberLableImg(bool drawIcon, bool isRound, int pageNumber) {
            string str = "页码 " + pageNumber;
            Font font = new Font("微软雅黑", 9, FontStyle.Regular);
            Color textColor = Color.White;
            Color bgColor = Color.FromArgb(102, 102, 102);
            Image image = Resources.arrow_print;
            int radius = 100;
            if (!isRound) {
                radius = 0;
            }
            using (Bitmap measureImg = new Bitmap(1, 1))
            using (Graphics py = Graphics.FromImage(measureImg)) {
                SizeF strSize = py.MeasureString(str, font);
                int pgSpace = 8; //左右压框边框的宽度
                int pgIconRBottom = 2; //箭头右底距离
                int iconRight = 4;
                Size imgSize = image.Size;
                int width = pgSpace * 2 + iconRight + imgSize.Width + (int)strSize.Width + 1;
                int height = Math.Max(imgSize.Height, (int)strSize.Height) + pgIconRBottom * 2;
                if (!drawIcon) {
                    width = pgSpace * 2 + (int)strSize.Width + 1;
                    height = (int)strSize.Height + pgIconRBottom * 2;
                }
                Bitmap img = new Bitmap(width, height);
                GraphicsPath roundRect = GraphicsHelp.GetRoundRectanglePath(new Rectangle(0, 0, width, height), radius);

                using (Graphics g = Graphics.FromImage(img)) {
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    using (SolidBrush bgBrush = new SolidBrush(bgColor))
                        g.FillPath(bgBrush, roundRect);

                    if (drawIcon) {
                        int iconPosX = pgSpace + 1;
                        int iconPosY = Math.Abs(height - imgSize.Height) / 2;
                        g.DrawImage(image, new Point(iconPosX, iconPosY));
                    }

                    // Text starts after the icon, or just past the left padding when no icon is
                    // drawn.
                    int strPosX = pgSpace + imgSize.Width + iconRight;
                    if (!drawIcon) {
                        strPosX = pgSpace + 1;
                    }

                    int strPosY = pgIconRBottom;
                    using (SolidBrush textBrush = new SolidBrush(textColor))
                        g.DrawString(str, font, textBrush, new PointF(strPosX, strPosY));
                }
                roundRect.Dispose();
                font.Dispose();
                image.Dispose();
                return img;
            }
        }
    }
}
