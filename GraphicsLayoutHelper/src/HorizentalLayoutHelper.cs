/*
 * Lays out the tree as one left-to-right hierarchy: the root sits 50 pixels from the page's left
 * edge, centred vertically, and each node's children form a column to its right.
 * GetTotalNeedsSizeForNode measures bottom-up and caches sizes and a scaled gap on LayoutPosiUtil.
 * LayoutNodeAndSubnodes reads those values top-down, so measuring must come first. DrawConnetPath
 * joins each node to its parent with a Bezier between connect points the nodes expose, and
 * GetNodeInsertIndexWithMousePosition reorders a dragged node among its siblings.
 */
using Business.BusinessModel.Model;
using Business.Enum;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace GraphicsLayoutHelper
{
    public class HorizentalLayoutHelper : BaseLayoutHelper
    {
        #region 构造器
        public HorizentalLayoutHelper()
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
            this.BackBtnSize = 13;//Max(包含下部单线段Rectangle的Width,包含下部单线段Rectangle的Height)
            this.RootFontSize = 11;//默认宋体字体在不设置的情况下的大小
            this.MainFontSize = 11;
            this.NormalFontSize = 11;

            this.NodeXGap = 30;
            this.NodeYGap = 0;
        }
        #endregion 构造器

        #region 成员方法
        /// <summary>
        /// Returns null for a null node. Otherwise it starts from the node's current index and
        /// changes only TotalIndex. Moving up picks the first earlier sibling whose top is below
        /// the cursor. Moving down picks, scanning from the end, the first later sibling whose
        /// bottom is above the cursor.
        /// </summary>
        public override NodeIndex GetNodeInsertIndexWithMousePosition(MMBaseNode node, Point mousePosition, Point sourcePosition)
        {
            if (node == null)
            {
                return null;
            }
            NodeIndex returnIndex = node.GetOrIndex();//获取当前节点在父节点的下标
            if (node.ParentNode != null)
            {
                List<MMBaseNode> parentNodes = new List<MMBaseNode>();
                parentNodes.AddRange(node.ParentNode.Childs);//添加节点的父节点的子节点
                int currentNodeIndex = parentNodes.IndexOf(node); //当前节点所在的index
                // A positive difference means the cursor is above the point where the drag began.
                if (sourcePosition.Y - mousePosition.Y > 0)
                {
                    try
                    {
                        //已经在第一个位置下面，就不需要向上查询了
                        if (currentNodeIndex == 0)
                        {
                            return returnIndex;
                        }
                        // With sibling tops at 0, 60 and 120, a current index of 3 and a cursor Y
                        // of 70, TotalIndex becomes 2.
                        for (int i = 0; i < currentNodeIndex; i++)
                        {
                            //从第一个节点开始对比
                            MMBaseNode childNode = parentNodes[i];
                            if (childNode != null)
                            {
                                if (-(mousePosition.Y - childNode.Location.Y) > 0)
                                {
                                    int childIndex = parentNodes.IndexOf(childNode);
                                    if (childIndex == currentNodeIndex)
                                    {
                                        break;
                                    }
                                    returnIndex.TotalIndex = childIndex;
                                    break;
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.ToString());
                    }
                }
                else
                {
                    try
                    {
                        //已经在最后一个位置上面，就不需要向下查询了
                        if (currentNodeIndex == parentNodes.Count - 1)
                        {
                            return returnIndex;
                        }
                        // Scanning from the end finds the lowest sibling the cursor has passed;
                        // reaching the current node stops the scan and leaves the index unchanged.
                        for (int i = parentNodes.Count - 1; i >= currentNodeIndex; i--)
                        {
                            MMBaseNode childNode = parentNodes[i];
                            if (childNode != null)
                            {
                                if (childNode.Location.Y + childNode.Height - mousePosition.Y < 0)
                                {
                                    int childIndex = parentNodes.IndexOf(childNode);
                                    if (childIndex == currentNodeIndex)
                                    {
                                        break;
                                    }
                                    returnIndex.TotalIndex = childIndex;
                                    break;
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.ToString());
                    }
                }
            }

            return returnIndex;
        }

        /// <summary>
        /// Measures a subtree: child heights are summed and the widest child is taken. Widths here
        /// use the unscaled NodeXGap, while the gap stored in LayoutPosiUtil.Gap for the layout
        /// pass is scaled by RotateRatio.
        /// </summary>
        public override Size GetTotalNeedsSizeForNode(MMBaseNode node)
        {
            if (node == null)
            {
                return Size.Empty;
            }
            node.MeasureNodeSize();
            if (!(node.LayoutPosiUtil != null))
            {
                node.LayoutPosiUtil = new LayoutPostionUtil();
            }
            List<MMBaseNode> Childs = node.Childs;
            int totalWidth = 0;
            int totalHeight = 0;

            Size realSize = new Size();
            int nodeWidth = node.Width;
            int nodeHeight = node.Height;
            int xGap = NodeXGap;
            int verticalGap = 2 * NodeYGap;
            // Non-root nodes reserve twice NodeYGap of vertical padding, which feeds into
            // TotalNeedsSize below.
            if (node.ParentNode != null)
            {
                nodeWidth = nodeWidth + xGap;
                nodeHeight = nodeHeight + verticalGap;
            }

            int gap = NodeXGap;
            if ((Childs.Count > 0) && !node.IsFold)
            {
                int childNodesWidth = 0;
                foreach (MMBaseNode childNode in Childs)
                {
                    if (childNode != null)
                    {
                        Size size = GetTotalNeedsSizeForNode(childNode);
                        totalHeight = totalHeight + size.Height;
                        childNodesWidth = System.Math.Max(childNodesWidth, size.Width);
                    }
                }
                // Width is the node, one gap and the widest child subtree; for example 80 + 30 +
                // 150 = 260.
                totalWidth = Childs.Count > 0 ? node.Width + gap + childNodesWidth : node.Width + childNodesWidth;
            }
            else
            {
                // A leaf or folded node occupies only its own box.
                totalWidth = node.Width;
                totalHeight = node.Height;
            }

            // Layout centres the column of children on the node using this height.
            node.LayoutPosiUtil.SubNeedsSize = new Size(totalWidth, totalHeight);
            // TotalNeedsSize is never shorter than the padded node height, so a node taller than
            // its children still gets its full slot.
            node.LayoutPosiUtil.TotalNeedsSize = new Size(totalWidth, System.Math.Max(totalHeight, nodeHeight));
            realSize.Width = totalWidth;
            realSize.Height = node.LayoutPosiUtil.TotalNeedsSize.Height;
            node.LayoutPosiUtil.Gap = (int)(gap * node.ParentPage.RotateRatio);

            if (PrintMgr.IsOnPrint)
            {
                //根据当前打印状态，设置切片比例
                PrintMgr.GetInstance().SetNodeCutRatio(node);
            }
            return realSize;
        }

        /// <summary>
        /// Places the node at origin, or the root at X 50 centred vertically on the page. It then
        /// stacks the children in a column to the right, each centred in a slot as tall as its
        /// TotalNeedsSize. RefreshInnerLayout runs here before Location is assigned.
        /// </summary>
        public override void LayoutNodeAndSubnodes(MMBaseNode node, Point origin, bool animated)
        {
            //瞬移到指定位置
            if (node == null)
            {
                return;
            }


            node.RefreshInnerLayout();

            GraphCanvas parent = node.ParentPage;

            Point nodeLocation = new Point(0, 0);

            if (node.ParentNode == null)
            {
                Size parentSize = parent.Size;
                nodeLocation = new Point(50, (parentSize.Height - node.Height) / 2);
            }
            else
            {
                nodeLocation = new Point(origin.X, origin.Y);
            }
            node.Location = nodeLocation;
            List<MMBaseNode> Childs = new List<MMBaseNode>();
            Childs = node.Childs;

            if ((Childs.Count > 0) && !node.IsFold)
            {
                Point point = centerOfRect(new Rectangle(node.Location.X, node.Location.Y, node.Width, node.Height));
                int childX = 0;
                int childY = 0;

                // Children start one scaled gap to the right of the node, and the column is
                // centred on the node's vertical centre.
                childX = node.Location.X + node.Width + node.LayoutPosiUtil.Gap;
                childY = point.Y - node.LayoutPosiUtil.SubNeedsSize.Height / 2;

                // A lone child is centred directly on its parent; with a parent centre of 200 and
                // a child height of 30, its top is 185.
                if (Childs.Count == 1)
                {
                    MMBaseNode childrenNode = Childs.First();
                    if (childrenNode != null)
                    {
                        childY = point.Y - childrenNode.Height / 2;
                        LayoutNodeAndSubnodes(childrenNode, new Point(childX, childY), animated);
                    }
                }
                else
                {
                    foreach (MMBaseNode childNode in Childs)
                    {
                        if (childNode != null)
                        {
                            // With childY 100, a slot of 120 and a child height of 40, the child's
                            // top is 140 and the next slot begins at 220.
                            LayoutNodeAndSubnodes(childNode, new Point(childX, childY + (childNode.LayoutPosiUtil.TotalNeedsSize.Height - childNode.Height) / 2), animated);
                            childY = childY + childNode.LayoutPosiUtil.TotalNeedsSize.Height;
                        }
                    }

                }
            }
        }


        /// <summary>
        /// Uses the same curve factors as the classical helper, but the end points come from the
        /// parent's ConnectLineStartPoint and the node's ConnectLineEndPoint. A moving node skips
        /// its whole subtree; IsNeedCut skips only the node's own line.
        /// </summary>
        public override void DrawConnetPath(MMBaseNode node, Color lineColor, Graphics g, MMLineType lineType)
        {
            try
            {

                if (node == null)
                {
                    return;
                }
                //在节点移动的状态下不用执行该方法
                if (node.IsOnMove)
                {
                    return;
                }
                if (node.ParentNode != null && !node.IsNeedCut)
                {
                    GraphicsPath path = new GraphicsPath();
                    Point startPoint = node.ParentNode.ConnectLineStartPoint;
                    Point endPoint = node.ConnectLineEndPoint;
                    AccuratePathPoints(ref startPoint, ref endPoint, false);

                    int xFactor = (int)(startPoint.X + (endPoint.X - startPoint.X) * xFactorH);
                    int yFactor = (int)(startPoint.Y + (endPoint.Y - startPoint.Y) * yFactorH);
                    int xFactorEnd = (int)(endPoint.X - (endPoint.X - startPoint.X) * xFactorH);
                    int yFactorEnd = (int)(endPoint.Y - (endPoint.Y - startPoint.Y) * yFactorH);

                    Point controlPoint = new Point(xFactor, yFactor);
                    Point controlPointEnd = new Point(xFactorEnd, yFactorEnd);
                    path.AddBezier(startPoint, controlPoint, controlPointEnd, endPoint);
                    g.DrawPath(node.GetPen(lineColor), path);
                    path.Dispose();
                }
                if (!node.IsFold)//如果不是折叠起来的才画
                {
                    foreach (MMBaseNode childNode in node.Childs)
                    {
                        DrawConnetPath(childNode, lineColor, g, lineType);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception();
            }
        }

        #endregion 成员方法
    }
}
