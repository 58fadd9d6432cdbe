/*
 * Describes one file entry: its name, path, sha string, size, several URL forms and a type, plus
 * its content and the encoding that content uses.
 */
namespace Business.JsonData
{

    public class SoftInformation
    {
        public string name { get; set; }
        public string path { get; set; }
        public string sha { get; set; }
        public int size { get; set; }
        public string url { get; set; }
        public string html_url { get; set; }
        public string git_url { get; set; }
        public string download_url { get; set; }
        public string type { get; set; }
        public string content { get; set; }
        public string encoding { get; set; }
    }
}
