/*
 * Pairs a name with an identifier; the second constructor sets both in one call.
 */
namespace Business.JsonData
{
    public class FileList
    {
        public string name { get; set; }
        public string identifier { get; set; }
        public FileList() { }
        public FileList(string _name, string _identifier) { name = _name; identifier = _identifier; }
    }
}
