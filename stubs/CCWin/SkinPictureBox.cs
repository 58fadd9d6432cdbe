// Stand-in for the CCWin WinForms skin library: SkinPictureBox. The project uses only what
// PictureBox itself has, so it is a plain PictureBox.
using System.Windows.Forms;

namespace CCWin.SkinControl
{
    public class SkinPictureBox : PictureBox
    {
    }
}
