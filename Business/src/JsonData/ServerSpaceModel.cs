/*
 * Workspace record as sent by the server; DownloadModel converts it with ToModel and links it
 * through rootFileIdentifier to its root map.
 */
using Business.BusinessModel;
using Business.Enum;

namespace Business.JsonData
{
    public class ServerSpaceModel
    {
        public string identifier { get; set; }

        public string rootFileIdentifier { get; set; }

        public string name { get; set; }
        public string lastOpenFileID { get; set; }
    }
}
