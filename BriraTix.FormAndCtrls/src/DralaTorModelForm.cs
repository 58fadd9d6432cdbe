/*
 * A modal picker that records a mind-map look from eight thumbnail pictures. A click stores a skin
 * index, page layout and line type through setMapInfo and draws a frame around the picture with
 * showSelectHelp. A double-click stores the values and closes with OK, and the button closes with
 * OK keeping the last values. Callers read SkinIndex, LayoutType and LineType after the dialog
 * closes.
 */
using Business.Enum;
using GraphicsLayoutHelper;
using System;
using System.Configuration;
using System.Drawing;
using System.Windows.Forms;

namespace BriraTix.FormAndCtrls
{
    public partial class DralaTorModelForm : CCWin.CCSkinMain
    {
        /// <summary>
        /// Frame control created once in the constructor and kept inside panel_Main. It stays
        /// hidden until the first click, then is moved and resized for each later click.
        /// </summary>
        private DralaTorModelSelectBack _selectHelper;
        /// <summary>
        /// Stays 0, like the enum fields below, until a thumbnail is clicked. Pressing the button
        /// first returns these defaults.
        /// </summary>
        private int _skinIndex;
        public int SkinIndex
        {
            get { return _skinIndex; }
            set { _skinIndex = value; }
        }
        private PageLayoutType _layoutType;

        public PageLayoutType LayoutType
        {
            get { return _layoutType; }
            set { _layoutType = value; }
        }

        private MMLineType _lineType;

        public MMLineType LineType
        {
            get { return _lineType; }
            set { _lineType = value; }
        }

        /// <summary>
        /// The initial 2 is always overwritten in the constructor from configuration.
        /// </summary>
        private int DefLineWidth = 2;
        public DralaTorModelForm()
        {
            InitializeComponent();
            this._selectHelper = new DralaTorModelSelectBack();
            this._selectHelper.BringToFront();
            this._selectHelper.Hide();
            this.panel_Main.Controls.Add(this._selectHelper);
            this._selectHelper.Parent = this.panel_Main;
            // A missing key gives Convert.ToInt32(null), which is 0, so the frame has no margin
            // and lies exactly under the picture. A non-numeric value throws FormatException.
            DefLineWidth = Convert.ToInt32(ConfigurationManager.AppSettings["DefLineWidth"]);
        }
        
        private void showSelectHelp(Control target)
        {
            // Sending the frame behind its sibling pictures keeps the clicked picture drawn and
            // clickable on top. Only the margin of the frame stays visible around it.
            this._selectHelper.SendToBack();
            // With DefLineWidth 2, a picture at (24,46) sized 208x126 gets a frame at (18,40)
            // sized 220x138, 6 px of margin on every side.
            int left = target.Location.X - this.DefLineWidth * 3;
            int top = target.Location.Y - this.DefLineWidth * 3;
            int width = target.Width + this.DefLineWidth * 6;
            int height = target.Height + this.DefLineWidth * 6;
            this._selectHelper.Location = new Point(left, top);
            this._selectHelper.Size = new Size(width, height);
            this._selectHelper.Show();
        }

        /// <summary>
        /// 双击时响应的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LayoutStyle_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            setMapInfo((Control)sender);
            // On a form shown with ShowDialog, setting DialogResult closes it.
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// 点击时响应的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LayoutStyle_Click(object sender, EventArgs e)
        {
            setMapInfo((Control)sender);
            showSelectHelp((Control)sender);
        }

        private void skinButton1_Click(object sender, EventArgs e)
        {
            // Closes without calling setMapInfo, so the values from the last clicked picture, or
            // the defaults, are returned.
            this.DialogResult = DialogResult.OK;

        }

        /// <summary>
        /// 设置思维导图的布局信息
        /// </summary>
        /// <param name="sender"></param>
        private void setMapInfo(Control sender)
        {
            // Matches on the designer Name, so renaming a picture silently stops it from setting
            // values. An unknown name changes nothing. Pictures come in pairs that share layout
            // and line type and differ only in skin index, e.g. LayoutStyle6 gives 5, HoriLayout,
            // Round.
            if (sender.Name.Equals("LayoutStyle1"))
            {
                this._skinIndex = 0;
                this._layoutType = PageLayoutType.Classical;
                this._lineType = MMLineType.Curve;
            }
            if (sender.Name.Equals("LayoutStyle2"))
            {
                this._skinIndex = 1;
                this._layoutType = PageLayoutType.Classical;
                this._lineType = MMLineType.Curve;
            }
            if (sender.Name.Equals("LayoutStyle3"))
            {
                this._skinIndex = 2;
                this._layoutType = PageLayoutType.Classical;
                this._lineType = MMLineType.Poly;
            }
            if (sender.Name.Equals("LayoutStyle4"))
            {
                this._skinIndex = 3;
                this._layoutType = PageLayoutType.Classical;
                this._lineType = MMLineType.Poly;
            }
            if (sender.Name.Equals("LayoutStyle5"))
            {
                this._skinIndex = 4;
                this._layoutType = PageLayoutType.HoriLayout;
                this._lineType = MMLineType.Round;
            }
            if (sender.Name.Equals("LayoutStyle6"))
            {
                this._skinIndex = 5;
                this._layoutType = PageLayoutType.HoriLayout;
                this._lineType = MMLineType.Round;
            }
            if (sender.Name.Equals("LayoutStyle7"))
            {
                this._skinIndex = 6;
                this._layoutType = PageLayoutType.VertiLayout;
                this._lineType = MMLineType.Normal;
            }
            if (sender.Name.Equals("LayoutStyle8"))
            {
                this._skinIndex = 7;
                this._layoutType = PageLayoutType.VertiLayout;
                this._lineType = MMLineType.Normal;
            }
        }
    }
}
