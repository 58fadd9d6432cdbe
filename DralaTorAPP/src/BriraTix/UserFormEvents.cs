using Microsoft.Practices.Prism.Events;

namespace BriraTix
{
    /// <summary>
    /// Asks the sign-in window (UserFormManager) to show the view for the given state.
    /// </summary>
    public class ChangeFormEvent : CompositePresentationEvent<UserFormType> { }

    /// <summary>
    /// Gives the sign-in window the user's details to fill in (email, and password when signed in).
    /// </summary>
    public class SendUserInformation : CompositePresentationEvent<Common.UserInformation> { }
}
