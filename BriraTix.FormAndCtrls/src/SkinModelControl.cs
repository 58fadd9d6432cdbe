/*
 * A picture-box thumbnail for one skin choice inside a skin tab. The constructor records the
 * owning tab's number, and Id is set afterwards; together they form the two-item payload published
 * when the thumbnail is clicked. A click also moves the tab's shared selection frame over this
 * thumbnail, reaching the tab through the grandparent control. Painting adds a lock icon near the
 * bottom-right corner of locked thumbnails.
 */
using GraphicsLayoutHelper;
using static GraphicsLayoutHelper.Notify;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Infrastucture;
using LANVOTRA.Business.Enum;

namespace BriraTix.FormAndCtrls
{
    /// <summary>
    /// 皮肤选项图片模型控件
    /// </summary>
    public class SkinModelControl : PictureBox
    {
        private int deflineWidth = 2;

        private Color deflineColor = Color.FromArgb(0, 0, 200);

        /// <summary>
        /// Pixel gaps between the lock icon and the control's right and bottom edges.
        /// </summary>
        private int lockIconRightSpace = 5;

        private int lockIconBottomSpace = 5;

        private Image _lockIcon;

        private int _tabID;
        private int _id;

        private GraphicsPath _framePath;
        private bool _drawFrame;

        private System.ComponentModel.IContainer components;

        public SkinModelControl(int tabID)
        {
            InitializeComponent();
            _lockIcon = Properties.Resources.lock_icon;
            _tabID = tabID;
            _isLock = false;
        }

        public int Id { get { return _id; } set { _id = value; } }
        public int TabID { get { return _tabID; } set { _tabID = value; } }

        /// <summary>
        /// The image is painted first by the base class, so the icon is drawn on top of it.
        /// </summary>
        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);

            if (_isLock)
            {
                // Ids up to 3 never show the icon, even when locked.
                if (_id > 3)
                {
                    // For an 80×60 control and a 16×16 icon: x = 80 − 5 − 16 = 59, y = 60 − 5 − 16
                    // = 39.
                    var lockIconX = (this.Width - lockIconRightSpace - _lockIcon.Width);
                    var lockIconY = (this.Height - lockIconBottomSpace - _lockIcon.Height);
                    pe.Graphics.DrawImage(_lockIcon, new Point(lockIconX, lockIconY));
                }

            }


        }

        /// <summary>
        /// Builds a closed rectangle inset by deflineWidth from the current size, e.g. (2,2),
        /// (78,2), (78,58), (2,58) for 80×60, so call it after the control is sized.
        /// </summary>
        public void InitFramePath()
        {
            GraphicsPath path = new GraphicsPath();
            Point point1 = new Point(deflineWidth, deflineWidth);
            Point point2 = new Point(this.Width - deflineWidth, deflineWidth);
            Point point3 = new Point(this.Width - deflineWidth, this.Height - deflineWidth);
            Point point4 = new Point(deflineWidth, this.Height - deflineWidth);
            Point[] points = new Point[] { point1, point2, point3, point4 };

            path.AddLines(points);
            path.CloseFigure();
            _framePath = path;
        }

        /// <summary>
        /// 设置TargetPage的皮肤
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            //订阅事件通知,进行消息存储
            EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<Infrastucture.EventNames.TrackMessageEvent>().Publish(EventType.Event_ChangeSkin);
            base.OnMouseClick(e);
            // A direct cast, so a grandparent that is not a BaseSkinTab throws rather than giving
            // null.
            var skin_tab = (BaseSkinTab)this.Parent.Parent;
            if (skin_tab != null)
            {
                // Location is in the parent's coordinates, so the frame lines up only if it shares
                // this control's parent.
                skin_tab.SkinPictureFrame.Location = this.Location;
                skin_tab.SkinPictureFrame.Show();

                var models = ((BaseSkinTab)this.Parent.Parent).Models;

                // Payload order is tab number first, then skin Id.
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<ChangePageSkin>().Publish(new List<int> { _tabID, _id});
            }


        }

        private bool DrawFrame
        {
            set
            {
                _drawFrame = value;
                // Clears the flag on every sibling with a different Id; a sibling sharing this Id
                // keeps its flag.
                foreach (SkinModelControl i in ((BaseSkinTab)this.Parent.Parent).Models)
                {
                    if (i.Id != _id)
                    {
                        i._drawFrame = false;
                    }
                }
                // Invalidating with true repaints the parent and all its children.
                this.Parent.Invalidate(true);
            }
        }

        private bool _isLock;

        private GraphCanvas _targetPage;

        public GraphCanvas TargetPage { get { return this._targetPage; } set { _targetPage = value; } }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
