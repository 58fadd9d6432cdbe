using System.Windows.Forms;

namespace BriraTix.FormAndCtrls
{
    /// <summary>
    /// 下载提示: asks before something is downloaded from the cloud list. Yes downloads, No does
    /// not. The kind picks the message: 1 a whole project, 4 one file (the two the cloud panel
    /// uses); any other value asks in general terms.
    /// </summary>
    public class DownloadProjectTipForm : TipFormBase
    {
        public DownloadProjectTipForm(int tipType)
            : base("下载", GetMessage(tipType))
        {
            AddButton("下载", DialogResult.Yes);
            AddButton("取消", DialogResult.No);
        }

        private static string GetMessage(int tipType)
        {
            switch (tipType)
            {
                case 1:
                    return "确定要把这个项目下载到本地吗？";
                case 4:
                    return "确定要把这个文件下载到本地项目中吗？";
                default:
                    return "确定要下载吗？";
            }
        }
    }
}
