using System;

namespace Business.Enum
{
    /// <summary>
    /// Numbering starts at 1, so a stored zero maps to no named value.
    /// </summary>
    public enum RecycleRecordType
    {
        /// <summary>
        /// 项目
        /// </summary>
        Project = 1,

        /// <summary>
        /// 文件
        /// </summary>
        File = 2,

        /// <summary>
        /// 分类
        /// </summary>
        Group = 3,
    }
}
