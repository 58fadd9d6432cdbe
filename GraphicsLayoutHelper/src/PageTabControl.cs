/*
 * A tab header showing a caption and a delete button, with selection shown as background color. A
 * mouse click on the caption label, wired in the designer, marks the tab selected and raises
 * SelectPageEvent carrying the tab's PageIndex. The control never clears its own selection, so
 * IsSelected must be set false from outside. The delete button swaps between two images on hover.
 */
using GraphicsLayoutHelper.Properties;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GraphicsLayoutHelper
{
    public partial class PageTabControl : UserControl
    {
        private bool _selected = false;
        /// <summary>
        /// Handlers get only the PageTabArg, with no sender.
        /// </summary>
        public event SelectPageDelegate SelectPageEvent;

        public delegate void SelectPageDelegate(PageTabArg e);

        /// <summary>
        /// The setter repaints both the control and its label: white when selected, (235,236,238)
        /// otherwise, replacing the designer's initial back color.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return _selected;
            }
            set
            {
                _selected = value;
                if (_selected)
                {
                    this.SetBackColor(Color.FromArgb(255, 255, 255));
                }
                else
                {
                    this.SetBackColor(Color.FromArgb(235, 236, 238));
                }
            }
        }


        public class PageTabArg : EventArgs
        {
            public string PageIndex
            {
                get;
                set;
            }
        }

        /// <summary>
        /// PageIndex is the string SelectPageEvent later hands out; it is not checked for null or
        /// uniqueness.
        /// </summary>
        public PageTabControl(string content, string pageIndex)
        {
            InitializeComponent();
            this.ContentLable.Text = content;
            this.PageIndex = pageIndex;
        }

        public string PageIndex
        {
            get;
            set;
        }

        public void HideDeleteBtn()
        {
            this.PictureBox_DeleteBtn.Hide();
        }

        public void ShowDeleteBtn()
        {
            this.PictureBox_DeleteBtn.Show();
        }

        public void UpdateContent(string content)
        {
            this.ContentLable.Text = content;
        }

        public void SetBackColor(Color backColor)
        {
            this.ContentLable.BackColor = backColor;
            this.BackColor = backColor;
        }

        /// <summary>
        /// 删除按钮鼠标悬停
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pictureBox_DeleteBtn_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Runs on every mouse move over the button; MouseLeave restores the normal image.
            PictureBox_DeleteBtn.BackgroundImage = Resources.tag_close_mouse_on;
        }

        /// <summary>
        /// 删除按钮鼠标离开
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pictureBox_DeleteBtn_MouseLeave(object sender, EventArgs e)
        {
            this.PictureBox_DeleteBtn.BackgroundImage = Resources.tag_close_mouse_off;
        }

        private void PictureBox_DeleteBtn_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// With no subscriber the tab is not marked selected either. With one, IsSelected is set
        /// before the event fires, so handlers already see this tab selected.
        /// </summary>
        private void PageTabControl_MouseClick(object sender, MouseEventArgs e)
        {
            PageTabArg args = new PageTabArg();
            args.PageIndex = this.PageIndex;
            if (this.SelectPageEvent != null)
            {
                this.IsSelected = true;
                this.SelectPageEvent(args);
            }
        }
    }
}
