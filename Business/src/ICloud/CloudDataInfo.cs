/*
 * Holds a cloud response made of a token, a state, workspace summaries and file records. The
 * constructor starts both lists empty, so callers can add items without null checks.
 */
using Business.JsonData;
using System.Collections.Generic;


namespace Business.ICloud
{
    public class CloudDataInfo
    {
        public string token { get; set; }
        public string state { get; set; }
        public List<WorkSpaceInfo> tworkspaces { get; set; }
        public List<ServerMapModel> tfiles { get; set; }

        public CloudDataInfo()
        {
            tworkspaces = new List<WorkSpaceInfo>();
            tfiles = new List<ServerMapModel>();
        }
    }
}
