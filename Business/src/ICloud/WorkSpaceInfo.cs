/*
 * Describes one workspace in a cloud listing: its name, identifier, modify and upload times, and
 * file count.
 */
namespace Business.ICloud
{
    public class WorkSpaceInfo
    {
        public string name { get; set; }
        public string identifier { get; set; }
        public string modifyTime { get; set; }
        public string uploadTime { get; set; }
        public int tfileCount { get; set; }
    }
}
