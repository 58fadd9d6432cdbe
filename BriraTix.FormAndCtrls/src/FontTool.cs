using Business.BusinessModel.Repository;
using Business.Enum;
using GraphicsLayoutHelper;
using Infrastucture;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using static GraphicsLayoutHelper.Notify;

namespace BriraTix.FormAndCtrls
{
    /// <summary>
    /// 字体面板: font name, size, text colour and alignment of the selected nodes of the current
    /// page. GraphCanvas publishes the selection (EnableFontTool) and PageMgr and GraphCanvas the
    /// current page (SetFontToolTargetPage); the panel is enabled only while a normal node is
    /// selected. Each change is applied to every selected normal node and saved.
    /// </summary>
    public class FontTool : UserControl
    {
        private readonly Color DefBtnBackColor = Color.FromArgb(235, 236, 238);
        private readonly Color DefBtnPressedBackColor = Color.FromArgb(48, 190, 255);
        private static readonly int[] DefFontSizes = { 8, 9, 10, 11, 12, 14, 16, 18, 20, 22, 24, 26, 28, 36, 48, 72 };

        private FontToolButtonStateInfo _alignBtnState = new FontToolButtonStateInfo();
        private ComboBox _fontNameBox;
        private ComboBox _fontSizeBox;
        private Button _colorBtn;
        private Button _alignLeftBtn;
        private Button _alignCenterBtn;
        private Button _alignRightBtn;

        private GraphCanvas _targetPage;
        private List<MMNormalNode> _targetNodes = new List<MMNormalNode>();
        // True while the controls are set from the selection, so their change events apply nothing.
        private bool _reflushing;

        public FontTool()
        {
            _fontNameBox = new ComboBox();
            _fontNameBox.Location = new Point(6, 10);
            _fontNameBox.Width = 128;
            foreach (FontFamily family in FontFamily.Families)
            {
                _fontNameBox.Items.Add(family.Name);
            }
            _fontNameBox.SelectedIndexChanged += (sender, e) => { if (!_reflushing) SetFontName(_fontNameBox.Text); };
            _fontNameBox.KeyDown += (sender, e) => { if (e.KeyCode == Keys.Enter) SetFontName(_fontNameBox.Text); };

            _fontSizeBox = new ComboBox();
            _fontSizeBox.Location = new Point(140, 10);
            _fontSizeBox.Width = 55;
            foreach (int size in DefFontSizes)
            {
                _fontSizeBox.Items.Add(size.ToString());
            }
            _fontSizeBox.SelectedIndexChanged += (sender, e) => { if (!_reflushing) SetFontSize(_fontSizeBox.Text); };
            _fontSizeBox.KeyDown += (sender, e) => { if (e.KeyCode == Keys.Enter) SetFontSize(_fontSizeBox.Text); };

            _colorBtn = CreateButton("颜色", new Point(6, 42));
            _colorBtn.Click += ColorBtn_Click;
            _alignLeftBtn = CreateButton("左对齐", new Point(53, 42));
            _alignLeftBtn.Click += (sender, e) => SetAlignment(AlignButtonType.Left);
            _alignCenterBtn = CreateButton("居中", new Point(100, 42));
            _alignCenterBtn.Click += (sender, e) => SetAlignment(AlignButtonType.Center);
            _alignRightBtn = CreateButton("右对齐", new Point(147, 42));
            _alignRightBtn.Click += (sender, e) => SetAlignment(AlignButtonType.Right);

            this.Controls.Add(_fontNameBox);
            this.Controls.Add(_fontSizeBox);
            this.Controls.Add(_colorBtn);
            this.Controls.Add(_alignLeftBtn);
            this.Controls.Add(_alignCenterBtn);
            this.Controls.Add(_alignRightBtn);
            // Laid out for the 201-pixel tool pane: the window's font scaling would push the
            // controls past its edge and make the buttons too low for their names.
            this.AutoScaleMode = AutoScaleMode.None;
            this.Size = new Size(201, 80);
            this.Enabled = false;
            reflushAlignButtonState();

            EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<EnableFontTool>().Subscribe(OnEnableFontTool);
            EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<SetFontToolTargetPage>().Subscribe(OnSetFontToolTargetPage);
        }

        private Button CreateButton(string text, Point location)
        {
            Button button = new Button();
            button.Text = text;
            button.Location = location;
            button.Size = new Size(45, 26);
            button.FlatStyle = FlatStyle.Flat;
            button.BackColor = DefBtnBackColor;
            return button;
        }

        public GraphCanvas TargetPage
        {
            get { return _targetPage; }
        }

        /// <summary>
        /// The selected normal nodes the panel acts on.
        /// </summary>
        public List<MMNormalNode> TargetNodes
        {
            get { return _targetNodes; }
        }

        public AlignButtonType CurrAlignType
        {
            get { return _alignBtnState.CurrPressedBtnType; }
        }

        /// <summary>
        /// The page now shown or clicked: its own selection becomes the target (empty after a click
        /// on the page background, which clears the selection first).
        /// </summary>
        private void OnSetFontToolTargetPage(GraphCanvas page)
        {
            if (!IsPageOfThisWindow(page))
            {
                return;
            }
            _targetPage = page;
            OnEnableFontTool(page != null ? page.SelectNode : null);
        }

        private void OnEnableFontTool(List<MMBaseNode> nodes)
        {
            if (nodes != null && nodes.Count > 0 && !IsPageOfThisWindow(nodes[0].ParentPage))
            {
                return;
            }
            // A copy: the page keeps changing its own list.
            _targetNodes = nodes == null ? new List<MMNormalNode>() : nodes.OfType<MMNormalNode>().ToList();
            if (_targetNodes.Count > 0)
            {
                _targetPage = _targetNodes[0].ParentPage;
            }
            this.Enabled = _targetNodes.Count > 0;
            ReflushView();
        }

