// Stand-in for the Echovoice.UniversalAnalytics (Google Universal Analytics) client: the client
// (visitor) a tracked event is sent for. It only holds its IDs and user agent.
namespace Echovoice.UniversalAnalytics
{
    public class UAClient
    {
        private string userAgent;

        public UAClient(string clientId, string userId)
        {
            ClientId = clientId;
            UserId = userId;
        }

        internal string ClientId { get; }
        internal string UserId { get; }

        public void UserAgentOverride(string userAgent)
        {
            this.userAgent = userAgent;
        }
    }
}
