// Stand-in for the CCWin WinForms skin library: SkinButton, a flat coloured button. The skin
// colours map onto a flat Button (BaseColor is the face, MouseBaseColor/DownBaseColor the hover
// and pressed faces, BorderColor/IsDrawBorder the border, NormlBack the face image); the rest
// is only stored.
using System.Drawing;
using System.Windows.Forms;
using CCWin.SkinClass;

namespace CCWin.SkinControl
{
    public class SkinButton : Button
    {
        private Color baseColor;
        private Color borderColor;
        private Color mouseBaseColor;
        private Color downBaseColor;
        private bool isDrawBorder = true;
        private Image normlBack;

        public SkinButton()
        {
            FlatStyle = FlatStyle.Flat;
        }

        public Color BaseColor
        {
            get { return baseColor; }
            set { baseColor = value; BackColor = value; }
        }

        public Color MouseBaseColor
        {
            get { return mouseBaseColor; }
            set { mouseBaseColor = value; FlatAppearance.MouseOverBackColor = value; }
        }

        public Color DownBaseColor
        {
            get { return downBaseColor; }
            set { downBaseColor = value; FlatAppearance.MouseDownBackColor = value; }
        }

        public Color BorderColor
        {
            get { return borderColor; }
            set { borderColor = value; FlatAppearance.BorderColor = value; }
        }

        public bool IsDrawBorder
        {
            get { return isDrawBorder; }
            set { isDrawBorder = value; FlatAppearance.BorderSize = value ? 1 : 0; }
        }

        public Image NormlBack
        {
            get { return normlBack; }
            set
            {
                normlBack = value;
                BackgroundImage = value;
                BackgroundImageLayout = ImageLayout.Stretch;
            }
        }

        public Image MouseBack { get; set; }
        public Image DownBack { get; set; }
        public ControlState ControlState { get; set; }
        public bool IsDrawGlass { get; set; }
        public bool FadeGlow { get; set; }
        public int Radius { get; set; }
        public RoundStyle RoundStyle { get; set; }
    }
}