        /// <summary>
        /// The events are shared by every main window; a page shown in another window is not
        /// this panel's. A panel or page outside any window takes every page.
        /// </summary>
        private bool IsPageOfThisWindow(GraphCanvas page)
        {
            Form form = this.FindForm();
            Form pageForm = page != null ? page.FindForm() : null;
            return form == null || pageForm == null || form == pageForm;
        }

        /// <summary>
        /// Shows the first selected node's font, colour and alignment.
        /// </summary>
        private void ReflushView()
        {
            MMNormalNode node = _targetNodes.FirstOrDefault();
            if (node == null)
            {
                return;
            }
            _reflushing = true;
            Font font = GetNodeFont(node);
            _fontNameBox.Text = string.IsNullOrEmpty(node.NodeModel.fontname) ? font.Name : node.NodeModel.fontname;
            _fontSizeBox.Text = ((int)font.Size).ToString();
            _colorBtn.ForeColor = node.TextBox.ForeColor;
            _alignBtnState.OnClick(ToAlignButtonType(node.NodeModel.alignment));
            reflushAlignButtonState();
            _reflushing = false;
        }

        private void reflushAlignButtonState()
        {
            _alignLeftBtn.BackColor = _alignBtnState.AlignLeft ? DefBtnPressedBackColor : DefBtnBackColor;
            _alignCenterBtn.BackColor = _alignBtnState.AlignCenter ? DefBtnPressedBackColor : DefBtnBackColor;
            _alignRightBtn.BackColor = _alignBtnState.AlignRight ? DefBtnPressedBackColor : DefBtnBackColor;
        }

        /// <summary>
        /// The node's own font, unscaled, or the page font when it has none.
        /// </summary>
        private static Font GetNodeFont(MMNormalNode node)
        {
            return Util.ConvertToFont(node.NodeModel) ?? node.ParentPage.CanvasFont;
        }

        public void SetFontName(string fontName)
        {
            if (string.IsNullOrEmpty(fontName))
            {
                return;
            }
            ApplyToNodes(node =>
            {
                Font font = GetNodeFont(node);
                node.SetupFont(new Font(fontName, font.Size, font.Style));
            });
        }

        public void SetFontSize(int fontSize)
        {
            if (fontSize <= 0)
            {
                return;
            }
            ApplyToNodes(node =>
            {
                Font font = GetNodeFont(node);
                node.SetupFont(new Font(font.FontFamily, fontSize, font.Style));
            });
        }

        private void SetFontSize(string text)
        {
            int fontSize;
            if (int.TryParse(text, out fontSize))
            {
                SetFontSize(fontSize);
            }
        }

        /// <summary>
        /// Stored as "#RRGGBB" in textColor, which the node reads back when it is loaded.
        /// </summary>
        public void SetFontColor(Color color)
        {
            _colorBtn.ForeColor = color;
            ApplyToNodes(node =>
            {
                node.NodeModel.textColor = string.Format("#{0:X2}{1:X2}{2:X2}", color.R, color.G, color.B);
                node.TextBox.ForeColor = color;
                node.NodeView.ForeColor = color;
                node.RefreshNodeView();
            });
        }

        public void SetAlignment(AlignButtonType type)
        {
            _alignBtnState.OnClick(type);
            reflushAlignButtonState();
            MMTextAlignment alignment = ToTextAlignment(_alignBtnState.CurrPressedBtnType);
            ApplyToNodes(node =>
            {
                node.NodeModel.alignment = alignment;
                int start = node.TextBox.SelectionStart;
                node.TextBox.SelectAll();
                node.TextBox.SelectionAlignment = Util.GetTextBoxHoriAligment(alignment);
                node.TextBox.Select(start, 0);
                node.RefreshNodeView();
            });
        }

        private void ColorBtn_Click(object sender, EventArgs e)
        {
            using (ColorDialog dialog = new ColorDialog())
            {
                dialog.Color = _colorBtn.ForeColor;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    SetFontColor(dialog.Color);
                }
            }
        }

        /// <summary>
        /// Changes every selected node, then saves them all at once (synchronously, so a reload
        /// right after finds the change) and redraws the page.
        /// </summary>
        private void ApplyToNodes(Action<MMNormalNode> change)
        {
            if (_reflushing || _targetNodes.Count == 0)
            {
                return;
            }
            foreach (MMNormalNode node in _targetNodes)
            {
                change(node);
            }
            GraphCanvas page = _targetNodes[0].ParentPage;
            new NodeRepository(page.DatabaseType).SaveToDatabase(_targetNodes.Select(n => n.NodeModel).Where(m => m.CanSave).ToList());
            page.RefreshLayout();
            page.DrawConnectPaths();
            page.Invalidate(true);
        }

        private static AlignButtonType ToAlignButtonType(MMTextAlignment alignment)
        {
            switch (alignment)
            {
                case MMTextAlignment.Right:
                    return AlignButtonType.Right;
                case MMTextAlignment.Center:
                    return AlignButtonType.Center;
                default:
                    // Unknown is shown left aligned, as Util.GetTextBoxHoriAligment does.
                    return AlignButtonType.Left;
            }
        }

        private static MMTextAlignment ToTextAlignment(AlignButtonType type)
        {
            switch (type)
            {
                case AlignButtonType.Right:
                    return MMTextAlignment.Right;
                case AlignButtonType.Center:
                    return MMTextAlignment.Center;
                default:
                    return MMTextAlignment.Left;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<EnableFontTool>().Unsubscribe(OnEnableFontTool);
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<SetFontToolTargetPage>().Unsubscribe(OnSetFontToolTargetPage);
            }
            base.Dispose(disposing);
        }
    }
}
