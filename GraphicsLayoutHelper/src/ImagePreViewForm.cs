/*
 * Shows images in one shared preview window: GetInstance hands out a single form, replaced only
 * after it is disposed, and SetPreImage shows the image zoomed and resizes the window.
 */
using CCWin;
using System.Drawing;
using System.Windows.Forms;

namespace GraphicsLayoutHelper
{
    /// <summary>
    /// 图片预览窗口
    /// </summary>
    public partial class ImagePreViewForm : CCSkinMain
    {
        private static ImagePreViewForm _instance;

        /// <summary>
        /// Creates a new form when none exists or the last one was closed and disposed.
        /// </summary>
        public static ImagePreViewForm GetInstance()
        {
            if (_instance == null || _instance.IsDisposed)
                _instance = new ImagePreViewForm();

            return _instance;
        }

        public ImagePreViewForm()
        {
            this.InitializeComponent();
        }

        #region private 方法

        /// <summary>
        /// 设置预览图片
        /// </summary>
        /// <param name="img"></param>
        public void SetPreImage(Image img)
        {
            if (img == null) return;
            this.pictureBox_ImageBox.BackgroundImage = img;

            // 重置窗口大小
            reSizeForm();
        }

        /// <summary>
        /// 根据当前屏幕分辨率，调整窗体大小
        /// </summary>
        private void reSizeForm()
        {
            int screenW = Screen.PrimaryScreen.WorkingArea.Width;
            int screenH = Screen.PrimaryScreen.WorkingArea.Height;
            // Sets the window to 60% of the primary screen's working area, e.g. 1920x1040 gives
            // 1152x624.
            this.Size = new Size((int)(screenW * 0.6), (int)(screenH * 0.6));
        }



        #endregion
    }
}
