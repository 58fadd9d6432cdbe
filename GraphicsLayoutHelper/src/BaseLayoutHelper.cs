/*
 * Defines the shared base for the layout strategies. It holds pixel gaps, button sizes and font
 * sizes, which each derived helper here overwrites in its own constructor, plus two Bezier
 * control-point factors and two small geometry helpers used when drawing connectors. Derived
 * helpers supply four operations: measuring the space a node's subtree needs, placing the node and
 * its subtree, drawing connecting lines, and turning a drag position into an insert index. In the
 * derived helpers, placing reads sizes that measuring stores on each node, so measuring has to run
 * first.
 */
using Business.BusinessModel.Model;
using Business.Enum;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace GraphicsLayoutHelper
{
    /// <summary>
    /// 布局助手的基类
    /// </summary>
    public abstract class BaseLayoutHelper
    {
        #region 属性

        public int RootLabelTopGap { get; set; }

        public int RootLabelLeftGap { get; set; }

        public int MainLabelTopGap { get; set; }

        public int MainLabelLeftGap { get; set; }

        public int NormalLabelTopGap { get; set; }

        public int NormalLabelLeftGap { get; set; }

        public int NormalImageTopGap { get; set; }

        public int NormalImageLeftGap { get; set; }

        public int OutBorderWidth { get; set; }

        public int AddBtnSize { get; set; }

        public int BackBtnSize { get; set; }

        public int RootFontSize { get; set; }

        public int MainFontSize { get; set; }

        public int NormalFontSize { get; set; }

        public int NodeXGap { get; set; }

        public int NodeYGap { get; set; }

        #endregion 属性

        #region 构造器

        /// <summary>
        /// Fallback defaults only; both derived helpers in this document reassign all sixteen of
        /// these values after this constructor runs.
        /// </summary>
        public BaseLayoutHelper()
        {
            this.RootLabelTopGap = 10;
            this.RootLabelLeftGap = 10;
            this.MainLabelTopGap = 8;
            this.MainLabelLeftGap = 8;
            this.NormalLabelTopGap = 6;
            this.NormalLabelLeftGap = 6;
            this.NormalImageTopGap = 4;
            this.NormalImageLeftGap = 4;
            this.OutBorderWidth = 4;
            this.AddBtnSize = 15;
            this.BackBtnSize = 13;
            this.RootFontSize = 14;
            this.MainFontSize = 14;
            this.NormalFontSize = 14;
            this.NodeXGap = 5;
            this.NodeYGap = 30;
        }
        #endregion 构造器

        #region 成员方法

        /// <summary>
        /// Fraction of the horizontal span used to place the Bezier control points: the first sits
        /// this far from the start and the second this far back from the end. With 0.6 they cross;
        /// for start X 0 and end X 100 the controls are at X 60 and X 40.
        /// </summary>
        protected float xFactorH = 0.6f;

        /// <summary>
        /// Small negative factor that pushes each control point slightly past its own end, away
        /// from the other end. For start Y 0 and end Y 100 the controls are at Y -2 and Y 102.
        /// </summary>
        protected float yFactorH = -0.02f;

        /// <summary>
        /// Integer centre, so an odd width or height rounds down; X 10 with Width 5 gives a centre
        /// X of 12. It is virtual so a helper can redefine it.
        /// </summary>
        public virtual Point centerOfRect(Rectangle rect)
        {
            return new Point(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
        }

        /// <summary>
        /// Snaps the end point onto the start point's axis when the two differ by at most one
        /// pixel, so a nearly straight connector is drawn exactly straight. Vertical mode aligns X,
        /// otherwise Y is aligned; for start Y 100 and end Y 101 the end becomes Y 100. The start
        /// point is never changed.
        /// </summary>
        public void AccuratePathPoints(ref Point startPoint, ref Point endPoint, bool isVertical)
        {
            if (isVertical)
            {
                if (System.Math.Abs(startPoint.X - endPoint.X) <= 1)
                {
                    endPoint = new Point(startPoint.X, endPoint.Y);
                }
            }
            else if (System.Math.Abs(startPoint.Y - endPoint.Y) <= 1)
            {
                endPoint = new Point(endPoint.X, startPoint.Y);
            }
        }

        #region 抽象方法

        /// <summary>
        /// 绘制节点连线
        /// </summary>
        public abstract void DrawConnetPath(MMBaseNode node, Color lineColor, Graphics g, MMLineType lineType);

        /// <summary>
        /// 获取节点布局所需的总宽高
        /// </summary>
        public abstract Size GetTotalNeedsSizeForNode(MMBaseNode node);

        /// <summary>
        /// 布局节点，及子节点
        /// </summary>
        public abstract void LayoutNodeAndSubnodes(MMBaseNode node, Point origin, bool animated);

        /// <summary>
        /// 获取节点拖动释放插入的索引位置
        /// <param name="node">插入参照节点</param>
        /// <param name="currentPosition">拖动节点当前位置</param>
        /// <param name="sourcePosition">拖动节点的起始位置</param>
        /// </summary>
        public abstract NodeIndex GetNodeInsertIndexWithMousePosition(MMBaseNode node, Point currentPosition, Point sourcePosition);

        #endregion 抽象方法

        #endregion 成员方法
    }
}
