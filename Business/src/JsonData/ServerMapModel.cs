/*
 * One map file record as sent by the server. SaveData converts it to a MapModel with ToModel.
 * After conversion, childsIdentifiers and rootNodeIdentifier are what RebuildRelationship follows
 * to attach child maps and the root node.
 */
using Business.BusinessModel;
using Business.Enum;

namespace Business.JsonData
{
    public class ServerMapModel
    {
        public string identifier { get; set; }

        public string workSpaceIdentifier { get; set; }

        public string parentIdentifier { get; set; }
        public string rootNodeIdentifier { get; set; }

        public string name { get; set; }

        public int skinIndex { get; set; }

        public bool expanded { get; set; }

        public int type { get; set; }
        public int layoutType { get; set; }
        public int lineType { get; set; }

        public string childsIdentifiers { get; set; }

        public string uploadTime { get; set; }
    }
}
