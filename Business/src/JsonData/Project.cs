/*
 * Holds a project's name and identifier as plain strings.
 */
namespace Business.JsonData
{
    public class Project
    {
        public string name { get; set; }
        public string identifier { get; set; }
    }
}
