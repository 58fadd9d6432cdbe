using System.Collections.Generic;
using System.Linq;
using Business.BusinessModel.Extension;
using Business.Enum;

namespace Business.BusinessModel
{
    /// <summary>
    /// 文件：文件夹（Group）或导图（Item）
    /// </summary>
    public class MapModel
    {
        public string identifier { get; set; }
        public string sourceIdentifier { get; set; }
        public string workSpaceIdentifier { get; set; }
        public string parentIdentifier { get; set; }
        public string rootNodeIdentifier { get; set; }
        public List<string> childsIdentifiers { get; set; } = new List<string>();
        public string name { get; set; }
        public MMMapType fileType { get; set; }

        /// <summary>
        /// The file type as a number: the same value as fileType.
        /// </summary>
        public int type
        {
            get { return (int)fileType; }
            set { fileType = (MMMapType)value; }
        }
        public PageLayoutType layoutType { get; set; }
        public MMLineType lineType { get; set; }
        public int skinIndex { get; set; }
        public bool expanded { get; set; }
        public string fontName { get; set; }
        public int fontSize { get; set; }
        public int fontStyle { get; set; }
        public string backColor { get; set; }
        public string uploadTime { get; set; }

        public bool CanSave { get; set; } = true;

        public WorkSpaceModel WorkSpaceModel { get; set; }
        public MapModel ParentFileModel { get; set; }
        public List<MapModel> ChildFileModels { get; set; } = new List<MapModel>();
        public NodeModel RootNodeModel { get; set; }
        public List<NodeModel> NodeModels { get; set; } = new List<NodeModel>();

        /// <summary>
        /// The node whose content map this is, if any.
        /// </summary>
        public NodeModel sourceNodeModel { get; set; }

        /// <summary>
        /// A project's root folder has no parent.
        /// </summary>
        public bool IsRootMap
        {
            get { return string.IsNullOrEmpty(parentIdentifier); }
        }

        /// <summary>
        /// This map and every map below it, parents before children.
        /// </summary>
        public List<MapModel> GetAllMapModel()
        {
            List<MapModel> list = new List<MapModel> { this };
            foreach (MapModel child in ChildFileModels)
            {
                list.AddRange(child.GetAllMapModel());
            }
            return list;
        }

        /// <summary>
        /// This map when it is a folder, else the nearest folder above it; null when none.
        /// </summary>
        public MapModel GetFirstFolderMap()
        {
            MapModel map = this;
            while (map != null && map.fileType != MMMapType.Group)
            {
                map = map.ParentFileModel;
            }
            return map;
        }

        /// <summary>
        /// This map when it is a mind map, else the first mind map below it; null when none.
        /// </summary>
        public MapModel GetFirstItemMapModel()
        {
            return GetAllMapModel().FirstOrDefault(m => m.fileType == MMMapType.Item);
        }

        public int GetNodesCount()
        {
            return RootNodeModel != null ? RootNodeModel.GetAllNodes().Count : NodeModels.Count;
        }

        /// <summary>
        /// This map with the maps and nodes below it, as written into an export file.
        /// </summary>
        public MMMapExportModel ToExportEntity()
        {
            List<MapModel> maps = GetAllMapModel();
            return new MMMapExportModel
            {
                identifier = identifier,
                workSpaceIdentifier = workSpaceIdentifier,
                files = maps.ToTableList(),
                nodes = maps.Where(m => m.RootNodeModel != null).SelectMany(m => m.RootNodeModel.GetAllNodes()).ToList().ToTableList()
            };
        }
    }
}
