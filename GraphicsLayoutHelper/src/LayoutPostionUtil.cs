/*
 * Holds the sizes and vertical gap that VerticalLayoutHelper computes for one node's subtree.
 * GetTotalNeedsSizeForNode fills TotalNeedsSize, SubNeedsSize and Gap, and LayoutNodeAndSubnodes
 * reads them back to place nodes.
 */
namespace GraphicsLayoutHelper
{
    /// <summary>
    /// One instance hangs off each node as LayoutPosiUtil and is reused, with its values
    /// overwritten on every measuring pass.
    /// </summary>
    public class LayoutPostionUtil
    {
        public LayoutPostionUtil()
        {
        }
        public System.Drawing.Size TotalNeedsSize { get; set; }
        public System.Drawing.Size LeftNeedsSize { get; set; }
        public System.Drawing.Size RightNeedsSize { get; set; }
        public System.Drawing.Size SubNeedsSize { get; set; }

        public int FirstLineAboveHeight { get; set; }
        public int FirstLeftLineAboveHeight { get; set; }
        public int LastLineBehindHeight { get; set; }
        public int LastLeftLineBehindHeight { get; set; }
        public int Gap { get; set; }

        public int needHeight { get; set; }
    }
}
