namespace BriraTix.FormAndCtrls
{
    /// <summary>
    /// 下载等待窗口 of the cloud panel: the WaitingForm set for a download. The panel keeps one and
    /// shows and hides it around each download.
    /// </summary>
    public class WaitingDownloadForm : WaitingForm
    {
        public WaitingDownloadForm()
        {
            SetState(CloudState.Download);
        }
    }
}
