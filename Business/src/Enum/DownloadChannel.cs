using System;

namespace Business.Enum
{
    ///<summary>
    /// 下载渠道 (标记)
    ///</summary>
    [Flags]
    public enum DownloadChannel
    {
        /// <summary>
        /// 学生升级接口
        /// </summary>
        SchoolUpdate = 0,

        /// <summary>
        /// 教师升级接口
        /// </summary>
        Teacher = 0x0001,

        /// <summary>
        /// 应用升级接口
        /// </summary>
        DralaTor = 0x0002,
    }

   
}
