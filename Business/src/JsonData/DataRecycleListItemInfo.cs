/*
 * Describes one entry in a recycle list: the item's id, name, identifier, owning user and numeric
 * type, plus recycle and expiry times as strings.
 */
namespace Business.JsonData
{
    public class DataRecycleListItemInfo
    {
        public int id { get; set; }
        public string name { get; set; }
        public string identifier { get; set; }
        public string expireTime { get; set; }
        public string recycleTime { get; set; }
        public int type { get; set; }
        public string userId { get; set; }
    }
}
