using System;
using System.Windows.Forms;

namespace BriraTix.FormAndCtrls
{
    /// <summary>
    /// What the user chose in LoadFileTipForm, of its two choices.
    /// </summary>
    public enum ActionResult
    {
        /// <summary>Import the file anyway, as a new copy with new identifiers.</summary>
        CreateNew = 0,

        /// <summary>Leave the file and open the project already holding it.</summary>
        LoadCurrent = 1,
    }

    /// <summary>
    /// 导入文件提示: shown when an imported file's project or map already exists. Either choice
    /// closes the dialog with OK and sets ActionResult; Cancel imports nothing.
    /// </summary>
    public class LoadFileTipForm : TipFormBase
    {
        public LoadFileTipForm()
            : base("导入文件", "该文件已经导入过了。\n要再导入一份新的副本，还是打开已有的项目？")
        {
            ClientSize = new System.Drawing.Size(420, 130);
            AddButton("导入新副本", "btn_CreateNew", (sender, e) => Choose(ActionResult.CreateNew));
            AddButton("打开已有项目", "btn_LoadCurrent", (sender, e) => Choose(ActionResult.LoadCurrent));
            AddButton("取消", DialogResult.Cancel);
        }

        /// <summary>
        /// The choice made; read it after ShowDialog returned OK.
        /// </summary>
        public ActionResult ActionResult { get; set; } = ActionResult.CreateNew;

        private void Choose(ActionResult result)
        {
            ActionResult = result;
            DialogResult = DialogResult.OK;
        }
    }
}
