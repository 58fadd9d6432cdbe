/*
 * Recycle-bin entry for a deleted map, folder or project, built from the model it records,
 * together with an order-sensitive comparison of two record lists.
 */
using System.Collections.Generic;
using System.Linq;
using Business.Enum;

namespace Business.BusinessModel
{
    /// <summary>
    /// 回收站记录：被删除的项目或文件
    /// </summary>
    public class RecycleRecord
    {
        public string identifier { get; set; }
        public RecycleRecordType type { get; set; }
        public string name { get; set; }

        public RecycleRecord()
        {
        }

        public RecycleRecord(MapModel mapModel)
        {
            identifier = mapModel.identifier;
            name = mapModel.name;
            // Only MMMapType.Group becomes a Group record; every other map type is recorded as
            // File.
            type = mapModel.fileType == MMMapType.Group ? RecycleRecordType.Group : RecycleRecordType.File;
        }

        public RecycleRecord(WorkSpaceModel workSpaceModel)
        {
            identifier = workSpaceModel.identifier;
            name = workSpaceModel.name;
            type = RecycleRecordType.Project;
        }

        /// <summary>
        /// True when both lists hold the same records in the same order.
        /// </summary>
        public static bool CompairRecordList(List<RecycleRecord> first, List<RecycleRecord> second)
        {
            // A null on either side, even when both are null, counts as different.
            if (first == null || second == null)
            {
                return false;
            }
            // Each record is reduced to its identifier followed by its type's enum name, so "abc"
            // with Group gives "abcGroup". The name is ignored, and the same records in a
            // different order compare unequal.
            return first.Select(r => r.identifier + r.type).SequenceEqual(second.Select(r => r.identifier + r.type));
        }
    }
}
