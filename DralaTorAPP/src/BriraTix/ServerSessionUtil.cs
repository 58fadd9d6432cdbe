/*
 * Passes the window's sync-server calls to a new ServerHelp on each call and returns its results,
 * with the request status written back through the ref state string. Download methods hand the
 * received model to SaveData for the given client type and return its workspaces, or an empty list
 * when nothing came back. Upload methods convert the models to entity lists first.
 */
using System.Collections.Generic;
using Business;
using Business.BusinessModel;
using Business.BusinessModel.Extension;
using Business.Enum;
using Business.ICloud;
using Business.JsonData;

namespace BriraTix
{
    /// <summary>
    /// The window's calls to the sync server, in the forms the window uses, passed on to ServerHelp;
    /// downloads are saved locally (or into the cloud cache for the cloud client) as they arrive.
    /// </summary>
    public static class ServerSessionUtil
    {
        public static List<Project> RequestProjectList(ref string state)
        {
            return new ServerHelp().RequestProjectList(ref state);
        }

        public static CloudDataInfo RequestDataInfoList(User user, List<string> workspaceIds, ref string state)
        {
            return new ServerHelp().RequestDataInfoList(user, workspaceIds, ref state);
        }

        public static List<WorkSpaceModel> RequestFileList(List<FileList> fileLists, ref string state, ClientType clientType)
        {
            DownloadModel model = new ServerHelp().DownloadFile(fileLists, ref state);
            // A null download gives an empty list. Unlike RequestProjectData, no status code is
            // checked here.
            return model == null ? new List<WorkSpaceModel>() : model.SaveData(clientType);
        }

        public static List<WorkSpaceModel> RequestProjectData(List<Project> projects, ref string state, ClientType clientType)
        {
            DownloadModel model = new ServerHelp().RequestProjectData(projects, ref state);
            if (model == null) return new List<WorkSpaceModel>();
            // ServerHelp leaves the reply's state code to its caller here.
            state = model.state;
            // Only status "200" saves the data. Any other code, such as "500", returns an empty
            // list and leaves that code in state for the caller.
            return state == "200" ? model.SaveData(clientType) : new List<WorkSpaceModel>();
        }

        public static void UploadFileData(User user, List<WorkSpaceModel> spaces, List<MapModel> maps, List<NodeModel> nodes, List<ImageRecord> images, out string uploadTime)
        {
            // Images pass through unconverted, and uploadTime is filled by ServerHelp.
            new ServerHelp().UploadFileData(user, spaces.ToEntityList(), maps.ToEntityList(), nodes.ToEntityList(), images, out uploadTime);
        }

        public static void UploadProjectData(List<WorkSpaceModel> spaces, ref string state)
        {
            // The progress callback does nothing, so no upload progress reaches the caller.
            new ServerHelp().UploadSelectProjectData(spaces, ref state, process => { });
        }

        public static string GetSpecialWebUrl(ref string state)
        {
            return new ServerHelp().GetSpecialWebUrl(ref state);
        }

        public static SchoolInfoModel GetSchoolInfo(ref string state)
        {
            return new ServerHelp().GetSchoolInfo(ref state);
        }
    }
}
