using System;
using Microsoft.Practices.Prism.Events;

namespace Infrastucture.EventNames
{
    /// <summary>
    /// An exception caught anywhere, for the tracking managers.
    /// </summary>
    public class SendExceptionEvent : CompositePresentationEvent<Exception> { }

    /// <summary>
    /// The name of a user action, for the tracking managers.
    /// </summary>
    public class TrackMessageEvent : CompositePresentationEvent<string> { }
}

namespace Infrastucture
{
    /// <summary>
    /// The login state changed: true logged in, false logged out.
    /// </summary>
    public class LoginNotify : CompositePresentationEvent<bool> { }

    /// <summary>
    /// An upload to the cloud finished.
    /// </summary>
    public class UploadSuccessEvent : CompositePresentationEvent<bool> { }
}
