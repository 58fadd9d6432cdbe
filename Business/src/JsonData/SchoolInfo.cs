/*
 * Describes a school by its id and name, with the classes it contains.
 */
using System.Collections.Generic;

namespace Business.JsonData
{
    public class SchoolInfo
    {
        public int schoolId { get; set; }
        public string schoolName { get; set; }
        public List<ClassInfo> classInfo { get; set; }
    }
}
