using System;

namespace GraphicsLayoutHelper
{
    /// <summary>
    /// 通知类
    /// </summary>
    public class Notification
    {
        /// <summary>
        /// 通知类型
        /// </summary>
        public Enum Type { get; set; }

        /// <summary>
        /// 附带的参数
        /// </summary>
        public object[] Params { get; set; }

        /// <summary>
        /// 通知目标
        /// </summary>
        public object Target { get; set; }

        /// <summary>
        /// Plain property bag. MouseDownNotice ignores notes whose Target is null.
        /// </summary>
        public Notification()
        {
        }
    }

}
