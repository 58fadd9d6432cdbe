using System;
using System.Drawing;
using System.Windows.Forms;

namespace BriraTix.FormAndCtrls
{
    /// <summary>
    /// 分享提示: a small borderless note, shown below the share button after the page link was put
    /// on the clipboard. It closes itself after a few seconds, or on a click.
    /// </summary>
    public class ShareTipForm : Form
    {
        private readonly Timer _closeTimer;

        public ShareTipForm()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = false;
            TopMost = true;
            BackColor = Color.FromArgb(255, 255, 225);
            ClientSize = new Size(260, 48);

            Label label = new Label
            {
                Name = "lbl_tip",
                Text = "链接已复制到剪贴板，\n快去粘贴给好友吧！",
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleCenter,
                BorderStyle = BorderStyle.FixedSingle,
            };
            label.Click += (sender, e) => Close();
            Controls.Add(label);

            _closeTimer = new Timer { Interval = 3000 };
            _closeTimer.Tick += (sender, e) => Close();
            Shown += (sender, e) => _closeTimer.Start();
            FormClosed += (sender, e) => _closeTimer.Dispose();
        }
    }
}
