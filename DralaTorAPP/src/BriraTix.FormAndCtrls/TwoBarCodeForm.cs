using System;
using System.Drawing;
using System.Windows.Forms;

namespace BriraTix.FormAndCtrls
{
    /// <summary>
    /// 二维码弹窗: a borderless popup showing the QQ-group code bitmap next to its button. The main
    /// window shows, hides and places it, and hides it on a click anywhere else.
    /// </summary>
    public class TwoBarCodeForm : Form
    {
        private const int MinSide = 160;

        public TwoBarCodeForm(Bitmap bitmap)
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = false;
            TopMost = true;
            BackColor = Color.White;

            int width = bitmap == null ? MinSide : Math.Max(bitmap.Width, MinSide);
            int height = bitmap == null ? MinSide : Math.Max(bitmap.Height, MinSide);

            PictureBox picture = new PictureBox
            {
                Name = "pictureBox_Code",
                Image = bitmap,
                SizeMode = PictureBoxSizeMode.Zoom,
                Dock = DockStyle.Fill,
            };
            Label caption = new Label
            {
                Name = "lbl_caption",
                Text = "扫一扫，加入QQ群",
                Dock = DockStyle.Bottom,
                Height = 22,
                TextAlign = ContentAlignment.MiddleCenter,
            };
            Controls.Add(picture);
            Controls.Add(caption);
            ClientSize = new Size(width, height + caption.Height);
        }
    }
}
