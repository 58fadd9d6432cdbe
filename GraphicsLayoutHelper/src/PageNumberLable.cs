/*
 * Auto-sizing label that shows "页码" followed by a page number, set at construction or later
 * through SetText.
 */
using System.Windows.Forms;

namespace GraphicsLayoutHelper
{
    public partial class PageNumberLable : Label
    {
        public PageNumberLable()
        {
            InitializeComponent();
            this.AutoSize = true;
        }

        public PageNumberLable(int pageNumber)
        {
            InitializeComponent();
            SetText(pageNumber);
            this.AutoSize = true;
        }


        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
        }

        public void SetText(int pageNumber)
        {
            this.Text = "页码" + pageNumber;
        }
    }
}
