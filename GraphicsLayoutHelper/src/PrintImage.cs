/*
 * Holds one printable page: the rendered image, the id of the node it was drawn for, that node's
 * level in the tree, and a page number that is assigned later. Width and Height read through to
 * the image and give 0 when it is null.
 */
using System.Drawing;
using GraphicsLayoutHelper.Properties;

/// <summary>
/// 分页打印功能相关
/// </summary>
namespace GraphicsLayoutHelper {
    /// <summary>
    /// 打印页信息
    /// </summary>
    public class PrintImage {
        /// <summary>
        /// PageNumber is not set here and stays 0 until page numbering assigns it.
        /// </summary>
        public PrintImage(string nodeId, int level, Image img) {
            ResImg = img;
            TargetNodeId = nodeId;
            Level = level;
        }

        /// <summary>
        /// 所在层级数
        /// </summary>
        public int Level { get; set; }
        /// <summary>
        /// 图像对应节点ID
        /// </summary>
        public string TargetNodeId { get; set; }
        /// <summary>
        /// 打印图像
        /// </summary>
        public Image ResImg { get; set; }
        /// <summary>
        /// 对应页序号
        /// </summary>
        public int PageNumber { get; set; }

        public int Width {
            get {
                if (ResImg != null) {
                    return ResImg.Width;
                }
                return 0;
            }
        }

        public int Height {
            get {
                if (ResImg != null) {
                    return ResImg.Height;
                }
                return 0;
            }
        }

    }
}
