/*
 * Prism event with a bool payload; CountlyManager ends its session when it is published.
 */
using Microsoft.Practices.Prism.Events;

namespace LANVOTRA.Business.EventNames
{
    public class CloseTrackEvent: CompositePresentationEvent<bool>
    {    
    }
}
