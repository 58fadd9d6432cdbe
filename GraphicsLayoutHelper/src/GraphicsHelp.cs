/*
 * Builds a closed GraphicsPath for a rectangle with rounded corners, or a plain rectangle when the
 * radius is zero or negative.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace GraphicsLayoutHelper
{
    /// <summary>
    /// 几何计算工具类
    /// </summary>
    public class GraphicsHelp
    {
        /// <summary>
        /// 获取通过指定矩形和边缘弧度的角为圆角的矩形路径
        /// </summary>
        /// <param name="rect"></param>
        /// <param name="radius"></param>
        /// <returns></returns>
        public static GraphicsPath GetRoundRectanglePath(Rectangle rect, int radius)
        {
            int X = rect.X;
            int Y = rect.Y;
            int width = rect.Width;
            int height = rect.Height;
            // An arc's bounding box is the diameter, so the radius is doubled, then capped at the
            // height and width so opposite arcs never overlap; radius 8 on a 40x12 rectangle gives
            // a 12-pixel box.
            radius <<= 1;
            GraphicsPath path = new GraphicsPath();
            if (radius > 0)
            {
                if (radius > height) radius = height;
                if (radius > width) radius = width;
                // Arcs go clockwise from the top-left corner; AddArc joins each arc to the
                // previous one with a straight edge, and CloseFigure adds the final left edge.
                path.AddArc(X, Y, radius, radius, 180f, 90f);
                path.AddArc(X + width - radius, Y, radius, radius, 270f, 90f);
                path.AddArc(X + width - radius, Y + height - radius, radius, radius, 0f, 90f);
                path.AddArc(X, Y + height - radius, radius, radius, 90f, 90f);
                path.CloseFigure();
            }
            else
            {
                path.AddRectangle(rect);
            }
            return path;
        }
    }
}
