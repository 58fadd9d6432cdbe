using System;
using System.Windows.Forms;

namespace BriraTix.FormAndCtrls
{
    /// <summary>
    /// 删除地图提示: asks before a map goes to the local recycle bin. OK deletes, Cancel keeps it.
    /// The caller places it above the selected tree node (StartPosition is Manual).
    /// </summary>
    public class DeleteMapTipForm : TipFormBase
    {
        private Timer _fadeTimer;

        public DeleteMapTipForm()
            : base("删除", "确定要删除选中的知识结构图吗？\n删除后可以在回收站中找回。")
        {
            StartPosition = FormStartPosition.Manual;
            AddButton("删除", DialogResult.OK);
            AddButton("取消", DialogResult.Cancel);
        }

        /// <summary>
        /// Makes the dialog fade in when it is shown (the stand-in for the Windows AnimateWindow
        /// blend); it always ends fully opaque.
        /// </summary>
        public void SetAnimateWindow()
        {
            if (_fadeTimer != null)
            {
                return;
            }
            Opacity = 0.2;
            _fadeTimer = new Timer { Interval = 20 };
            _fadeTimer.Tick += (sender, e) =>
            {
                if (Opacity >= 0.95)
                {
                    Opacity = 1.0;
                    _fadeTimer.Stop();
                }
                else
                {
                    Opacity += 0.2;
                }
            };
            Shown += (sender, e) => _fadeTimer.Start();
            FormClosed += (sender, e) => _fadeTimer.Dispose();
        }
    }
}
