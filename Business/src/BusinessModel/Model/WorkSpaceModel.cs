using System.Collections.Generic;

namespace Business.BusinessModel
{
    /// <summary>
    /// 工作空间（项目）：根文件夹及其下所有导图
    /// </summary>
    public class WorkSpaceModel
    {
        public string identifier { get; set; }
        public string name { get; set; }
        public string rootFileIdentifier { get; set; }
        public string lastOpenFileID { get; set; }

        public MapModel rootFileModel { get; set; }
        public List<MapModel> MapModels { get; set; } = new List<MapModel>();

        /// <summary>
        /// False for spaces that live only in memory, such as the guide space.
        /// </summary>
        public bool CanSave { get; set; } = true;
    }
}
