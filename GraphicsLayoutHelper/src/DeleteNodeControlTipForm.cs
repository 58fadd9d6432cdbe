using CCWin;
using System;
using System.Windows.Forms;

namespace GraphicsLayoutHelper
{
    /// <summary>
    /// 删除节点提示窗口: asks before a node is deleted. ShowDialog returns OK to delete and Cancel
    /// to keep the node. Enable is false once the user ticks "不再提示" (don't ask again); the
    /// caller stores it either way. The caller places the window through Location before showing
    /// it.
    /// </summary>
    public partial class DeleteNodeControlTipForm : CCSkinMain
    {
        public DeleteNodeControlTipForm()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// 是否继续提示: true unless "不再提示" is ticked.
        /// </summary>
        public bool Enable
        {
            get { return !this.checkBox_NoTip.Checked; }
            set { this.checkBox_NoTip.Checked = !value; }
        }

        private void button_OK_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
        }

        private void button_Cancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }
    }
}
