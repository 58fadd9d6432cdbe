// Stand-in for the CCWin WinForms skin library: SkinTreeView, a TreeView with a skin border
// colour, which is only stored.
using System.Drawing;
using System.Windows.Forms;

namespace CCWin.SkinControl
{
    public class SkinTreeView : TreeView
    {
        public Color BorderColor { get; set; }
    }
}
