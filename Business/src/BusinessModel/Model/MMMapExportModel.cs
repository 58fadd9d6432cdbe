using System.Collections.Generic;
using System.Linq;
using Business.BusinessModel.Extension;
using Business.JsonData;
using Entity;

namespace Business.BusinessModel
{
    /// <summary>
    /// The content of an export file: a map with the maps and nodes below it, as rows.
    /// </summary>
    public class MMMapExportModel
    {
        public string identifier { get; set; }
        public string workSpaceIdentifier { get; set; }
        public List<FileTable> files { get; set; } = new List<FileTable>();
        public List<NodeTable> nodes { get; set; } = new List<NodeTable>();

        /// <summary>
        /// Rebuilds the exported map with its child maps and node trees.
        /// </summary>
        public MapModel ToModel()
        {
            List<MapModel> maps = files.ToModelList();
            new DownloadModel().RebuildRelationship(new List<WorkSpaceModel>(), maps, nodes.ToModelList());
            return maps.FirstOrDefault(m => m.identifier == identifier);
        }
    }
}
