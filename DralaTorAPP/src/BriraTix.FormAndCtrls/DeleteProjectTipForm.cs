using System.Windows.Forms;

namespace BriraTix.FormAndCtrls
{
    /// <summary>
    /// 删除项目提示: asks before a whole project goes to the local recycle bin. OK deletes, Cancel
    /// keeps it. The caller centres it on the main window's top edge (StartPosition is Manual).
    /// </summary>
    public class DeleteProjectTipForm : TipFormBase
    {
        public DeleteProjectTipForm()
            : base("删除项目", "确定要删除该项目及其中的全部知识结构图吗？\n删除后可以在回收站中找回。")
        {
            StartPosition = FormStartPosition.Manual;
            AddButton("删除", DialogResult.OK);
            AddButton("取消", DialogResult.Cancel);
        }
    }
}
