/*
 * A response carrying a token, a state and a list of schools with their classes and students.
 */
using System.Collections.Generic;

namespace Business.JsonData
{
    public class SchoolResult
    {
        public string token { get; set; }
        public string state { get; set; }
        public List<SchoolInfo> studentInfo { get; set; }
    }
}
