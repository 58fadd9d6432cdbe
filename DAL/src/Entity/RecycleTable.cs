/*
 * SQLite row for one recycle-bin entry, keyed by the deleted item's identifier, with its type
 * stored as an integer.
 */
using SQLite;

namespace Entity
{
    /// <summary>
    /// 回收站记录表
    /// </summary>
    public class RecycleTable
    {
        [PrimaryKey]
        public string identifier { get; set; }
        public int type { get; set; }
        public string name { get; set; }
    }
}
