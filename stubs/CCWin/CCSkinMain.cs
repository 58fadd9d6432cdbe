// Stand-in for the CCWin WinForms skin library: CCSkinMain, the skinned Form the project's windows
// derive from. The stand-in keeps the ordinary Form frame; the skin settings (caption colours,
// caption-button images, corners) are only stored.
using System.Drawing;
using System.Windows.Forms;
using CCWin.SkinClass;

namespace CCWin
{
    public class CCSkinMain : Form
    {
        private bool canResize = true;

        /// <summary>
        /// False keeps the user from resizing the window: a sizable frame becomes a fixed one.
        /// </summary>
        public bool CanResize
        {
            get { return canResize; }
            set
            {
                canResize = value;
                if (!value && FormBorderStyle == FormBorderStyle.Sizable)
                {
                    FormBorderStyle = FormBorderStyle.FixedSingle;
                }
                else if (value && FormBorderStyle == FormBorderStyle.FixedSingle)
                {
                    FormBorderStyle = FormBorderStyle.Sizable;
                }
            }
        }

        public int CaptionHeight { get; set; }
        public Color CaptionBackColorTop { get; set; }
        public Color CaptionBackColorBottom { get; set; }
        public bool ShowDrawIcon { get; set; }
        public int Radius { get; set; }
        public RoundStyle RoundStyle { get; set; }

        public Size CloseBoxSize { get; set; }
        public Image CloseNormlBack { get; set; }
        public Image CloseMouseBack { get; set; }
        public Image CloseDownBack { get; set; }

        public Size MaxSize { get; set; }
        public Image MaxNormlBack { get; set; }
        public Image MaxMouseBack { get; set; }
        public Image MaxDownBack { get; set; }

        public Size MiniSize { get; set; }
        public Image MiniNormlBack { get; set; }
        public Image MiniMouseBack { get; set; }
        public Image MiniDownBack { get; set; }

        public Image RestoreNormlBack { get; set; }
        public Image RestoreMouseBack { get; set; }
        public Image RestoreDownBack { get; set; }
    }
}
