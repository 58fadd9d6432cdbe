namespace BriraTix.FormAndCtrls
{
    /// <summary>
    /// Which way the cloud dialogs (CloudProjectListForm, WaitingForm) move projects.
    /// </summary>
    public enum CloudState
    {
        Upload = 0,
        Download = 1,
    }
}
