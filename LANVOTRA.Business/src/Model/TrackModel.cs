/*
 * Persisted tracking state: two GUID identifiers and creation counters, stored as JSON by
 * TrackManager.
 */
using System;

namespace LANVOTRA.Business.Model
{
    public class TrackModel
    {
        public string Id { get; set; }
        public string clientID { get; set; }
        /// <summary>
        /// 创建了多少普通子主题
        /// </summary>
        public int normalNodeCount { get; set; }
        /// <summary>
        /// 创建了多少标签主题
        /// </summary>
        public int labelNodeCount { get; set; }
        /// <summary>
        /// 创建了多少文件
        /// </summary>
        public int fileCount { get; set; }
        /// <summary>
        /// 文件夹
        /// </summary>
        public int projectCount { get; set; }

        /// <summary>
        /// Newtonsoft calls this constructor before filling in stored values, so properties absent
        /// from the JSON keep fresh GUIDs and zero counts.
        /// </summary>
        public TrackModel()
        {
            Id = Guid.NewGuid().ToString();
            clientID = Guid.NewGuid().ToString();
            normalNodeCount = 0;
            labelNodeCount = 0;
            fileCount = 0;
            projectCount = 0;
        }

        /// <summary>
        /// Resets an existing instance to the same state a new one starts with.
        /// </summary>
        public void InitData()
        {
            Id = Guid.NewGuid().ToString(); ;
            clientID = Guid.NewGuid().ToString();
            normalNodeCount = 0;
            labelNodeCount = 0;
            fileCount = 0;
            projectCount = 0;
        }
    }
}
