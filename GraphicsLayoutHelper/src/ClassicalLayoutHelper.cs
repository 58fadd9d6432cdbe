/*
 * Lays out a mind map with the root centred on the page and its children split into a right branch
 * and a left branch, each deeper level extending outward on its parent's side.
 * GetTotalNeedsSizeForNode walks the tree bottom-up and caches sizes on each node's
 * LayoutPosiUtil. LayoutNodeAndSubnodes then walks top-down and reads those cached sizes
 * (TotalNeedsSize, SubNeedsSize, the per-side sizes and needHeight), so the tree must be measured
 * before it is laid out. DrawConnetPath and GetPathForNode build connector curves from the placed
 * positions, and GetNodeInsertIndexWithMousePosition turns a drag gesture into sibling indices.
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
    /// <summary>
    /// Both horizontal gaps are multiplied by the page's RotateRatio and truncated wherever they
    /// become pixel distances.
    /// </summary>
    public class ClassicalLayoutHelper : BaseLayoutHelper
    {
        #region 字段
        /// <summary>
        /// Horizontal gap between the root and its direct children; NodeXGap is used between all
        /// deeper levels.
        /// </summary>
        private int NodeBigGap { get; set; }

        /// <summary>
        /// Distance above a node's bottom edge where GetPathForNode attaches connectors for nodes
        /// below the root's children.
        /// </summary>
        private readonly int yOffset = 20;//默认的高度:20

        #endregion 字段

        #region 构造器

        /// <summary>
        /// Overrides the base defaults; NodeYGap of 0 means measured heights get no extra vertical
        /// padding, because the measure pass doubles this value.
        /// </summary>
        public ClassicalLayoutHelper()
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
            this.RootFontSize = 14;//默认宋体字体在不设置的情况下的大小
            this.MainFontSize = 11;
            this.NormalFontSize = 11;

            this.NodeBigGap = 50;
            this.NodeXGap = 30;
            this.NodeYGap = 0;//表示收缩节点与节点框圆角矩形的垂直间距
        }
        #endregion 构造器

        #region 成员方法
        /// <summary>
        /// Recursively measures a subtree and returns the width and height it occupies, storing
        /// partial results on LayoutPosiUtil for the layout pass. A non-root node's width includes
        /// its gap to the parent, and its height includes twice NodeYGap. Child heights are summed
        /// and the widest child is taken. For the root, the left and right branches are measured
        /// separately and the wider side is mirrored so the root ends up in the middle.
        /// </summary>
        public override Size GetTotalNeedsSizeForNode(MMBaseNode node)
        {
            if (node == null)
            {
                return Size.Empty;
            }
            // Refreshes the node's own Width and Height before they are read below.
            node.MeasureNodeSize();

            // Creates the cache object on first measure so this pass and the later layout pass
            // have somewhere to store sizes.
            if (!(node.LayoutPosiUtil != null))
            {
                node.LayoutPosiUtil = new LayoutPostionUtil();
            }
            List<MMBaseNode> Childs;
            Childs = node.Childs;

            int totalWidth = 0;
            int nodeHeight = 0;  //节点总高度
            int childNodesHeight = 0;  //子树总高度
            int rightChildNodesHeight = 0;
            int leftChildNodesHeight = 0;
            int leftChildNodesWidth = 0;
            int rightChildNodesWidth = 0;
            int nodeVerticalGap = NodeYGap*2;//节点的垂直间距需要这样才能够覆盖FolderNode.JPG的圆圈高度;

            int nodeXGap = 0; //节点的水平方向的间距
            if (node.ParentNode == null)
            {
                //如果是根节点，那就不需要计算了
                nodeHeight = node.Height;
                totalWidth = node.Width;
            }
            else
            {
                // A child of the root uses NodeBigGap and deeper nodes use NodeXGap, both scaled
                // and truncated; 50 at a RotateRatio of 1.5 gives 75, and 50 at 0.33 gives 16.
                if (node.ParentNode.ParentNode == null)
                {
                    nodeXGap = (int)(NodeBigGap * node.ParentPage.RotateRatio); //节点的水平方向的间距;
                }
                else
                {
                    nodeXGap = (int)(NodeXGap * node.ParentPage.RotateRatio); //节点的水平方向的间距;
                }
                // The space between a node and its parent is counted inside the child's width, not
                // the parent's.
                totalWidth = node.Width + nodeXGap;
                nodeHeight = node.Height + nodeVerticalGap;
            }
            // For the root this is still 0, so the root-branch widths below add no gap of their
            // own; each child's width already carries NodeBigGap.
            int gap = nodeXGap;

            // Folded nodes and leaves are measured as their own box only, and their children are
            // never visited, so a collapsed subtree takes no space.
            if ((Childs.Count != 0) && !node.IsFold)
            {
                int childNodesWidthg = 0;
                if (node.ParentNode == null)
                {
                    // The root's two sides are measured independently: each side's height is the
                    // sum of its children's heights and its width is the widest child. Null
                    // entries are skipped.
                    foreach (MMBaseNode childNode in node.RightChilds)
                    {
                        if (childNode != null)
                        {
                            Size size = GetTotalNeedsSizeForNode(childNode);
                            rightChildNodesHeight += size.Height;
                            rightChildNodesWidth = System.Math.Max(rightChildNodesWidth, size.Width);
                        }
                    }
                    foreach (MMBaseNode childNode in node.LeftChilds)
                    {
                        if (childNode != null)
                        {
                            Size size = GetTotalNeedsSizeForNode(childNode);
                            leftChildNodesHeight += size.Height;
                            leftChildNodesWidth = System.Math.Max(leftChildNodesWidth, size.Width);
                        }
                    }
                    // Stored so the layout pass can centre each side's column vertically on the
                    // root.
                    node.LayoutPosiUtil.RightNeedsSize = new Size(rightChildNodesWidth, rightChildNodesHeight);
                    node.LayoutPosiUtil.LeftNeedsSize = new Size(leftChildNodesWidth, leftChildNodesHeight);
                }
                else
                {
                    // A non-root node keeps all its children in one column on a single side.
                    foreach (MMBaseNode mapNode in Childs)
                    {
                        if (mapNode != null)
                        {
                            Size size = GetTotalNeedsSizeForNode(mapNode);
                            childNodesHeight = childNodesHeight + size.Height;
                            childNodesWidthg = System.Math.Max(childNodesWidthg, size.Width);
                        }
                    }
                    // Holds the widest child and the summed child heights, without this node
                    // itself; layout uses the height to centre the column of children on this
                    // node.
                    node.LayoutPosiUtil.SubNeedsSize = new Size(childNodesWidthg, childNodesHeight);
                }


                if (node.ParentNode == null)
                {
                    // With the root's gap of 0, each side spans the root width plus that branch's
                    // width. A root 100 wide with a right branch of 300 and a left branch of 200
                    // gives 400 and 300.
                    rightChildNodesWidth = Childs.Count > 0 ? node.Width + gap * 2 + rightChildNodesWidth : node.Width + rightChildNodesWidth;
                    leftChildNodesWidth = Childs.Count > 0 ? node.Width + gap * 2 + leftChildNodesWidth : node.Width + leftChildNodesWidth;
                    leftChildNodesHeight = System.Math.Max(leftChildNodesHeight, nodeHeight);
                    rightChildNodesHeight = System.Math.Max(rightChildNodesHeight, nodeHeight);
                    // The wider side is doubled so the root sits centred, then one root width is
                    // removed because both sides counted it; continuing the example, 400 * 2 - 100
                    // = 700.
                    totalWidth = System.Math.Max(leftChildNodesWidth, rightChildNodesWidth) * 2 - node.Width;
                    // The total height is the taller side, and it is never less than the root's
                    // own height.
                    childNodesHeight = System.Math.Max(rightChildNodesHeight, leftChildNodesHeight);
                }
                else
                {
                    // Here gap is this node's own gap to its parent. The width is that gap plus
                    // the node box plus the widest child subtree, whose width already includes the
                    // next gap; for example 80 + 30 + 150 = 260.
                    totalWidth = Childs.Count > 0 ? node.Width + gap + childNodesWidthg : node.Width + childNodesWidthg;
                    // A column of children shorter than the node still reserves the node's padded
                    // height.
                    childNodesHeight = System.Math.Max(nodeHeight, childNodesHeight);
                }
            }
            else
            {
                // With no visible children the subtree is just the node's padded height. The
                // per-side caches are reset to zero so that sizes from an earlier, unfolded
                // measure are not read again.
                childNodesHeight = nodeHeight;
                node.LayoutPosiUtil.SubNeedsSize = new Size(0, 0);
                node.LayoutPosiUtil.LeftNeedsSize = new Size(0, 0);
                node.LayoutPosiUtil.RightNeedsSize = new Size(0, 0);
            }

            node.LayoutPosiUtil.TotalNeedsSize = new Size(totalWidth, childNodesHeight);

            // The node's padded height (unpadded for the root); layout compares it with Height to
            // position the node.
            node.LayoutPosiUtil.needHeight = nodeHeight;

            var totalSize = new Size(totalWidth, childNodesHeight);

            if (PrintMgr.IsOnPrint)
            {
                //根据当前打印状态，设置切片比例
                PrintMgr.GetInstance().SetNodeCutRatio(node);
            }

            return totalSize;
        }

        /// <summary>
        /// Places a node, then recursively places its visible children using the sizes cached by
        /// GetTotalNeedsSizeForNode. For the root the origin is ignored and the root is centred on
        /// the page. For any other node the origin is the top-left that its parent computed.
        /// </summary>
        public override void LayoutNodeAndSubnodes(MMBaseNode node, Point origin, bool animated)
        {
            //瞬移到指定位置
            if (node == null)
            {
                return;
            }
            GraphCanvas parent = node.ParentPage;
            Point point1 = new Point(0, 0);
            if (node.ParentNode == null)
            {
                var pageSize = parent.Size;
                point1 = new Point((pageSize.Width - node.Width) / 2, (pageSize.Height - node.Height) / 2);//if node is root node,then set the location on the midle of the page.
            }
            else
            {
                // needHeight is Height plus twice NodeYGap, so with an unchanged Height the terms
                // cancel (Y + NodeYGap - NodeYGap). If Height changed since measuring, the node
                // shifts up by half the change so it stays centred in its slot.
                point1 = new Point(origin.X, origin.Y - (node.Height - node.LayoutPosiUtil.needHeight) / 2 - NodeYGap);
            }
            List<MMBaseNode> Childs;
            Childs = node.Childs;

            // The location is set before the centre is computed below, so the children are
            // positioned from the node's new place.
            node.Location = point1;
            node.RefreshInnerLayout();
            // Children of a folded node are not repositioned here.
            if ((Childs.Count > 0) && (!node.IsFold))
            {
                Point point = centerOfRect(node.Bounds);
                int childX = 0;
                int childY = 0;
                // The root's children go to both sides, and each side's column is centred
                // vertically on the root using its cached height; a root centre Y of 300 with a
                // right height of 400 puts that column's top at 100.
                if (node.ParentNode == null)
                {
                    int nodeBigGap = (int)(NodeBigGap * node.ParentPage.RotateRatio);
                    childX = node.Location.X + node.Width + nodeBigGap;
                    childY = point.Y - node.LayoutPosiUtil.RightNeedsSize.Height / 2;

                    // Right-branch X is the root's right edge plus NodeBigGap, scaled as in the
                    // measure pass; left-branch X is the root's left edge minus the gap, and the
                    // left helper subtracts each child's width from it.
                    LayoutRightSubnodes(node, node.RightChilds, new Point(childX, childY), animated);
                    childX = node.Location.X - nodeBigGap;
                    childY = point.Y - node.LayoutPosiUtil.LeftNeedsSize.Height / 2;

                    LayoutLeftSubnodes(node, node.LeftChilds, new Point(childX, childY), animated);
                    // The root's children have already been placed by side, so the single-column
                    // logic below must not run for the root.
                    return;
                }

                // A non-root node extends away from the root; its side is decided by comparing its
                // X with the root's X.
                int nodeXGap = (int)(NodeXGap * node.ParentPage.RotateRatio);
                if (node.Location.X > parent.RootNode.Location.X)//如果此节点在右边
                {
                    childX = node.Location.X + node.Width + nodeXGap;
                    childY = point.Y - node.LayoutPosiUtil.SubNeedsSize.Height / 2;
                    LayoutRightSubnodes(node, node.Childs, new Point(childX, childY), animated);
                }
                else//如果此节点在左边
                {
                    // On the left, childX is the right edge the children must end at;
                    // LayoutLeftSubnodes subtracts each child's width from it.
                    childX = node.Location.X - nodeXGap;
                    childY = point.Y - node.LayoutPosiUtil.SubNeedsSize.Height / 2;
                    LayoutLeftSubnodes(node, node.Childs, new Point(childX, childY), animated);
                }
            }
        }

        /// <summary>
        /// Stacks children top to bottom from origin. Each child gets a slot as tall as its cached
        /// TotalNeedsSize height and is centred vertically in that slot. A single child is instead
        /// aligned centre to centre with the parent, and origin.Y is ignored. Nothing is placed
        /// when the parent is folded.
        /// </summary>
        public void LayoutRightSubnodes(MMBaseNode mapNode, List<MMBaseNode> nodes, Point origin, bool animate)
        {
            if (mapNode.IsFold)//只对没有折叠起来的节点进行定位
            {
                return;
            }
            int iOriginX = origin.X, iOriginY = origin.Y;
            if (nodes.Count == 1)
            {
                // With a parent centre Y of 200 and a child height of 30, the lone child's top is
                // 185.
                Point point1 = centerOfRect(mapNode.Bounds);
                MMBaseNode childrenNode = nodes.First();
                if (childrenNode != null)
                {
                    iOriginY = point1.Y - childrenNode.Height / 2;
                    LayoutNodeAndSubnodes(childrenNode, new Point(iOriginX, iOriginY), animate);
                }
            }
            else
            {
                foreach (MMBaseNode node in nodes)
                {
                    if (node != null)
                    {
                        // With origin Y 100, a slot height of 120 and a child height of 40, the
                        // child's top lands at 140 and the next slot starts at 220.
                        LayoutNodeAndSubnodes(node, new Point(iOriginX, iOriginY + (node.LayoutPosiUtil.TotalNeedsSize.Height - node.Height) / 2), animate);
                        iOriginY += node.LayoutPosiUtil.TotalNeedsSize.Height;
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of LayoutRightSubnodes: origin.X is the right edge each child must end at, so
        /// each child's width is subtracted to get its left X. The vertical stacking is identical.
        /// </summary>
        public void LayoutLeftSubnodes(MMBaseNode mapNode, List<MMBaseNode> nodes, Point origin, bool animate)
        {
            if (mapNode.IsFold)//只对没有折叠起来的节点进行定位
                return;
            int iOriginX = origin.X, iOriginY = origin.Y;
            if (nodes.Count == 1)
            {
                Point point1 = centerOfRect(mapNode.Bounds);
                MMBaseNode childrenNode = nodes.First();
                if (childrenNode != null)
                {
                    iOriginY = point1.Y - childrenNode.Height / 2;
                    LayoutNodeAndSubnodes(childrenNode, new Point(iOriginX - childrenNode.Width, iOriginY), animate);
                }
            }
            else
            {
                foreach (MMBaseNode node in nodes)
                {
                    if (node != null)
                    {
                        LayoutNodeAndSubnodes(node, new Point(iOriginX - node.Width, iOriginY + (node.LayoutPosiUtil.TotalNeedsSize.Height - node.Height) / 2), animate);
                        iOriginY += node.LayoutPosiUtil.TotalNeedsSize.Height;
                    }
                }
            }
        }

        /// <summary>
        /// Draws a cubic Bezier from each node to its parent, then recurses into visible children,
        /// so one call on the root draws the whole tree. A moving node is skipped together with its
        /// whole subtree. A node flagged IsNeedCut skips only its own line and still recurses.
        /// lineType is only passed down.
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

                    int startPointX = 0;
                    int startPointY = 0;
                    int endPointX = 0;
                    int endPointY = 0;

                    Point startPoint = new Point(0, 0);
                    Point endPoint = new Point(0, 0);
                    // A node right of its parent starts at its own left edge and ends at the
                    // parent's right edge; the left-side case swaps the edges. The 2-pixel offsets
                    // move each end 2 pixels inside the node box.
                    if (node.Location.X > node.ParentNode.Location.X)
                    {
                        startPointX = node.Left + 2;
                        // The child end sits half a BackCtrl height below the node top, while the
                        // parent end also adds the parent BackCtrl's own Top offset.
                        startPointY = node.Top + node.BackCtrl.Height / 2;
                        endPointX = node.ParentNode.Right - 2;
                        endPointY = node.ParentNode.Top + node.ParentNode.BackCtrl.Top + node.ParentNode.BackCtrl.Height / 2;
                    }
                    else
                    {
                        startPointX = node.Right - 2;
                        startPointY = node.Top + node.BackCtrl.Height / 2;
                        endPointX = node.ParentNode.Left + 2;
                        endPointY = node.ParentNode.Top + node.ParentNode.BackCtrl.Top + node.ParentNode.BackCtrl.Height / 2;
                    }
                    startPoint = new Point(startPointX, startPointY);
                    endPoint = new Point(endPointX, endPointY);
                    // Passing false selects horizontal snapping, so a 1-pixel difference in Y is
                    // flattened.
                    AccuratePathPoints(ref startPoint, ref endPoint, false);
                    // With start (100,50) and end (200,60) the controls come out at (160,49) and
                    // (140,60); the curve leaves each end almost horizontally and forms a gentle
                    // S.
                    int xFactor = (int)(startPoint.X + (endPoint.X - startPoint.X) * xFactorH);
                    int yFactor = (int)(startPoint.Y + (endPoint.Y - startPoint.Y) * yFactorH);
                    int xFactorEnd = (int)(endPoint.X - (endPoint.X - startPoint.X) * xFactorH);
                    int yFactorEnd = (int)(endPoint.Y - (endPoint.Y - startPoint.Y) * yFactorH);

                    Point controlPoint = new Point(xFactor, yFactor);
                    Point controlPointEnd = new Point(xFactorEnd, yFactorEnd);
                    //draw the bezier line
                    path.AddBezier(startPoint, controlPoint, controlPointEnd, endPoint);
                    // A new path is built for every node, so each one is disposed right after
                    // drawing.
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

        /// <summary>
        /// Builds the connector paths without drawing them: one from this node to its parent, then
        /// recursively for every visible descendant, in depth-first order. None of the returned
        /// GraphicsPath objects are disposed here. A root child gets a single Bezier between facing
        /// edges. Deeper nodes get a bracket-like path of straight segments with a small curved
        /// corner, attached yOffset pixels above the bottom edge.
        /// </summary>
        public List<GraphicsPath> GetPathForNode(MMBaseNode node)
        {
            List<GraphicsPath> pathList = new List<GraphicsPath>();
            if (node.ParentNode != null)
            {
                //获取分叉线的头部、尾部，头部为根节点的位置，尾部为子节点的位置
                Point startPoint = new Point(0, 0), endPoint = new Point(0, 0), controlPoint = new Point(0, 0), extendPoint = new Point(0, 0);
                Rectangle subNodeBounds = new Rectangle(node.Location.X, node.Location.Y, node.Width, node.Height);
                Rectangle parentNodeBounds = new Rectangle(node.ParentNode.Location.X, node.ParentNode.Location.Y, node.ParentNode.Width, node.ParentNode.Height);
                Point parentNodeCenter = centerOfRect(parentNodeBounds);//父节点的中心
                Point childNodeCenter = centerOfRect(subNodeBounds);//子节点的中心
                GraphicsPath path = new GraphicsPath();
                // Parent left of child: the path leaves from the parent's right edge.
                if (parentNodeBounds.X < subNodeBounds.X)
                {
                    if (node.ParentNode.ParentNode == null)//如果分叉线的跟节点在二级位置
                    {
                        startPoint.X = parentNodeBounds.X + parentNodeBounds.Width;
                        startPoint.Y = parentNodeCenter.Y;
                        endPoint.X = subNodeBounds.X;
                        endPoint.Y = childNodeCenter.Y;
                    }
                    else if (node.ParentNode.ParentNode.ParentNode == null)
                    {
                        startPoint.X = parentNodeBounds.X + parentNodeBounds.Width;
                        startPoint.Y = parentNodeCenter.Y;
                        endPoint.X = subNodeBounds.X + subNodeBounds.Width;
                        endPoint.Y = subNodeBounds.Y + subNodeBounds.Height - yOffset;
                    }
                    else
                    {
                        // Deeper levels also leave the parent yOffset above the parent's bottom.
                        startPoint.X = parentNodeBounds.X + parentNodeBounds.Width;
                        startPoint.Y = parentNodeBounds.Y + parentNodeBounds.Height - yOffset;
                        endPoint.X = subNodeBounds.X + subNodeBounds.Width;
                        endPoint.Y = subNodeBounds.Y + subNodeBounds.Height - yOffset;
                    }


                    if (node.ParentNode.ParentNode == null)
                    {
                        // The first control keeps the start X and sits a third of the way from the
                        // end Y back toward the start Y; the second keeps the end Y and sits a
                        // third of the way back toward the start X. Start (300,200) and end
                        // (400,110) give (300,140) and (367,110).
                        controlPoint.X = startPoint.X;
                        controlPoint.Y = (startPoint.Y - endPoint.Y) / 3 + endPoint.Y;
                        extendPoint.X = endPoint.X + (startPoint.X - endPoint.X) / 3;
                        extendPoint.Y = endPoint.Y;
                        path.AddBezier(startPoint, controlPoint, extendPoint, endPoint);
                    }
                    else
                    {
                        // The difference is capped at 5 pixels each way, and values from -5 to 0
                        // become 0, so the vertical run stops near the end Y and the curve covers
                        // the rest; start Y 100 and end Y 140 give -5, so the run stops at Y 135.
                        int interpolationHeight = startPoint.Y - endPoint.Y;
                        if (interpolationHeight > 5)
                        {
                            interpolationHeight = 5;
                        }
                        else if (interpolationHeight < -5)
                        {
                            interpolationHeight = -5;
                        }
                        else if (interpolationHeight < 1)
                        {
                            interpolationHeight = 0;
                        }

                        // Shape: a 10-pixel stub out of the parent, a vertical run, a short curve
                        // that turns 5 pixels further out onto the end Y, then a straight line to
                        // the child's end point.
                        path.AddLine(startPoint, new Point(startPoint.X + 10, startPoint.Y));
                        path.AddLine(new Point(startPoint.X + 10, startPoint.Y), new Point(startPoint.X + 10, endPoint.Y + interpolationHeight));
                        path.AddBezier(new Point(startPoint.X + 10, endPoint.Y + interpolationHeight), new Point(startPoint.X + 10, endPoint.Y), new Point(startPoint.X + 15, endPoint.Y), new Point(startPoint.X + 15, endPoint.Y));
                        path.AddLine(new Point(startPoint.X + 15, endPoint.Y), endPoint);
                    }

                }
                else
                {

                    // Mirror of the right-side case: the path leaves the parent's left edge and
                    // the stubs extend leftward by 10 and 15 pixels.
                    if (node.ParentNode.ParentNode == null)
                    {
                        startPoint.X = parentNodeBounds.X;
                        startPoint.Y = parentNodeCenter.Y;
                        endPoint.X = subNodeBounds.X + subNodeBounds.Width;
                        endPoint.Y = childNodeCenter.Y;
                    }
                    else if (node.ParentNode.ParentNode.ParentNode == null)
                    {
                        startPoint.X = parentNodeBounds.X;
                        startPoint.Y = parentNodeCenter.Y;
                        endPoint.X = subNodeBounds.X;
                        endPoint.Y = subNodeBounds.Y + subNodeBounds.Height - yOffset;
                    }
                    else
                    {
                        startPoint.X = parentNodeBounds.X;
                        startPoint.Y = parentNodeBounds.Y + parentNodeBounds.Height - yOffset;
                        endPoint.X = subNodeBounds.X;
                        endPoint.Y = subNodeBounds.Y + subNodeBounds.Height - yOffset;
                    }


                    if (node.ParentNode.ParentNode == null)
                    {
                        controlPoint.X = startPoint.X;
                        controlPoint.Y = (startPoint.Y - endPoint.Y) / 3 + endPoint.Y;
                        extendPoint.X = endPoint.X + (startPoint.X - endPoint.X) / 3;
                        extendPoint.Y = endPoint.Y;
                        path.AddBezier(startPoint, controlPoint, extendPoint, endPoint);
                    }
                    else
                    {
                        int interpolationHeight = startPoint.Y - endPoint.Y;
                        if (interpolationHeight > 5)
                        {
                            interpolationHeight = 5;
                        }
                        else if (interpolationHeight < -5)
                        {
                            interpolationHeight = -5;
                        }
                        else if (interpolationHeight < 1)
                        {
                            interpolationHeight = 0;
                        }

                        path.AddLine(startPoint, new Point(startPoint.X - 10, startPoint.Y));
                        path.AddLine(new Point(startPoint.X - 10, startPoint.Y), new Point(startPoint.X - 10, endPoint.Y + interpolationHeight));
                        path.AddBezier(new Point(startPoint.X - 10, endPoint.Y + interpolationHeight), new Point(startPoint.X - 10, endPoint.Y), new Point(startPoint.X - 15, endPoint.Y), new Point(startPoint.X - 15, endPoint.Y));
                        path.AddLine(new Point(startPoint.X - 15, endPoint.Y), endPoint);
                    }
                }
                // Each non-root node adds exactly one path; the root adds none.
                pathList.Add(path);
            }

            // Folded subtrees add no paths.
            if (node.Childs.Count > 0 && !node.IsFold)
            {
                foreach (MMBaseNode childNode in node.Childs)
                {
                    pathList.AddRange(GetPathForNode(childNode));
                }
            }
            return pathList;
        }

        /// <summary>
        /// Returns the sibling indices at which a dragged node would be reinserted. It starts from
        /// the node's current positions in LeftChilds, RightChilds and Childs and changes one of
        /// them according to the drag. For a root child dragged across the root's X, the slot is
        /// before the first sibling on the new side whose top is below the cursor. Otherwise the
        /// method scans siblings between the current index and the end the cursor moved toward.
        /// </summary>
        public override NodeIndex GetNodeInsertIndexWithMousePosition(MMBaseNode node, Point currentPosition, Point sourcePosition)
        {
            int totalIndex = -1;
            int rightIndex = -1, leftIndex = -1;
            // A node without a parent gets back the object built from these -1 values.
            NodeIndex returnIndex = new NodeIndex(rightIndex, leftIndex, totalIndex);

            if (node.ParentNode != null)
            {
                MMBaseNode parentNode = node.ParentNode;
                if (parentNode.LeftChilds.Contains(node))
                {
                    returnIndex.LeftIndex = parentNode.LeftChilds.IndexOf(node);
                }

                if (parentNode.RightChilds.Contains(node))
                {
                    returnIndex.RightIndex = parentNode.RightChilds.IndexOf(node);
                }

                if (parentNode.Childs.Contains(node))
                {
                    returnIndex.TotalIndex = parentNode.Childs.IndexOf(node);
                }

                int yOffset = 0;

                bool isFindGreater = false, isOnRight = false;

                List<MMBaseNode> childNodes = new List<MMBaseNode>();

                int currentNodeIndex = 0;

                // For a root child, the side it was dragged from is judged by comparing
                // sourcePosition with the root's X.
                if (parentNode.ParentNode == null)
                {
                    if (sourcePosition.X > parentNode.Location.X)
                    {
                        currentNodeIndex = parentNode.RightChilds.IndexOf(node);
                        // If it is still on the right, the up/down scan below runs over
                        // RightChilds.
                        if (currentPosition.X >= parentNode.Location.X)
                        {
                            childNodes.AddRange(parentNode.RightChilds);
                            yOffset = sourcePosition.Y - currentPosition.Y;
                            isOnRight = true;
                        }
                        else
                        {
                            // Crossed to the left: the node leaves the right list and takes the
                            // index of the first left sibling whose top is below the cursor, or
                            // the end of the list if there is none. With left tops at 50, 120 and
                            // 190 and a cursor Y of 130, LeftIndex becomes 2.
                            returnIndex.RightIndex = -1;
                            childNodes.AddRange(parentNode.LeftChilds);
                            for (int i = 0; i < childNodes.Count; i++)
                            {
                                MMBaseNode childNode = childNodes[i];
                                if (childNode.Location.Y - currentPosition.Y > 0)
                                {
                                    isFindGreater = true;
                                    returnIndex.LeftIndex = childNodes.IndexOf(childNode);
                                    break;
                                }
                            }
                            if (!isFindGreater)
                            {
                                returnIndex.LeftIndex = childNodes.Count;
                            }

                            return returnIndex;
                        }
                    }
                    else
                    {
                        currentNodeIndex = parentNode.LeftChilds.IndexOf(node);
                        if (currentPosition.X < parentNode.Location.X)
                        {
                            childNodes.AddRange(parentNode.LeftChilds);
                            yOffset = sourcePosition.Y - currentPosition.Y;
                        }
                        else
                        {
                            // Mirror case: dragged from the left side to the right of the root.
                            returnIndex.LeftIndex = -1;
                            childNodes.AddRange(parentNode.RightChilds);
                            isOnRight = true;

                            for (int i = 0; i < childNodes.Count; i++)
                            {
                                MMBaseNode childNode = childNodes[i];
                                if (childNode.Location.Y - currentPosition.Y > 0)
                                {
                                    isFindGreater = true;
                                    returnIndex.RightIndex = childNodes.IndexOf(childNode);
                                    break;
                                }
                            }
                            if (!isFindGreater)
                            {
                                returnIndex.RightIndex = childNodes.Count;
                            }

                            return returnIndex;
                        }
                    }
                }
                else
                {
                    // Deeper nodes are reordered only within their parent's single Childs list.
                    yOffset = sourcePosition.Y - currentPosition.Y;
                    childNodes.AddRange(parentNode.Childs);
                    currentNodeIndex = childNodes.IndexOf(node);
                }


                // A positive offset means the cursor is above the point where the drag began.
                if (yOffset > 0)
                {
                    try
                    {
                        //已经在第一个位置下面，就不需要向上查询了
                        if (currentNodeIndex == 0)
                        {
                            return returnIndex;
                        }

                        // Scans from the first sibling up to, but not including, the current one,
                        // and takes the first sibling whose top is below the cursor. With tops at
                        // 0, 60 and 120, a current index of 3 and a cursor Y of 70, the result is
                        // index 2.
                        for (int i = 0; i < currentNodeIndex; i++)
                        {
                            MMBaseNode childNode = childNodes[i];
                            if (-(currentPosition.Y - childNode.Location.Y) > 0)
                            {
                                isFindGreater = true;
                                int childIndex = childNodes.IndexOf(childNode);
                                if (childIndex == currentNodeIndex)
                                {
                                    break;
                                }
                                // For root children, the index on the node's own side is set and
                                // the other side is cleared; deeper nodes set TotalIndex instead.
                                if (parentNode.ParentNode == null)
                                {
                                    if (isOnRight)
                                    {
                                        returnIndex.LeftIndex = -1;
                                        returnIndex.RightIndex = childIndex;
                                        break;
                                    }
                                    else
                                    {
                                        returnIndex.RightIndex = -1;
                                        returnIndex.LeftIndex = childIndex;
                                        break;
                                    }
                                }
                                returnIndex.TotalIndex = childIndex;
                                break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine(ex.Message);
                    }
                }
                else
                {
                    try
                    {
                        // The last sibling cannot move further down, so the current indices are
                        // returned unchanged.
                        if (currentNodeIndex == childNodes.Count - 1)
                        {
                            return returnIndex;
                        }

                        // Scans from the last sibling back toward the current one and takes the
                        // first whose bottom is above the cursor. With a current index of 0,
                        // bottoms at 40, 100 and 160 and a cursor Y of 130, the result is index 1.
                        for (int i = childNodes.Count - 1; i >= currentNodeIndex; i--)
                        {
                            MMBaseNode childNode = childNodes[i];
                            if (childNode.Location.Y + childNode.Height - currentPosition.Y < 0)
                            {
                                int childIndex = childNodes.IndexOf(childNode);
                                if (childIndex == currentNodeIndex)
                                {
                                    break;
                                }

                                if (parentNode.ParentNode == null)
                                {
                                    if (isOnRight)
                                    {
                                        returnIndex.RightIndex = childIndex;
                                        returnIndex.LeftIndex = -1;
                                        break;
                                    }
                                    else
                                    {
                                        returnIndex.LeftIndex = childIndex;
                                        returnIndex.RightIndex = -1;
                                        break;
                                    }
                                }
                                returnIndex.TotalIndex = childIndex;
                                break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine(ex.ToString());
                    }
                }

            }
            return returnIndex;
        }

        #endregion 成员方法
    }
}
