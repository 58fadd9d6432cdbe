/*
 * SQLite row for one workspace, keyed by identifier, holding its name, its root file and the file
 * opened last.
 */
using SQLite;

namespace Entity
{
    /// <summary>
    /// 工作空间表
    /// </summary>
    public class WorkSpaceTable
    {
        [PrimaryKey]
        public string identifier { get; set; }
        public string name { get; set; }
        public string rootFileIdentifier { get; set; }
        public string lastOpenFileID { get; set; }
    }
}
