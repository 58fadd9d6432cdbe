// Stand-in for the CountlySDK analytics client. It sends nothing over the network: it only keeps
// the session settings and what was recorded in memory, and every call completes at once.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CountlySDK
{
    /// <summary>
    /// Stores the session settings and appends each recorded event or exception to one list under a
    /// single lock; EndSession only clears the started flag, keeping the settings and entries.
    /// </summary>
    public static class Countly
    {
        private static readonly object gate = new object();
        private static readonly List<string> recorded = new List<string>();
        private static string serverUrl;
        private static string appKey;
        private static string appVersion;
        private static bool sessionStarted;

        public static Task StartSession(string serverUrl, string appKey, string appVersion)
        {
            lock (gate)
            {
                Countly.serverUrl = serverUrl;
                Countly.appKey = appKey;
                Countly.appVersion = appVersion;
                sessionStarted = true;
            }
            return Task.CompletedTask;
        }

        public static Task EndSession()
        {
            lock (gate)
            {
                sessionStarted = false;
            }
            return Task.CompletedTask;
        }

        public static Task RecordEvent(string key)
        {
            lock (gate)
            {
                recorded.Add("event: " + key);
            }
            return Task.CompletedTask;
        }

        public static Task RecordException(string error, string stackTrace)
        {
            lock (gate)
            {
                recorded.Add("exception: " + error + "\n" + stackTrace);
            }
            return Task.CompletedTask;
        }
    }
}
