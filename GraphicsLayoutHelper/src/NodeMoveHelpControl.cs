/*
 * A hidden picture box, added to a parent control, that holds the floating image of a node during
 * a drag. SetImage loads a bitmap into an inner SkinPictureBox and sizes both boxes to it. The
 * anchor properties give its edge, corner and centre points in the parent's coordinates.
 */
using CCWin.SkinControl;
using Infrastucture;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GraphicsLayoutHelper
{
    public class NodeMoveHelpControl : PictureBox
    {
        public SkinPictureBox TargetNodeImage;

        public NodeMoveHelpControl(Control parent)
        {
            this.Hide();
            // Adding to Controls has to happen on the parent's UI thread, so the call is
            // marshalled with Invoke when the constructor runs on another thread.
            if (parent.InvokeRequired)
            {
                parent.Invoke(new MethodInvoker(() =>
                {
                    parent.Controls.Add(this);
                }));
            }
            else
            {
                parent.Controls.Add(this);
            }
            TargetNodeImage = new SkinPictureBox();
            TargetNodeImage.Hide();
            this.Controls.Add(TargetNodeImage);
            TargetNodeImage.Parent = this;
        }
        /// <summary>
        /// All anchors are built from Left, Top, Right and Bottom, so they are in the parent's
        /// coordinates. With Left 10, Top 20, Width 100 and Height 41 this point is (10, 40),
        /// because 41 / 2 truncates to 20.
        /// </summary>
        public Point LeftAnchorPoint
        {
            get
            {
                return new Point(this.Left, this.Top + this.Height / 2);
            }
        }
        public Point TopAnchorPoint
        {
            get
            {
                return new Point(this.Left + this.Width / 2, this.Top);
            }
        }
        public Point RightAnchorPoint
        {
            get
            {
                return new Point(this.Right, this.Top + this.Height / 2);
            }
        }
        public Point BottomAnchorPoint
        {
            get
            {
                return new Point(this.Left + this.Width / 2, this.Bottom);
            }
        }
        public Point LeftTopAnchorPoint
        {
            get
            {
                return new Point(this.Left, this.Top);
            }
        }
        public Point RightTopAnchorPoint
        {
            get
            {
                return new Point(this.Right, this.Top);
            }
        }
        public Point LeftBottomAnchorPoint
        {
            get
            {
                return new Point(this.Left, this.Bottom);
            }
        }
        public Point RightBottomAnchorPoint
        {
            get
            {
                return new Point(this.Right, this.Bottom);
            }
        }
        public Point CenterPoint
        {
            get
            {
                return new Point(this.Left + this.Width / 2, this.Top + this.Height / 2);
            }
        }

        /// <summary>
        /// A null bitmap leaves everything unchanged. Only the inner image is shown here, so the
        /// helper itself stays hidden until a caller shows it.
        /// </summary>
        public void SetImage(Bitmap bmp)
        {
            if (bmp == null) return;
            this.TargetNodeImage.BackgroundImage = bmp;
            this.TargetNodeImage.Size = bmp.Size;
            this.TargetNodeImage.BackgroundImageLayout = ImageLayout.Center;
            int x = 0;
            int y = 0;
            this.TargetNodeImage.Location = new Point(x, y);
            this.Width = bmp.Width;
            this.Height = bmp.Height;

            this.TargetNodeImage.Show();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            GC.Collect();
        }

    }

}
