/*
 * Describes a school class by its numeric id and name, with its list of students.
 */
using System.Collections.Generic;

namespace Business.JsonData
{
    public class ClassInfo
    {
        public int id { get; set; }
        public string className { get; set; }
        public List<Students> students { get; set; }
    }
}
