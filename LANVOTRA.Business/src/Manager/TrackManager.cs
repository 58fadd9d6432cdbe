/*
 * Sends usage events to Google Universal Analytics and keeps per-user creation counters that
 * survive restarts. The constructor loads a TrackModel from ConfigHelper JSON, or creates a fresh
 * one, and uses its two GUIDs to identify the client. It also subscribes so that every tracked
 * message is sent under the category Cloud_User. Each Record method increments one counter, sends
 * a bucketed action, then writes the whole model back.
 */
using LANVOTRA.Business.Model;
using Common;
using Infrastucture;
using Infrastucture.EventNames;
using System;
using Echovoice.UniversalAnalytics;
using Newtonsoft.Json;

namespace LANVOTRA.Business.Manager
{
    public class TrackManager
    {
        private UATracker tracker;
        private UAClient client;
        /// <summary>
        /// Shared by all Record methods; its counters and ids are the persisted state.
        /// </summary>
        private readonly TrackModel trackModel;

        #region
        private static TrackManager _Instance;
        /// <summary>
        /// Category names and action prefixes; the Record methods append a count bucket to the
        /// action.
        /// </summary>
        string Track_Event_Category_Create_Map = "Create_Map";
        string Track_Event_Category_Create_Node = "Create_Node";
        string Track_Event_Category_Create_Comment = "Create_Comment";

        string Track_Event_Action_Create_Map_Count = "Create_Map_Count";
        string Track_Event_Action_Create_Node_Count = "Create_Node_Count";
        string Track_Event_Action_Create_Comment_Count = "Create_Comment_Count";

        private TrackManager()
        {
            String trackModelStr = ConfigHelper.GetTrackModel();
            tracker = new UATracker("UA-XXXXXXXXX-X");
            trackModel = JsonConvert.DeserializeObject<TrackModel>(trackModelStr);
            // A freshly created model is not saved here; its new GUIDs reach storage only when a
            // Record method next runs.
            if (trackModel == null)
            {
                trackModel = new TrackModel();
            }
            client = new UAClient(trackModel.clientID, trackModel.Id);
            EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<TrackMessageEvent>().Subscribe(GetTrackMessage);
        }

        private void GetTrackMessage(string eventName)
        {
            RecordEvent("Cloud_User", eventName);
        }

        public static TrackManager Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new TrackManager();
                }
                return _Instance;
            }
        }
        #endregion

        public void Init(string channel, string version)
        {
            // Channel "store" and version "2.0" on Windows NT give "store/store (Windows Win32NT)
            // Version/2.0"; Platform is the PlatformID enum name.
            var userAgent = channel + "/" + channel + " (Windows " + Environment.OSVersion.Platform + ") Version/" + version;
            client.UserAgentOverride(userAgent);
        }

        private void RecordEvent(string catogory, string action)
        {
            // The returned task is not awaited, so send failures are not seen here.
            tracker.TrackEventAsync(catogory, action, client);
        }
        /// <summary>
        /// 创建了多少普通主体，GA记录
        /// </summary>
        public void RecordNormalNode()
        {
            trackModel.normalNodeCount++;
            string value = "";
            // Counts 1 to 10 are sent as themselves and anything above as more10, while the stored
            // counter keeps growing. The third node sends Create_Node_Count3 and the eleventh
            // sends Create_Node_Countmore10.
            if (trackModel.normalNodeCount > 10)
            {
                value = "more10";
            }
            else
            {
                value = trackModel.normalNodeCount.ToString();
            }
            string actionModel = Track_Event_Action_Create_Node_Count + value;
            RecordEvent(Track_Event_Category_Create_Node, actionModel);
            ConfigHelper.UpdateTrackModel(JsonConvert.SerializeObject(trackModel));
        }

        /// <summary>
        /// 创建了多少标签节点，GA记录
        /// </summary>
        public void RecordLabelNode()
        {
            trackModel.labelNodeCount++;
            string value = "";
            // Same bucketing as RecordNormalNode, under the Create_Comment category.
            if (trackModel.labelNodeCount > 10)
            {
                value = "more10";
            }
            else
            {
                value = trackModel.labelNodeCount.ToString();
            }
            string actionModel = Track_Event_Action_Create_Comment_Count + value;
            RecordEvent(Track_Event_Category_Create_Comment, actionModel);
            ConfigHelper.UpdateTrackModel(JsonConvert.SerializeObject(trackModel));
        }

        /// <summary>
        /// 创建了多少文件，GA记录
        /// </summary>
        public void RecordFile()
        {
            trackModel.fileCount++;
            string value = "";
            // Same bucketing; the eleventh file sends Create_Map_Countmore10.
            if (trackModel.fileCount > 10)
            {
                value = "more10";
            }
            else
            {
                value = trackModel.fileCount.ToString();
            }
            string actionModel = Track_Event_Action_Create_Map_Count + value;
            RecordEvent(Track_Event_Category_Create_Map, actionModel);
            // Saved after sending, so the count survives a restart.
            ConfigHelper.UpdateTrackModel(JsonConvert.SerializeObject(trackModel));
        }
    }
}
