using System;
using System.Drawing;
using System.Windows.Forms;

namespace GraphicsLayoutHelper
{
    /// <summary>
    /// 气泡提示图标
    /// </summary>
    public enum BalloonTipIconType
    {
        None,
        Info,
        Warning,
        Error
    }

    /// <summary>
    /// 气泡提示的展开方向, from the point it is shown at: LeftTop puts the tip to the left of and
    /// above the point.
    /// </summary>
    public enum BalloonTipExtendDirection
    {
        LeftTop,
        LeftBottom,
        RightTop,
        RightBottom
    }

    /// <summary>
    /// 气泡提示: one small borderless topmost window for the whole program, showing an optional
    /// icon, an optional title and a text next to a screen point. Location is that point (not the
    /// window's corner), so moving it keeps the tip pinned the same way. Close only hides the
    /// window; GetInstace makes a new one if it was disposed.
    /// </summary>
    public class BalloonTip : Form
    {
        private const int TextMaxWidth = 260;
        private const int Margin_ = 8;
        private const int IconSize = 16;

        private static BalloonTip _instance;

        private string _title = "";
        private string _text = "";
        private BalloonTipIconType _icon = BalloonTipIconType.None;
        private BalloonTipExtendDirection _direction = BalloonTipExtendDirection.LeftTop;
        private Point _anchor;
        private Font _titleFont;

        public static BalloonTip GetInstace()
        {
            if (_instance == null || _instance.IsDisposed)
                _instance = new BalloonTip();

            return _instance;
        }

        public BalloonTip()
        {
            this.FormBorderStyle = FormBorderStyle.None;
            this.StartPosition = FormStartPosition.Manual;
            this.ShowInTaskbar = false;
            this.TopMost = true;
            this.BackColor = Color.FromArgb(255, 255, 225);
            this.ForeColor = Color.FromArgb(51, 51, 51);
            this.Font = SystemFonts.MessageBoxFont ?? Control.DefaultFont;
            _titleFont = new Font(this.Font, FontStyle.Bold);
            this.DoubleBuffered = true;
        }

        /// <summary>
        /// The screen point the tip points at. Setting it moves the window, keeping the direction
        /// it was shown with.
        /// </summary>
        public new Point Location
        {
            get { return _anchor; }
            set
            {
                _anchor = value;
                PlaceWindow();
            }
        }

        /// <summary>
        /// Shows the tip at the screen point (x, y), extending in the given direction. An empty
        /// title leaves the title line out.
        /// </summary>
        public void ShowAt(int x, int y, string title, string text, BalloonTipIconType icon, BalloonTipExtendDirection dir)
        {
            _title = title ?? "";
            _text = text ?? "";
            _icon = icon;
            _direction = dir;
            _anchor = new Point(x, y);

            this.Size = MeasureTip();
            PlaceWindow();
            if (!this.Visible)
            {
                this.Show();
            }
            this.Invalidate();
        }

        /// <summary>
        /// Hides the tip. The window is kept for the next ShowAt.
        /// </summary>
        public new void Close()
        {
            this.Hide();
        }

        protected override bool ShowWithoutActivation
        {
            get { return true; }
        }

        private void PlaceWindow()
        {
            int left = _anchor.X;
            int top = _anchor.Y;
            if (_direction == BalloonTipExtendDirection.LeftTop || _direction == BalloonTipExtendDirection.LeftBottom)
                left -= this.Width;
            if (_direction == BalloonTipExtendDirection.LeftTop || _direction == BalloonTipExtendDirection.RightTop)
                top -= this.Height;
            base.Location = new Point(left, top);
        }

        private Size TextSize(string text, Font font)
        {
            if (string.IsNullOrEmpty(text))
                return Size.Empty;
            return TextRenderer.MeasureText(text, font, new Size(TextMaxWidth, int.MaxValue),
                TextFormatFlags.WordBreak | TextFormatFlags.NoPrefix);
        }

        private int TextLeft
        {
            get { return _icon == BalloonTipIconType.None ? Margin_ : Margin_ + IconSize + 6; }
        }

        private Size MeasureTip()
        {
            Size title = TextSize(_title, _titleFont);
            Size text = TextSize(_text, this.Font);
            int gap = title.Height > 0 && text.Height > 0 ? 4 : 0;
            int width = TextLeft + Math.Max(title.Width, text.Width) + Margin_;
            int height = Margin_ + Math.Max(title.Height + gap + text.Height, _icon == BalloonTipIconType.None ? 0 : IconSize) + Margin_;
            return new Size(Math.Max(width, 2 * Margin_), Math.Max(height, 2 * Margin_));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            using (Pen border = new Pen(Color.FromArgb(118, 118, 118)))
            {
                g.DrawRectangle(border, 0, 0, this.Width - 1, this.Height - 1);
            }

            Icon icon = null;
            switch (_icon)
            {
                case BalloonTipIconType.Info:
                    icon = SystemIcons.Information;
                    break;
                case BalloonTipIconType.Warning:
                    icon = SystemIcons.Warning;
                    break;
                case BalloonTipIconType.Error:
                    icon = SystemIcons.Error;
                    break;
            }
            if (icon != null)
            {
                g.DrawIcon(icon, new Rectangle(Margin_, Margin_, IconSize, IconSize));
            }

            int top = Margin_;
            Size title = TextSize(_title, _titleFont);
            if (title.Height > 0)
            {
                TextRenderer.DrawText(g, _title, _titleFont, new Rectangle(TextLeft, top, title.Width, title.Height),
                    this.ForeColor, TextFormatFlags.WordBreak | TextFormatFlags.NoPrefix);
                top += title.Height + 4;
            }
            Size text = TextSize(_text, this.Font);
            if (text.Height > 0)
            {
                TextRenderer.DrawText(g, _text, this.Font, new Rectangle(TextLeft, top, text.Width, text.Height),
                    this.ForeColor, TextFormatFlags.WordBreak | TextFormatFlags.NoPrefix);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _titleFont != null)
            {
                _titleFont.Dispose();
                _titleFont = null;
            }
            base.Dispose(disposing);
        }
    }
}
