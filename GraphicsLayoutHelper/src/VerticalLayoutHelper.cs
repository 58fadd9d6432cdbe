/*
 * Lays out a mind-map tree top-down, with each parent centred above a left-to-right row of its
 * children, then draws the connecting lines. GetTotalNeedsSizeForNode recursively measures each
 * subtree and stores the sizes and the scaled vertical gap in the node's LayoutPosiUtil.
 * LayoutNodeAndSubnodes must run after that pass, because it reads those stored values to position
 * every node. DrawConnetPath walks the same tree to stroke parent-to-child lines, either straight
 * or as a three-segment elbow. GetNodeInsertIndexWithMousePosition maps a horizontal drag position
 * to a sibling index, and needBiggerHeight decides when a straight line would be too flat.
 */
using Business.BusinessModel.Model;
using Business.Enum;
using System;
using System.Configuration;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace GraphicsLayoutHelper
{
    public class VerticalLayoutHelper : BaseLayoutHelper
    {
        /// <summary>
        /// In needBiggerHeight this is compared against horizontal offset divided by vertical gap,
        /// so a larger value allows flatter lines; it is also the divisor in the widened-gap
        /// formula.
        /// </summary>
        public int MaxDegress = 10;//上下节点可连线角度阈值，若为0则不允许倾斜，一般情况文字占位多，所以此角度阈值通常较小

        /// <summary>
        /// The constructor overwrites 36 with the DefLeftMargin app setting; Convert.ToInt32 of a
        /// missing key (null) gives 0.
        /// </summary>
        private int DefLeftMargin = 36;
        public VerticalLayoutHelper()
        {
            this.RootLabelTopGap = 8;
            this.RootLabelLeftGap = 5;
            this.MainLabelTopGap = 7;
            this.MainLabelLeftGap = 4;
            this.NormalLabelTopGap = 6;
            this.NormalLabelLeftGap = 4;
            this.NormalImageTopGap = 4;
            this.NormalImageLeftGap = 4;
            this.OutBorderWidth = 4;
            this.AddBtnSize = 15;
            this.BackBtnSize = 13;
            this.RootFontSize = 11;
            this.MainFontSize = 11;
            this.NormalFontSize = 11;
            // A zero horizontal gap lets sibling subtrees touch; 30 is the baseline vertical gap,
            // which measuring may only widen.
            this.NodeXGap = 0;
            this.NodeYGap = 30;
            DefLeftMargin = Convert.ToInt32(ConfigurationManager.AppSettings["DefLeftMargin"]);
        }

        //根据鼠标位置获取插入的节点
        public override NodeIndex GetNodeInsertIndexWithMousePosition(MMBaseNode node, Point mousePosition, Point nodeOrPos)
        {
            // Otherwise the result starts as the node's own index, and only TotalIndex can change
            // below.
            if (node == null)
            {
                return null;
            }
            //判断X轴
            NodeIndex index = node.GetOrIndex();
            //不是中心节点
            if (node.ParentNode != null)
            {
                // A copy of the sibling list, so IndexOf yields the node's position among its
                // siblings.
                var tempLists = new System.Collections.Generic.List<MMBaseNode>();
                tempLists.AddRange(node.ParentNode.Childs);
                int posIndex = tempLists.IndexOf(node);
                // The original X is right of the mouse, so the drop is to the left: only siblings
                // before the node are scanned.
                if (nodeOrPos.X - mousePosition.X > 0)
                {
                    try
                    {
                        if (posIndex == 0)//如果是第一个节点,则放在一级节点之前，在编写名称修改那个编写
                        {
                            return index;
                        }
                        // The first sibling from the left whose left edge is right of the mouse
                        // takes the slot. For siblings at X 0, 100, 200 with the node at index 2
                        // and the mouse at 50, sibling 1 matches and TotalIndex becomes 1.
                        for (int i = 0; i < posIndex; i++)
                        {
                            var tempNode = tempLists[i];
                            //插入的节点比当前节点小
                            if (tempNode.Location.X - mousePosition.X > 0)
                            {
                                var tIndex = tempLists.IndexOf(tempNode);
                                if (tIndex == posIndex)//是拖动自己，实际上顺序不变
                                {
                                    break;
                                }
                                else
                                {
                                    index.TotalIndex = tIndex;
                                    break;//防止往后续查找把后面小于此时鼠标位置的大于自身Node时的节点，通过此时计算的 位置来排序
                                }

                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors are only logged; the index is returned as far as it was computed.
                        Console.WriteLine(ex.ToString());
                    }
                }
                else
                {
                    try
                    {
                        if (posIndex == tempLists.Count - 1)//如果是最后一个节点，则放在一级节点之后
                        {
                            return index;
                        }
                        // The scan runs from the last sibling down to the node itself, and the
                        // first whose right edge lies left of the mouse takes the slot. For widths
                        // of 100 at X 0..300, node 0 and mouse 250, sibling 1 (right edge 200)
                        // matches. Reaching the node itself keeps the order.
                        for (int i = tempLists.Count - 1; i >= posIndex; i--)
                        {
                            var tempNode = tempLists[i];
                            //插入的节点比当前节点大
                            if (tempNode.Location.X + tempNode.Width - mousePosition.X < 0)
                            {
                                var tIndex = tempLists.IndexOf(tempNode);
                                if (tIndex == posIndex)
                                {
                                    break;
                                }
                                else
                                {
                                    index.TotalIndex = tIndex;
                                    break;//防止往后续查找把后面小于此时鼠标位置的大于自身Node时的节点，通过此时计算的 位置来排序
                                }

                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message);
                    }


                }
            }
            // A root node gets its own index back unchanged.
            return index;
        }

        //计算节点位置
        public override Size GetTotalNeedsSizeForNode(MMBaseNode node)
        {
            // A null child contributes nothing, since the recursion below also skips nulls.
            if (node == null)
            {
                return Size.Empty;
            }

            // Measuring first ensures Width and Height are current before they are summed.
            node.MeasureNodeSize();
            if (node.LayoutPosiUtil == null)
            {
                node.LayoutPosiUtil = new LayoutPostionUtil();
            }

            LayoutPostionUtil util = node.LayoutPosiUtil;
            //用于计算最终TotalNeedsSize的width变量
            int maxWidth = 0;
            //用于计算最终TotalNeedsSize的Height变量
            int height = 0;
            int subMaxWidth = 0;
            int subMaxHeight = 0;

            Size totalNeedsSize = new Size(0, 0);
            var nodewidth = node.Width;
            var nodeHeight = node.Height;

            // Only non-root nodes get this padding on both sides; with NodeXGap 0 it adds nothing.
            var xgap = 2 * NodeXGap;
            var ygap = NodeYGap;
            var currentNodeYGap = ygap;
            if (node.ParentNode != null)
            {
                nodewidth = node.Width + xgap;
                nodeHeight = node.Height;
            }

            //计算各个子节点的宽度和，并得到其最大的高度
            if (node.Childs.Count != 0 && !node.IsFold)
            {
                var tempMaxHeight = 0;//记录子节点中最大的高度，包括子子节点
                // Children sit side by side, so their subtree widths add up, while the row height
                // is the tallest child subtree.
                foreach (var childNode in node.Childs)
                {
                    if (childNode != null)
                    {
                        Size childnodeSize = this.GetTotalNeedsSizeForNode(childNode);
                        maxWidth += childnodeSize.Width;
                        tempMaxHeight = Math.Max(tempMaxHeight, childnodeSize.Height);
                    }
                }

                //自动显示阈值判断
                if (!(node.Childs.Count == 1 || node.ParentPage.MapModel.lineType == MMLineType.Poly))
                {
                    //子节点数大于1 并且 直线连接节点时 做判断，否则固定
                    if (needBiggerHeight(new Point(nodewidth / 2, 0), new Point(maxWidth / 2, currentNodeYGap)))
                    {
                        // Grows the gap so the line gets steeper, never below the default gap. For
                        // example, maxWidth 1000 with MaxDegress 10 gives 1000/2.5/10 = 40 px.
                        currentNodeYGap = Math.Max(currentNodeYGap, (int)(maxWidth / 2.5 / MaxDegress));//系数2.5为字体的影响
                    }
                }


                //上下两层node的高度和加上间距，并加上子node中的最大高度
                height = node.Height
                         + currentNodeYGap//间距
                         + tempMaxHeight;//2层Node的高度


                // SubNeedsSize keeps the children row width and tallest child subtree; for example
                // a node 30 high, gap 30 and tallest child 80 gives height 140.
                subMaxHeight = tempMaxHeight;//子节点中最大的高度
                subMaxWidth = maxWidth;
            }
            else//没有子node，宽度和高度就设置为自身node的值
            {

                // A leaf takes its own size, and the Max below still applies the padded nodewidth.
                maxWidth = node.Width;
                height = node.Height;

            }
            // A wide parent over narrow children keeps its own width: a parent 200 wide with
            // children summing to 120 yields 200.
            totalNeedsSize.Width = Math.Max(maxWidth, nodewidth);
            totalNeedsSize.Height = height;

            util.TotalNeedsSize = totalNeedsSize;
            util.SubNeedsSize = new Size(subMaxWidth, subMaxHeight);
            // The stored gap is scaled by the page RotateRatio and truncated, while the height
            // above used the unscaled gap.
            util.Gap = (int)(currentNodeYGap * node.ParentPage.RotateRatio);

            //打印分页
            if (PrintMgr.IsOnPrint)
            {
                //裁剪
                PrintMgr.GetInstance().SetNodeCutRatio(node);
            }

            return totalNeedsSize;
        }

        //递归显示图形
        public override void LayoutNodeAndSubnodes(MMBaseNode node, Point origin, bool animated)
        {
            if (node == null)
            {
                return;
            }
            //根据页面大小重计算中心节点位置
            node.RefreshInnerLayout();
            var page = node.ParentPage;

            Point p = new Point(origin.X, origin.Y);
            // The root ignores origin: it is centred in the page width plus DefLeftMargin at Y 50.
            // For a page 1000 wide and a root 200 wide with a margin of 36, X is 436; a page
            // narrower than the root gives X 0.
            if (node.ParentNode == null)
            {
                int leftMargin = 0;
                int w = page.MainPageWidth;
                if (w < node.Width)
                {
                    leftMargin = 0;
                }
                else
                {
                    leftMargin = ((w - node.Width) / 2) + DefLeftMargin;
                }
                p = new Point(leftMargin, 50);
            }

            node.Location = p;
            //位置偏移
            if (node.Childs.Count != 0 && !node.IsFold)
            {
                Point centerPos = this.centerOfRect(new Rectangle(new Point(node.Location.X, node.Location.Y), new Size(node.Width, node.Height)));
                // This reads LayoutPosiUtil, so the measuring pass must have run. The start is the
                // subtree's left edge plus half the slack between subtree and row widths, which
                // centres the row: centre 500, total 300, row 200 gives 400, so the row spans 400
                // to 600.
                int x = centerPos.X - node.LayoutPosiUtil.TotalNeedsSize.Width / 2
                                    + (node.LayoutPosiUtil.TotalNeedsSize.Width - node.LayoutPosiUtil.SubNeedsSize.Width) / 2;
                // The children row starts below the node, at the gap stored by the measuring pass.
                int y = node.Location.Y + node.Height + node.LayoutPosiUtil.Gap;
                if (node.Level == 0)
                {
                    // For level-0 nodes the row moves up by the add-node button height.
                    y -= node.AddNormalNodeBtn.Height;
                }
                foreach (MMBaseNode childNode in node.Childs)
                {
                    if (childNode != null)
                    {
                        // Each child is centred in its own subtree slot, and x then advances by
                        // the slot width; a slot of 120 with a child 80 wide puts the child at
                        // x+20.
                        this.LayoutNodeAndSubnodes(childNode, new Point((x + ((childNode.LayoutPosiUtil.TotalNeedsSize.Width - childNode.Width) / 2)), y), animated);
                        x += childNode.LayoutPosiUtil.TotalNeedsSize.Width;
                    }
                }
            }
        }

        //绘制连接的线
        public override void DrawConnetPath(MMBaseNode node, Color lineColor, Graphics g, MMLineType lineType)
        {
            try
            {
                if (node == null)
                {
                    return;
                }
                // A moving node skips both its own line and every line in its subtree.
                if (node.IsOnMove)
                {
                    return;
                }
                // A cut node draws no line of its own, but its children are still visited below.
                if (node.ParentNode != null && !node.IsNeedCut)
                {
                    var path = new GraphicsPath();
                    var p1 = node.ParentNode.ConnectLineStartPoint;
                    var p2 = node.ConnectLineEndPoint;
                    // The endpoints are passed by reference, and the path uses their values after
                    // this call.
                    AccuratePathPoints(ref p1, ref p2, true);
                    if (lineType == MMLineType.Poly)
                    {
                        // The elbow drops one third of the vertical distance, crosses, then drops
                        // to the child: p1 (100,50) and p2 (300,140) give an elbow Y of 80.
                        Point p3 = new Point(p1.X, (p2.Y - p1.Y) / 3 + p1.Y);
                        Point p4 = new Point(p2.X, (p2.Y - p1.Y) / 3 + p1.Y);
                        path.AddLine(p1, p3);
                        path.AddLine(p3, p4);
                        path.AddLine(p4, p2);
                    }
                    else
                    {
                        path.AddLine(p1, p2);
                    }
                    g.DrawPath(node.GetPen(lineColor), path);
                    path.Dispose();
                }
                // Folded nodes hide all lines below them.
                if (!node.IsFold)
                {
                    foreach (MMBaseNode childNode in node.Childs)
                    {
                        this.DrawConnetPath(childNode, lineColor, g, lineType);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any error is logged and ends drawing for the rest of this subtree.
                Console.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// 判断是否连线节点的倾斜角度过大，点1为父节点宽度中心点，第二个为节点中心点
        /// </summary>
        /// <param name="first">父节点左上角为原点的相对位置</param>
        /// <param name="second">子节点左上角为原点的相对位置</param>
        /// <returns></returns>
        private bool needBiggerHeight(Point first, Point second)
        {
            // The ratio is horizontal run over vertical rise, and it is true only when positive
            // and above MaxDegress. A row 800 wide under a parent 100 wide with a gap of 30 gives
            // (400-50)/30 ≈ 11.7, so true; a row narrower than its parent gives a negative run, so
            // false.
            float xlen = second.X - first.X;
            float ylen = second.Y - first.Y;
            float res = xlen / ylen;
            if (res > this.MaxDegress)
            {
                return true;
            }
            return false;
        }
    }
}
