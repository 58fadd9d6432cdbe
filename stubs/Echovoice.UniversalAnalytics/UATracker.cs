// Stand-in for the Echovoice.UniversalAnalytics (Google Universal Analytics) client: the tracker.
// It sends nothing over the network: events are only kept in memory and every call completes
// at once.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Echovoice.UniversalAnalytics
{
    public class UATracker
    {
        private readonly string trackingId;
        private readonly List<string> events = new List<string>();

        public UATracker(string trackingId)
        {
            this.trackingId = trackingId;
        }

        public Task TrackEventAsync(string category, string action, UAClient client)
        {
            lock (events)
            {
                events.Add(category + "/" + action + " (client " + client?.ClientId + ")");
            }
            return Task.CompletedTask;
        }
    }
}
