namespace BriraTix.FormAndCtrls
{
    /// <summary>
    /// Which way the cloud dialogs (CloudProjectListForm, WaitingForm) move projects.
    /// DralaTor.TreeAndCloud.cs names the upload state Uploading: the same value as Upload.
    /// </summary>
    public enum CloudState
    {
        Upload = 0,
        Download = 1,

        /// <summary>Same as Upload.</summary>
        Uploading = Upload,
    }
}
