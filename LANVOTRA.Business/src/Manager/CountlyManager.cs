/*
 * Forwards application-wide aggregator events to the Countly SDK: tracked names become Countly
 * events, published exceptions become crash reports, and a close event ends the session. The
 * subscriptions are made once, when Instance is first read, and Init starts the session.
 */
using CountlySDK;
using Infrastucture;
using Infrastucture.EventNames;
using LANVOTRA.Business.EventNames;
using System;

namespace LANVOTRA.Business.Manager
{
    public class CountlyManager
    {
        #region 单例
        private static CountlyManager _instance;
        public static CountlyManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new CountlyManager();
                }
                return _instance;
            }
        }
        private CountlyManager()
        {
            EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<SendExceptionEvent>().Subscribe(RecordException);
            EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<CloseTrackEvent>().Subscribe(CloseTrackEvent);
            EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<TrackMessageEvent>().Subscribe(GetTrackMessage);
        }
        #endregion
        /// <summary>
        /// This is async void, so callers cannot await the session start. Channel "store" and
        /// version "1.2" give the app version "store/1.2".
        /// </summary>
        public async void Init(string channel, string version)
        {
            string appversion = channel + "/" + version;
            await Countly.StartSession("https://analytics.example", "YOUR_COUNTLY_APP_KEY", appversion);
        }
        private void GetTrackMessage(string eventName)
        {
            Countly.RecordEvent("Cloud_User-- >" + eventName);
        }
        /// <summary>
        /// The bool payload is ignored, so any publish ends the session.
        /// </summary>
        private async void CloseTrackEvent(bool obj)
        {
            await Countly.EndSession();
        }

        private void RecordException(Exception exception)
        {
            // Only the message and stack trace are sent, not the exception type.
            Countly.RecordException(exception.Message, exception.StackTrace);
        }
    }
}
