/*
 * Shows the page images of a print job in one shared preview window. GetInstance creates the form
 * on first use or after disposal, loads the given token and sets the page label. The arrow buttons
 * fetch the neighbouring page's token from the current token's PrintForm by page number and load
 * it. LoadImg enables or disables the arrows by page position, and each Enabled change swaps the
 * arrow icon for its normal or disabled picture.
 */
using CCWin;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GraphicsLayoutHelper
{
    /// <summary>
    /// 打印预览窗口
    /// </summary>
    public partial class PrintPreViewForm : CCSkinMain
    {
        /// <summary>
        /// 单例
        /// </summary>
        private static PrintPreViewForm _instance;

        /// <summary>
        /// 当前预览token
        /// </summary>
        public PreViewTokenCtrl TargetToken { get; set; }

        public PrintPreViewForm()
        {
            // Tool tips are attached once per form; GetInstance reuses the form, so they are not
            // added again for later pages.
            this.InitializeComponent();


            Util.AddToolTip(this.pictureBox_PrePage, "上一页");
            Util.AddToolTip(this.pictureBox_NextPage, "下一页");
        }

        /// <summary>
        /// 加载图片
        /// </summary>
        /// <param name="token"></param>
        public void LoadImg(PreViewTokenCtrl token)
        {
            // A token without an image leaves the previous page's image on screen.
            if (token.ResImage != null)
            {
                this.pictureBox_PreView.BackgroundImage = token.ResImage;
                this.pictureBox_PreView.BackgroundImageLayout = ImageLayout.Zoom;
            }
            // Arrow state by page: page 1 disables previous, pages below TokenCount enable both,
            // and the last page disables next. With 3 pages, page 2 enables both and page 3
            // disables next.
            if (token.PageNumber == 1)
            {
                _instance.pictureBox_PrePage.Enabled = false;
                _instance.pictureBox_NextPage.Enabled = true;
            }
            else if (token.PageNumber < token.PrintForm.TokenCount)
            {
                _instance.pictureBox_PrePage.Enabled = true;
                _instance.pictureBox_NextPage.Enabled = true;
            }
            else
            {
                _instance.pictureBox_PrePage.Enabled = true;
                _instance.pictureBox_NextPage.Enabled = false;
            }

            // Both arrows and the page label are made visible on every load. GetInstance hides
            // them again for a single-page document, and that must happen after LoadImg.
            _instance.label_pageNumber.Visible = true;
            _instance.pictureBox_PrePage.Visible = true;
            _instance.pictureBox_NextPage.Visible = true;
        }

        /// <summary>
        /// 获取单例
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        public static PrintPreViewForm GetInstance(PreViewTokenCtrl token)
        {
            if (_instance == null || _instance.IsDisposed)
                _instance = new PrintPreViewForm();
            _instance.LoadImg(token);
            // A one-page document hides the page label and both arrows. This runs after LoadImg,
            // which would otherwise make them visible again.
            if (token.PrintForm.TokenCount == 1)
            {
                _instance.label_pageNumber.Visible = false;
                _instance.pictureBox_PrePage.Visible = false;
                _instance.pictureBox_NextPage.Visible = false;
            }
            // The arrow handlers step from TargetToken, so it has to be set before the user can
            // click.
            _instance.TargetToken = token;
            _instance.label_pageNumber.Text = "页码 " + token.PageNumber;
            return _instance;
        }

        private void pictureBox_pre_Click(object sender, MouseEventArgs e)
        {
            // Page numbers start at 1, so nothing happens on the first page.
            var page = TargetToken.PageNumber - 1;
            if (page >= 1)
            {
                var target = TargetToken.PrintForm.GetToken(page);
                this.TargetToken = target;
                _instance.label_pageNumber.Text = "页码 " + target.PageNumber;
                this.LoadImg(target);
            }
        }

        private void pictureBox_Next_Click(object sender, MouseEventArgs e)
        {
            var count = TargetToken.PrintForm.TokenCount;
            var page = TargetToken.PageNumber + 1;
            // Stops at TokenCount, the last page.
            if (page <= count)
            {
                var target = TargetToken.PrintForm.GetToken(page);
                this.TargetToken = target;
                _instance.label_pageNumber.Text = "页码 " + target.PageNumber;
                this.LoadImg(target);
            }
        }

        /// <summary>
        /// Hover highlight; the matching MouseLeave handler restores the white background.
        /// </summary>
        private void pictureBox_PrePage_MouseEnter(object sender, EventArgs e)
        {
            this.pictureBox_PrePage.BackColor = Color.LightGray;
        }

        private void pictureBox_PrePage_MouseLeave(object sender, EventArgs e)
        {
            this.pictureBox_PrePage.BackColor = Color.White;
        }

        private void pictureBox_NextPage_MouseEnter(object sender, EventArgs e)
        {
            this.pictureBox_NextPage.BackColor = Color.LightGray;
        }

        private void pictureBox_NextPage_MouseLeave(object sender, EventArgs e)
        {
            this.pictureBox_NextPage.BackColor = Color.White;
        }

        private void pictureBox_PrePage_EnabledChanged(object sender, EventArgs e)
        {
            // Runs whenever LoadImg changes Enabled, so a disabled arrow shows its greyed icon.
            if (this.pictureBox_PrePage.Enabled)
                this.pictureBox_PrePage.Image = Properties.Resources.tool_map_before_icon;
            else
                this.pictureBox_PrePage.Image = Properties.Resources.tool_map_before_icon_disable;
        }

        private void pictureBox_NextPage_EnabledChanged(object sender, EventArgs e)
        {
            if (pictureBox_NextPage.Enabled)
                this.pictureBox_NextPage.Image = Properties.Resources.tool_map_next_icon;
            else
                this.pictureBox_NextPage.Image = Properties.Resources.tool_map_next_icon_disable;
        }
    }
}
