using System.Windows.Forms;

namespace BriraTix.FormAndCtrls
{
    /// <summary>
    /// 彻底删除提示: asks before an item is removed from the local recycle bin for good. OK deletes,
    /// Cancel keeps it. The caller places it (StartPosition is Manual).
    /// </summary>
    public class CompleteDeleteTipForm : TipFormBase
    {
        public CompleteDeleteTipForm()
            : base("彻底删除", "彻底删除后将无法恢复，确定要删除吗？")
        {
            StartPosition = FormStartPosition.Manual;
            AddButton("彻底删除", DialogResult.OK);
            AddButton("取消", DialogResult.Cancel);
        }
    }
}
