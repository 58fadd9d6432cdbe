/*
 * One node of a map as sent by the server, with its text, style, image and formula data kept as
 * strings and numbers. SaveData turns each record into a NodeModel through ToModel. After that
 * conversion, subNodeIdentifiers and contentMapIdentifiers hold the references that
 * RebuildRelationship turns into parent, child and content-map links. Lists of identifiers arrive
 * here as single strings.
 */
using Business.BusinessModel;
using Business.BusinessModel.Extension;
using Business.Enum;

namespace Business.JsonData
{
    public class ServerNodeModel
    {
        public string identifier { get; set; }

        public string parentIdentifier { get; set; }
        public string mapIdentifier { get; set; }

        public int nodeType { get; set; }

        public bool hideSubNode { get; set; }

        public string nodeString { get; set; }

        public string contentImageURL { get; set; }

        public int alignment { get; set; }

        public string subNodeIdentifiers { get; set; }

        public string font { get; set; }

        public string textColor { get; set; }

        public string borderColor { get; set; }

        public string contentColor { get; set; }

        public string imageSize { get; set; }

        public string contentMapIdentifiers { get; set; }
        public string leftNodeIDs { get; set; }
        public string rightNodeIDs { get; set; }

        public string imageUrl { get; set; }
        public string mutiContentWidth { get; set; }
        public string formulaString { get; set; }
    }
}
