/*
 * Describes an available update: its log lines, version code and name, a numeric update policy, a
 * download URL and a local file path.
 */
using System.Collections.Generic;

namespace Business.JsonData
{
    public class UpdateContent
    {
        public List<string> update_logs { get; set; }
        public string version_code { get; set; }
        public string version_name { get; set; }
        public int update_policy { get; set; }
        public string download_url { get; set; }
        public string filePath { get; set; }
    }
}
