/*
 * SQLite row for one node, keyed by identifier. The identifier lists, the content-width
 * dictionary, the image size and the font, which NodeModel holds as structured values, are stored
 * here as text columns. Alignment and nodeType are stored as integers.
 */
using SQLite;

namespace Entity
{
    /// <summary>
    /// 节点表
    /// </summary>
    public class NodeTable
    {
        [PrimaryKey]
        public string identifier { get; set; }
        public string sourceIdentifier { get; set; }
        public string parentIdentifier { get; set; }
        public string mapIdentifier { get; set; }
        public int nodeType { get; set; }
        public bool hideSubNode { get; set; }
        public string nodeString { get; set; }
        public string subNodeIdentifiers { get; set; }
        public string contentMapIdentifiers { get; set; }
        public string font { get; set; }
        public string leftNodeIDs { get; set; }
        public string rightNodeIDs { get; set; }
        public string customContentWidth { get; set; }
        public string imageSize { get; set; }
        public string contentImageUrl { get; set; }
        public string borderColor { get; set; }
        public string contentColor { get; set; }
        public string textColor { get; set; }
        public int alignment { get; set; }
        public string formulaString { get; set; }
    }
}
