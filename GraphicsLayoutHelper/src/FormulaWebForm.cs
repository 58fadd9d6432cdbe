// The formula editor. The product rendered the LaTeX into a picture with a formula renderer,
// which is not rebuilt here: this stand-in draws the LaTeX text itself onto a white bitmap sized
// to the text (System.Drawing DrawString), and that bitmap is what the node shows as the formula.
using CCWin;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Windows.Forms;

namespace GraphicsLayoutHelper
{
    /// <summary>
    /// 公式编辑窗口. One window for the whole program. GetInstance(node) points it at the node that
    /// receives the formula; ShowOut() opens it empty for a new formula and ShowOut(latex, id)
    /// opens it on an existing one. OK hands a FormulaData to the node's InsertFormula.
    /// </summary>
    public partial class FormulaWebForm : CCSkinMain
    {
        private static FormulaWebForm _instance;

        private MMBaseNode _targetNode;

        // Id of the formula being edited; null while a new formula is being written.
        private string _formulaId;

        public static FormulaWebForm GetInstance()
        {
            if (_instance == null || _instance.IsDisposed)
                _instance = new FormulaWebForm();

            return _instance;
        }

        /// <summary>
        /// The window, now aimed at the given node.
        /// </summary>
        public static FormulaWebForm GetInstance(MMBaseNode node)
        {
            FormulaWebForm form = GetInstance();
            form._targetNode = node;
            return form;
        }

        public FormulaWebForm()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// 公式的LaTeX文本 (the editor's text box)
        /// </summary>
        public string Latex
        {
            get { return this.textBox_Latex.Text; }
            set { this.textBox_Latex.Text = value ?? ""; }
        }

        /// <summary>
        /// 显示空白编辑器, to insert a new formula.
        /// </summary>
        public void ShowOut()
        {
            ShowOut("", null);
        }

        /// <summary>
        /// 显示编辑器, on the formula with this id and latex.
        /// </summary>
        public void ShowOut(string latex, string id)
        {
            _formulaId = string.IsNullOrEmpty(id) ? null : id;
            Latex = latex;
            if (!this.Visible)
            {
                this.Show();
            }
            this.Activate();
            this.textBox_Latex.Focus();
            this.textBox_Latex.SelectAll();
        }

        /// <summary>
        /// The OK path: renders the latex, hands it to the target node and hides the window. Empty
        /// latex does nothing and leaves the window open.
        /// </summary>
        public void Confirm()
        {
            string latex = Latex.Trim();
            if (latex.Length == 0)
                return;

            FormulaData data = new FormulaData();
            // A new formula keeps id empty: InsertFormula gives it an id and inserts it at the
            // caret. A set id makes InsertFormula replace that formula in place.
            data.id = _formulaId;
            data.latex = latex;
            using (Bitmap image = RenderLatex(latex))
            {
                data.image = ImageToBase64(image);
            }

            this.Hide();
            if (_targetNode != null && !_targetNode.IsDisposed)
            {
                _targetNode.InsertFormula(data);
            }
        }

        /// <summary>
        /// Stand-in renderer: the latex text in black on a white bitmap, 4 px of margin around it.
        /// </summary>
        public static Bitmap RenderLatex(string latex)
        {
            using (Font font = new Font(FontFamily.GenericSerif, 16f, FontStyle.Regular))
            {
                SizeF textSize;
                using (Bitmap probe = new Bitmap(1, 1))
                using (Graphics g = Graphics.FromImage(probe))
                {
                    textSize = g.MeasureString(latex, font);
                }
                int width = Math.Max(1, (int)Math.Ceiling(textSize.Width) + 8);
                int height = Math.Max(1, (int)Math.Ceiling(textSize.Height) + 8);
                Bitmap bitmap = new Bitmap(width, height);
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.Clear(Color.White);
                    g.TextRenderingHint = TextRenderingHint.AntiAlias;
                    g.DrawString(latex, font, Brushes.Black, 4, 4);
                }
                return bitmap;
            }
        }

        private static string ImageToBase64(Image image)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                image.Save(ms, ImageFormat.Png);
                return Convert.ToBase64String(ms.ToArray());
            }
        }

        private void button_OK_Click(object sender, EventArgs e)
        {
            Confirm();
        }

        private void button_Cancel_Click(object sender, EventArgs e)
        {
            this.Hide();
        }

        /// <summary>
        /// Closing the window only hides it, so the single instance and its target stay.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                this.Hide();
            }
            base.OnFormClosing(e);
        }
    }
}
