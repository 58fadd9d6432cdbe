using Microsoft.Practices.Prism.Events;

namespace Infrastucture
{
    /// <summary>
    /// The one event aggregator that every part publishes to and subscribes on.
    /// </summary>
    public class EventAggregatorRepository
    {
        private static readonly EventAggregatorRepository _instance = new EventAggregatorRepository();

        public EventAggregator eventAggregator { get; private set; }

        private EventAggregatorRepository()
        {
            eventAggregator = new EventAggregator();
        }

        public static EventAggregatorRepository GetInstance()
        {
            return _instance;
        }
    }
}
