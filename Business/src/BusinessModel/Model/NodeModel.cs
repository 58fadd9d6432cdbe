/*
 * In-memory node of a map that carries two parallel structures. One is the identifier lists
 * (subNodeIdentifiers, leftNodeIDs and the others), which are what the table and server forms
 * carry. The other is the object links (SubNodeModels, ParentNodeModel, MapModel and the rest),
 * which are filled separately. Every list starts empty rather than null.
 */
using System.Collections.Generic;
using Business.Enum;
using Business.Model;

namespace Business.BusinessModel
{
    /// <summary>
    /// 导图中的一个节点
    /// </summary>
    public class NodeModel
    {
        /// <summary>
        /// Each new instance gets a fresh GUID string, so a node built in code has a unique
        /// identifier until another one is assigned.
        /// </summary>
        public string identifier { get; set; } = System.Guid.NewGuid().ToString();
        public string sourceIdentifier { get; set; }
        public string parentIdentifier { get; set; }
        public string mapIdentifier { get; set; }
        public MMNodeType nodeType { get; set; }
        public bool hideSubNode { get; set; }
        public string nodeString { get; set; } = "";
        public List<string> subNodeIdentifiers { get; set; } = new List<string>();
        public List<string> contentMapIdentifiers { get; set; } = new List<string>();
        public List<string> leftNodeIDs { get; set; } = new List<string>();
        public List<string> rightNodeIDs { get; set; } = new List<string>();
        /// <summary>
        /// The font is held as three separate values here, while NodeTable keeps a single font text
        /// column.
        /// </summary>
        public string fontname { get; set; }
        public int fontsize { get; set; }
        public int fontstyle { get; set; }
        public Dictionary<string, int> customContentWidth { get; set; } = new Dictionary<string, int>();
        public KeyValuePair<int, int> imageSize { get; set; }
        public byte[] contentImage { get; set; }
        public string contentImageUrl { get; set; }
        public string borderColor { get; set; }
        public string contentColor { get; set; }
        public string textColor { get; set; }
        public MMTextAlignment alignment { get; set; }
        public List<FormulaModel> FormulaModels { get; set; } = new List<FormulaModel>();
        public string CreateTime { get; set; }

        public bool CanSave { get; set; } = true;

        public MapModel MapModel { get; set; }
        public NodeModel ParentNodeModel { get; set; }
        /// <summary>
        /// GetAllNodes follows only this list; nodes reachable only through LeftNodeModels,
        /// RightNodeModels or ContentMapModels are not returned.
        /// </summary>
        public List<NodeModel> SubNodeModels { get; set; } = new List<NodeModel>();
        public List<NodeModel> LeftNodeModels { get; set; } = new List<NodeModel>();
        public List<NodeModel> RightNodeModels { get; set; } = new List<NodeModel>();
        public List<MapModel> ContentMapModels { get; set; } = new List<MapModel>();

        /// <summary>
        /// This node and every node below it, parents before children.
        /// </summary>
        public List<NodeModel> GetAllNodes()
        {
            // The walk is pre-order and depth first: a root with children A (which has child A1)
            // and B gives [root, A, A1, B].
            List<NodeModel> list = new List<NodeModel> { this };
            foreach (NodeModel sub in SubNodeModels)
            {
                // Recursion depth equals the depth of the tree below this node.
                list.AddRange(sub.GetAllNodes());
            }
            return list;
        }
    }
}
