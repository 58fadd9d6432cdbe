using System;
using System.Drawing;
using System.Windows.Forms;

namespace BriraTix.FormAndCtrls
{
    /// <summary>
    /// 等待窗口: a small window shown while projects go to or come from the cloud: a title line and
    /// a progress bar that either runs without end (StartAnimation) or shows a percentage
    /// (SetProcess). It has no close box; the code that showed it closes it.
    /// </summary>
    public class WaitingForm : Form
    {
        private readonly Label _title;
        private readonly ProgressBar _progress;
        private readonly Label _percent;

        public WaitingForm()
            : this(false)
        {
        }

        /// <param name="showProcess">true shows the percentage given to SetProcess.</param>
        public WaitingForm(bool showProcess)
        {
            Text = "云同步";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            ClientSize = new Size(320, 96);

            _title = new Label
            {
                Name = "lbl_title",
                Text = "请稍候…",
                Location = new Point(16, 14),
                Size = new Size(288, 22),
                TextAlign = ContentAlignment.MiddleLeft,
            };
            _progress = new ProgressBar
            {
                Name = "progressBar",
                Location = new Point(16, 46),
                Size = new Size(showProcess ? 240 : 288, 20),
                Minimum = 0,
                Maximum = 100,
                Style = ProgressBarStyle.Blocks,
            };
            _percent = new Label
            {
                Name = "lbl_percent",
                Text = "0%",
                Location = new Point(262, 46),
                Size = new Size(42, 20),
                TextAlign = ContentAlignment.MiddleRight,
                Visible = showProcess,
            };
            Controls.Add(_title);
            Controls.Add(_progress);
            Controls.Add(_percent);
        }

        /// <summary>
        /// Sets the title for an upload or a download.
        /// </summary>
        public void SetState(CloudState state)
        {
            if (state == CloudState.Download)
            {
                Text = "下载";
                _title.Text = "正在下载，请稍候…";
            }
            else
            {
                Text = "上传";
                _title.Text = "正在上传，请稍候…";
            }
        }

        public void SetTitle(string title)
        {
            _title.Text = title ?? "";
        }

        /// <summary>
        /// Runs the progress bar without end until StopAnimation.
        /// </summary>
        public void StartAnimation()
        {
            _progress.Style = ProgressBarStyle.Marquee;
            _progress.MarqueeAnimationSpeed = 30;
        }

        public void StopAnimation()
        {
            _progress.MarqueeAnimationSpeed = 0;
            _progress.Style = ProgressBarStyle.Blocks;
        }

        /// <summary>
        /// Shows how far the work is, in percent (0 to 100; values outside are clamped).
        /// </summary>
        public void SetProcess(double process)
        {
            int value = (int)Math.Round(Math.Max(0.0, Math.Min(100.0, process)));
            _progress.Style = ProgressBarStyle.Blocks;
            _progress.Value = value;
            _percent.Text = value + "%";
        }
    }
}
