/*
 * SQLite row for one map or folder, keyed by identifier, with its children stored in a single text
 * column and its layout, line, skin and font settings as plain values.
 */
using SQLite;

namespace Entity
{
    /// <summary>
    /// 文件（导图、文件夹）表
    /// </summary>
    public class FileTable
    {
        /// <summary>
        /// As the primary key, identifier allows one row per map or folder.
        /// </summary>
        [PrimaryKey]
        public string identifier { get; set; }
        public string sourceIdentifier { get; set; }
        public string workSpaceIdentifier { get; set; }
        public string parentIdentifier { get; set; }
        public string rootNodeIdentifier { get; set; }
        public string childsIdentifiers { get; set; }
        public string name { get; set; }
        /// <summary>
        /// When the row is built from server data, type and fileType hold the same value.
        /// </summary>
        public int type { get; set; }
        public int fileType { get; set; }
        public int layoutType { get; set; }
        public int lineType { get; set; }
        public int skinIndex { get; set; }
        public bool expanded { get; set; }
        public string fontName { get; set; }
        public int fontSize { get; set; }
        public int fontStyle { get; set; }
        public string backColor { get; set; }
        public string uploadTime { get; set; }
    }
}
