/*
 * Implements an ordinary mind-map node as a composite control: a rich text box used for editing, a
 * picture box that shows a rendered snapshot of that text while not editing, a background level
 * control, and small buttons for adding nodes, folding, and moving between a map and its child
 * maps. The constructor builds the inner controls, copies text, width, font, colors and formula
 * images from the NodeModel, and then lets event handlers take over. A text change computes a new
 * text-box width, the resulting size change measures the node and lays out its inner controls, and
 * that in turn refreshes the page layout and connector paths. The DoEvent and TextChangeEnable
 * flags cut that chain short while properties are set in bulk. Dragging NodeView reorders the node
 * among its siblings or moves it under a new parent through undoable actions, and formulas live as
 * id-tagged images inside the RTF whose positions are resynced into NodeModel.FormulaModels.
 */
using Business.BusinessModel;
using Business.BusinessModel.Model;
using Business.BusinessModel.Repository;
using Business.Enum;
using Business.Model;
using CCWin.SkinControl;
using Infrastucture;
using Infrastucture.EventNames;
using static GraphicsLayoutHelper.Notify;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace GraphicsLayoutHelper
{
    /// <summary>
    /// Node control that keeps two views of one content: TextBox while Editing is true and the
    /// NodeView snapshot otherwise, with the base class supplying the shared buttons, level and
    /// page links.
    /// </summary>
    public class MMNormalNode : MMBaseNode
    {
        #region private
        /// <summary>
        /// Font passed to SetupTextBoxFont, or the canvas font when none was given; TextBox.Font
        /// holds the copy that Util.RotateFont derives from it, and RecordOrgCtrlInfo records this
        /// field rather than TextBox.Font.
        /// </summary>
        private Font font;
        #endregion

        /// <summary>
        /// Editing surface; it is visible only while Editing is true and is hidden behind NodeView
        /// the rest of the time.
        /// </summary>
        public MMRichTextBox TextBox;
        public PictureBox ChildMapSign;
        public PictureBox ChildMapReturnBtn;
        /// <summary>
        /// Shows the image produced by TextBox.GetImage while the node is not being edited, and
        /// carries the drag and double-click handlers.
        /// </summary>
        public PictureBox NodeView;

        /// <summary>
        /// Backing field for ContainsChildMap; GetImage reads it directly to decide whether to draw
        /// the child-map sign.
        /// </summary>
        private bool _containsChildMap  =false;
        /// <summary>
        /// Backing field for Editing; it is changed only through the property so the visibility
        /// swap and the save run together.
        /// </summary>
        private bool _editing =false;

        /// <summary>
        /// Fixed control names that serve as keys for the saved per-control state in
        /// RecordOrgCtrlInfo and for the RotateMgr font updates.
        /// </summary>
        private string CtrlName_TextBox = "TextBox";
        private string CtrlName_NodeView = "NodeView";
        private string CtrlName_ChildMapSign = "ChildMapSign";
        private string CtrlName_ChildMapReturnBtn = "ChildMapReturnBtn";
        /// <summary>
        /// Names every inner control so RecordOrgCtrlInfo can key its entries by name; it must run
        /// after the controls are created, and each null check skips a control that does not exist
        /// yet.
        /// </summary>
        private void SetCtrlName()
        {
            if (TextBox != null) { TextBox.Name = CtrlName_TextBox; }
            if (NodeView != null) { NodeView.Name = CtrlName_NodeView; }
            if (ExpendButton != null) { ExpendButton.Name = CtrlName_ExpendButton; }
            if (AddNormalNodeBtn != null) { AddNormalNodeBtn.Name = CtrlName_AddNormalNodeBtn; }
            if (AddNoteNodeBtn != null) { AddNoteNodeBtn.Name = CtrlName_AddNoteNodeBtn; }

            if (ChildMapSign != null) { ChildMapSign.Name = CtrlName_ChildMapSign; }
            if (ChildMapReturnBtn != null) { ChildMapReturnBtn.Name = CtrlName_ChildMapReturnBtn; }

            if (BackCtrl != null) { BackCtrl.Name = CtrlName_BackCtrl; }

            Name = CtrlName_Node;
        }
        /// <summary>
        /// Gate checked by the ContentsResized, SizeChanged and TextChanged handlers; while it is
        /// false those handlers return at once, so bulk property changes cause no measuring or
        /// layout.
        /// </summary>
        public bool DoEvent { get; set; }
        /// <summary>
        /// The order matters: InitInnerControl must create TextBox, NodeView and BackCtrl before
        /// SetAttrsFromNodeModel writes text, font and colors into them, and LoadFormulaModel runs
        /// only after the formula images have been pasted.
        /// </summary>
        public MMNormalNode(NodeModel nodeModel, GraphCanvas parentPage, MMBaseNode parentNode) : base(nodeModel, parentPage, parentNode)
        {
            /* ↓******************窗体控件属性设置代码区******************↓ */
            InitInnerControl();
            // Fills the controls from the model; the width computation inside it runs with the
            // model's custom width flag still set.
            SetAttrsFromNodeModel(nodeModel);
            /* ↑******************窗体控件属性设置代码区******************↑ */
            DoubleBuffered = true;
            // Keeps the MouseDownNotice for this node in a field and hooks the node's own
            // MouseMove handler, which Dispose unhooks again.
            _mouseDownNotice = new MouseDownNotice(this);
            MouseMove += new MouseEventHandler(MMNodeControl_MouseMove);
            // Resyncs FormulaModels with the images actually present in the text box, so entries
            // whose image failed to decode are dropped here.
            LoadFormulaModel();
            // _editing already starts false, so the setter sees no change; the save and map-rename
            // path in the setter does not run during construction.
            Editing = false;
            // The formula hint tooltip is attached only when formulas survived LoadFormulaModel.
            if(NodeModel.FormulaModels!=null && NodeModel.FormulaModels.Count !=0){
                Util.AddToolTip(this.TextBox, "选中公式，鼠标左键双击编辑");
            }
        }
        /// <summary>
        /// Creates every child control, wires its handlers and adds it to Controls; DoEvent stays
        /// false for the whole build, so size and text events raised while properties are assigned
        /// do no layout.
        /// </summary>
        private void InitInnerControl()
        {
            DoEvent = false;
            //---背景---
            BackCtrl = new NormalNodeBackLevel(ParentPage, this);
            // Padding depends on the node's Level, so Level must already be known when the
            // background control is built.
            SetBackControlPadding(BackCtrl);
            BackCtrl.BackColor = Color.Transparent;

            //---text编辑区---
            TextBox = new MMRichTextBox();
            // CreateGraphics makes the text box create its window handle before the remaining
            // properties are set on it.
            TextBox.CreateGraphics();
            TextBox.Size = new System.Drawing.Size(defTextBoxMinWidth, defTextBoxMinHeight);
            TextBox.ImeMode = ImeMode.On;
            TextBox.ScrollBars = RichTextBoxScrollBars.None;
            TextBox.Multiline = true;
            TextBox.BorderStyle = BorderStyle.None;
            // The text box starts hidden, so a new node first shows the NodeView snapshot.
            TextBox.Hide();
            TextBox.SelectionAlignment = Util.GetTextBoxHoriAligment(NodeModel.alignment);
            TextBox.EnableAutoDragDrop = true;
            // These handlers form the resize chain: TextChanged sets the width, ContentsResized
            // adopts the content rectangle, and SizeChanged measures and lays out the node.
            TextBox.SizeChanged += new EventHandler(TextBox_SizeChanged);
            TextBox.TextChanged += new EventHandler(TextBox_TextChanged);
            TextBox.FontChanged += new EventHandler(TextBox_FontChanged);
            TextBox.ContentsResized += new ContentsResizedEventHandler(TextBox_ContentsResized);
            TextBox.BackColorChanged += new EventHandler(TextBox_BackColorChanged);

            TextBox.MouseDown += new MouseEventHandler(TextBox_MouseDown);
            TextBox.LocationChanged += new System.EventHandler(TextBox_LocationChanged);

            //---节点展示区---
            NodeView = new PictureBox();
            // AutoSize lets the picture box follow its image; RefreshNodeView still sets Size
            // explicitly from the background image.
            NodeView.SizeMode = PictureBoxSizeMode.AutoSize;
            NodeView.BackgroundImageLayout = ImageLayout.Stretch;
            NodeView.VisibleChanged += new EventHandler(NodeView_VisibleChanged);
            NodeView.MouseDown += new MouseEventHandler(NodeView_MouseDown);
            NodeView.MouseUp += new MouseEventHandler(NodeView_MouseUp);
            // A single menu instance is shared by NodeView, TextBox and BackCtrl, so a right-click
            // on any of the three opens the same menu.
            ContextMenu menu = CreateMenu();
            NodeView.ContextMenu = menu;
            TextBox.ContextMenu = menu;
            BackCtrl.ContextMenu = menu;

            // Only the Student client gets editing and dragging: for other client types
            // double-click, key handling and NodeView drag moves are never wired.
            if (ParentPage.ClientType == ClientType.Student)
            {
                //---TextBox事件---
                TextBox.MouseDoubleClick += new MouseEventHandler(TextBox_MouseDoubleClick);
                TextBox.KeyDown += new KeyEventHandler(TextBox_KeyDown);

                //---NodeView事件---
                NodeView.MouseDoubleClick += new MouseEventHandler(NodeView_MouseDoubleClick);
                NodeView.MouseMove += new MouseEventHandler(NodeView_MouseMove);
            }


            //---子图标记图片---
            ChildMapSign = new PictureBox();
            var img = Properties.Resources.theme_link_icon;
            ChildMapSign.Image = img;
            ChildMapSign.BackgroundImageLayout = ImageLayout.Stretch;
            ChildMapSign.Size = img.Size;
            ChildMapSign.MouseClick += new MouseEventHandler(SignMap_MouseClick);
            ChildMapSign.Hide();

            //---ExpendButton图片---
            ExpendButton = new PictureBox();
            var img_expend = Properties.Resources.shrink;
            ExpendButton.BackgroundImage = img_expend;
            ExpendButton.BackgroundImageLayout = ImageLayout.Stretch;
            ExpendButton.Size = img_expend.Size;
            ExpendButton.MouseClick += new MouseEventHandler(ExpendButton_MouseClick);
            ExpendButton.Hide();

            //---添加本级节点按钮---
            AddNormalNodeBtn = new CCWin.SkinControl.SkinPictureBox();
            AddNormalNodeBtn.BackColor = Color.Transparent;
            AddNormalNodeBtn.AutoSize = true;
            var img_addRight = global::GraphicsLayoutHelper.Properties.Resources.add;
            AddNormalNodeBtn.BackgroundImage = img_addRight;
            AddNormalNodeBtn.BackgroundImageLayout = ImageLayout.Stretch;
            AddNormalNodeBtn.Size = img_addRight.Size;

            Util.AddToolTip(AddNormalNodeBtn, "新建子节点");

            AddNormalNodeBtn.Hide();
            this.Controls.Add(AddNormalNodeBtn);
            AddNormalNodeBtn.Parent = this;
            AddNormalNodeBtn.MouseClick += new MouseEventHandler(AddNormalNodeBtn_MouseClick);

            //---添加标注按钮---
            AddNoteNodeBtn = new CCWin.SkinControl.SkinPictureBox();
            AddNoteNodeBtn.AutoSize = true;
            AddNoteNodeBtn.BackColor = Color.Transparent;
            var img_addLeft = Properties.Resources.node_note_icon;
            AddNoteNodeBtn.BackgroundImage = img_addLeft;
            AddNoteNodeBtn.Size = img_addLeft.Size;
            AddNoteNodeBtn.BackgroundImageLayout = ImageLayout.Stretch;
            AddNoteNodeBtn.Hide();
            Util.AddToolTip(AddNoteNodeBtn, "新建标注子节点");
            this.Controls.Add(AddNoteNodeBtn);
            AddNoteNodeBtn.Parent = this;
            AddNoteNodeBtn.MouseClick += new MouseEventHandler(AddNoteNodeBtn_MouseClick);
            //---子图返回按钮区---
            InitChildMapReturnBtn();



            // Controls added earlier stay in front, so BackCtrl, added last, lies behind the text
            // box, the snapshot and the icons.
            this.Controls.Add(ChildMapSign);
            this.Controls.Add(ExpendButton);
            this.Controls.Add(TextBox);
            this.Controls.Add(NodeView);
            this.Controls.Add(BackCtrl);

            // Names are assigned only after every control exists so each one receives its key.
            SetCtrlName();

            // From here on the text, size and contents-resize handlers react normally.
            DoEvent = true;
        }


        /// <summary>
        /// Creates the return button hidden, and shows it only when HasChildMapReturnBtn reports
        /// that this node is the root of a map opened from another node.
        /// </summary>
        private void InitChildMapReturnBtn()
        {
            ChildMapReturnBtn = new PictureBox();
            ChildMapReturnBtn.AutoSize = true;
            var Return_To_ParentMap = Properties.Resources.Return_To_ParentMap;
            ChildMapReturnBtn.BackgroundImage = Return_To_ParentMap;
            ChildMapReturnBtn.BackgroundImageLayout = ImageLayout.Stretch;
            ChildMapReturnBtn.Size = Return_To_ParentMap.Size;

            ChildMapReturnBtn.Hide();
            ChildMapReturnBtn.MouseClick += new MouseEventHandler(ChildMapReturnBtn_MouseClick);
            this.Controls.Add(ChildMapReturnBtn);
            ChildMapReturnBtn.Parent = this;
            ChildMapReturnBtn.Hide();
            if (HasChildMapReturnBtn)
            {
                ChildMapReturnBtn.Show();
            }

        }
        /// <summary>
        /// Copies the model's text, alignment, font, colors, child-map flag and formula images into
        /// the controls, then computes the text-box width once.
        /// </summary>
        private void SetAttrsFromNodeModel(NodeModel nodeModel)
        {
            // A width the user saved for the current layout name fixes the text-box width: with
            // the flag set, the width computation uses TextBoxMaxWidth exactly, so a saved 180
            // gives a 180-pixel box whatever the text length.
            string layoutName = ParentPage.GetLayoutName();
            if (nodeModel.customContentWidth.ContainsKey(layoutName))
            {
                _hasDragedNodeWidth = true;
                _textBoxMaxWidth = nodeModel.customContentWidth[layoutName];
            }
            // Handlers are muted while text and font are applied; the SetTextChange call inside
            // SetupFont therefore returns early, and the width is computed later in this method.
            DoEvent = false;
            // An empty model string is shown as the default node text, but the model itself is not
            // changed here.
            TextBox.Text = string.IsNullOrEmpty(nodeModel.nodeString) ? "子节点" : nodeModel.nodeString;
            // Mono's RichTextBox drops the alignment set on the empty box when Text is set.
            TextBox.SelectAll();
            TextBox.SelectionAlignment = Util.GetTextBoxHoriAligment(nodeModel.alignment);
            TextBox.Select(0, 0);
            SetupFont(Util.ConvertToFont(nodeModel));
            // The skin is expected to supply exactly three colors, in the order border, content,
            // text; with any other count the colors are left as they are.
            SkinModel skinMode = ParentPage.GetSkinMode();
            List<Color> skinColors = GetSkinColors(skinMode);
            if (skinColors.Count == 3)
            {
                Color borderColor = skinColors[0];
                Color contenctColor = skinColors[1];
                Color textColor = skinColors[2];

                try
                {
                    // A model color overrides the skin color unless it is empty or just "#"; if
                    // parsing throws, colors already parsed are kept, the rest stay skin colors,
                    // and the failure is only written to the console.
                    if (!string.IsNullOrEmpty(nodeModel.borderColor) && nodeModel.borderColor != "#")
                    {
                        borderColor = Util.ColorFromHtmlColor(nodeModel.borderColor);
                    }
                    if (!string.IsNullOrEmpty(nodeModel.contentColor) && nodeModel.contentColor != "#")
                    {
                        contenctColor = Util.ColorFromHtmlColor(nodeModel.contentColor);
                    }
                    if (!string.IsNullOrEmpty(nodeModel.textColor) && nodeModel.textColor != "#")
                    {
                        textColor = Util.ColorFromHtmlColor(nodeModel.textColor);
                    }
                }
                catch
                {
                    Console.WriteLine("颜色赋值错误 -- NodeId:" + nodeModel.identifier);
                }
                BackCtrl.CanRedraw = false;
                TextBox.ForeColor = textColor;
                NodeView.ForeColor = textColor;
                BackCtrl.SetBorderColor(borderColor);
                BackCtrl.CanRedraw = true;
                BackCtrl.SetBackgroundColor(contenctColor);
            }
            // Handlers are enabled again before the formula images are pasted, so each paste runs
            // the normal text and size handlers.
            DoEvent = true;
            // The child-map sign follows whether the model lists any content maps; a null list
            // counts as none.
            ContainsChildMap = nodeModel.ContentMapModels != null && nodeModel.ContentMapModels.Count > 0;

            if (nodeModel.FormulaModels != null && nodeModel.FormulaModels.Count > 0)
            {
                // A formula whose base64 is empty or fails to decode is skipped without error, and
                // LoadFormulaModel later drops it from the model.
                foreach (FormulaModel fm in nodeModel.FormulaModels)
                {
                    System.Drawing.Image image = null;
                    if (!string.IsNullOrEmpty(fm.formulaBase64))
                    {
                        try
                        {
                            image = Util.Base64StringToImage(fm.formulaBase64);
                        }
                        catch (Exception)
                        {
                        }
                    }
                    if (image != null)
                    {
                        // Selects the single character at the stored formula location so the
                        // pasted image replaces it; for example a formula at location 3 replaces
                        // the fourth character of the text.
                        this.TextBox.Select(fm.formulaLocation, 1);
                        // A formula with no id gets a new one written into its model, so the tag
                        // embedded in the image and GetLatex lookups share the same id.
                        if (string.IsNullOrEmpty(fm.formulaId))
                        {
                            fm.formulaId = FormulaIDGenerator.CreateNewFormulaID();
                        }
                        this.insertFormulaImage(image, fm.formulaId);
                    }
                }
            }
            // Computes the width once now that text, font and images are in place, while the saved
            // custom width flag is still in effect.
            SetTextChange();

            // Clearing the flag makes later edits measure their text again instead of keeping the
            // saved width.
            _hasDragedNodeWidth = false;
        }
        /// <summary>
        /// Chooses the background padding from the page's layout helper by level: root gaps for
        /// level 0, main gaps for level 1 and normal gaps for deeper nodes; left equals right and
        /// top equals bottom.
        /// </summary>
        public void SetBackControlPadding(MMBaseNodeBackLevel backControl)
        {
            int left = 0;
            int right = 0;
            int top = 0;
            int bottom = 0;
            switch (Level)
            {
                case 0:
                    left = ParentPage.LayoutHelper.RootLabelLeftGap;
                    right = ParentPage.LayoutHelper.RootLabelLeftGap;
                    top = ParentPage.LayoutHelper.RootLabelTopGap;
                    bottom = ParentPage.LayoutHelper.RootLabelTopGap;
                    break;
                case 1:
                    left = ParentPage.LayoutHelper.MainLabelLeftGap;
                    right = ParentPage.LayoutHelper.MainLabelLeftGap;
                    top = ParentPage.LayoutHelper.MainLabelTopGap;
                    bottom = ParentPage.LayoutHelper.MainLabelTopGap;
                    break;
                default:
                    left = ParentPage.LayoutHelper.NormalLabelLeftGap;
                    right = ParentPage.LayoutHelper.NormalLabelLeftGap;
                    top = ParentPage.LayoutHelper.NormalLabelTopGap;
                    bottom = ParentPage.LayoutHelper.NormalLabelTopGap;
                    break;
            }
            backControl.Padding = new Padding(left, top, right, bottom);
        }
        /// <summary>
        /// Writes the font into the model and the text box with TextChangeEnable off, then
        /// recomputes the width once at the end instead of on every font-triggered change.
        /// </summary>
        private void SetupTextBoxFont(Font newFont)
        {
            TextChangeEnable = false;
            if (newFont != null)
            {
                // The model stores the family name, the style flags and the size truncated to an
                // int, so a 10.5-point font is saved as 10.
                NodeModel.fontname = newFont.FontFamily.Name;
                NodeModel.fontsize = (int)(newFont.Size);
                NodeModel.fontstyle = (int)(newFont.Style);
                font = newFont;
            }
            else
            {
                // With no font given only the model's font name is cleared; size and style keep
                // their old values and the canvas font is used instead.
                NodeModel.fontname = null;
                font = ParentPage.CanvasFont;
            }
            // The text box shows a copy scaled by the page's RotateRatio, while the font field
            // keeps the unscaled one.
            TextBox.Font = Util.RotateFont(font, ParentPage.RotateRatio);
            TextChangeEnable = true;

            SetTextChange();
            Console.WriteLine(Id);
        }

        /// <summary>
        /// Public entry point used by the constructor and by callers that change the node's font.
        /// </summary>
        public void SetupFont(Font newFont)
        {
            SetupTextBoxFont(newFont);
        }
        /// <summary>
        /// Ends a drag started on NodeView: shows the node again, then either reparents it under
        /// the drop target or records the sibling reorder already done during the move, each as an
        /// undoable action, and redraws the connectors if the drag went past the threshold.
        /// </summary>
        private void NodeView_MouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                ParentPage.HideNodeMoveTipLable();
                // The root node never drags, and a release without a matching left press does
                // nothing.
                if (Level != 0 && _isMouseDown)
                {
                    Show();
                    ParentPage.HideNodeMoveHelper();
                    CanBeDelete = true;
                    _isMouseDown = false;
                    //将所有折叠先显示出来
                    ParentPage.IsOnMoveNode = false;
                    // Children hidden at the start of the drag come back only if the node is not
                    // folded.
                    if (!IsFold)
                    {
                        SetChildNodesVisible(true);
                    }


                    //维持当前数结构
                    MMBaseNode oldParentNode = null;
                    NodeIndex oldNodeIndex = null;

                    MMBaseNode newParentNode = null;
                    NodeIndex newNodeIndex = null;
                    bool parentChanged = false;

                    // A drop onto a node of Label type, or onto a node for which IsPaternity(this)
                    // holds, leaves the parent unchanged.
                    if (_currMoveTargetNode != null && _currMoveTargetNode.Type != MMNodeType.Label)
                    {
                        EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<TrackMessageEvent>().Publish(LANVOTRA.Business.Enum.EventType.Event_DragNode_BeChild_Successed);
                        if (!_currMoveTargetNode.IsPaternity(this))
                        {
                            oldParentNode = this.ParentNode;
                            oldNodeIndex = GetOrIndex();

                            newParentNode = _currMoveTargetNode;
                            parentChanged = true;

                            // The action runs once at once and registers its inverse: redo calls
                            // ChangeParent with no index, undo restores the old parent at the old
                            // index.
                            ParentPage.UndoMG.RunAndRegisterUndoAction(
                                () =>
                                {
                                    this.ChangeParent(newParentNode, null);
                                }, () =>
                                {
                                    this.ChangeParent(oldParentNode, oldNodeIndex);
                                });

                            // The new parent is unfolded so the moved node is visible under it.
                            _currMoveTargetNode.IsFold = false;
                        }
                    }
                    _currMoveTargetNode = null;

                    //拖动节点到新的位置了
                    NodeIndex crtNodeIndex = this.GetOrIndex();
                    // The source index is copied into a local so the undo closure keeps it after
                    // the next mouse-down overwrites the field.
                    NodeIndex srcNodeIndex = _srcNodeIndex;
                    // A reparent has already registered its own undo action, so a sort action is
                    // recorded only when the parent stayed the same.
                    if(!crtNodeIndex.EqualsTo(_srcNodeIndex) && !parentChanged)
                    {
                        EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<TrackMessageEvent>().Publish(LANVOTRA.Business.Enum.EventType.Event_DragNode_Sort_Successed);

                        ParentPage.UndoMG.RunAndRegisterUndoAction(
                            () =>
                            {
                                if(!this.GetOrIndex().EqualsTo(crtNodeIndex))
                                {
                                    this.MoveToParentNode(ParentNode,crtNodeIndex);
                                    ParentPage.RefreshLayout();
                                }
                                new NodeRepository(ParentPage.DatabaseType).SaveToDatabase(ParentNode.NodeModel);
                            }, () =>
                            {
                                if (!this.GetOrIndex().EqualsTo(srcNodeIndex))
                                {
                                    this.MoveToParentNode(ParentNode, srcNodeIndex);
                                    ParentPage.RefreshLayout();
                                    new NodeRepository(ParentPage.DatabaseType).SaveToDatabase(ParentNode.NodeModel);
                                }                                
                            });
                    }
                    HasChangeIndex = false;
                    // IsOnMove is set only after the press moved more than the threshold, so a
                    // plain click does not redraw the connector paths.
                    if (IsOnMove)
                    {
                        IsOnMove = false;
                        ParentPage.DrawConnectPaths();
                    }
                }

            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Shows the add-node buttons on hover; for a non-root node with the button held, moves the
        /// drag helper with the cursor, picks the drop target under it and reorders the node live
        /// among its siblings.
        /// </summary>
        private void NodeView_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                ShowAddNodeHelper();
                if (Level == 0)
                {
                    return;
                }
                _currMouseScreenPos = Cursor.Position;
                //鼠标左键按下  
                if (_isMouseDown)
                {
                    // The helper moves by the cursor's screen offset since the press, e.g. a press
                    // at (100,100) and a cursor at (103,108) move it by (3,8) from where it was at
                    // the press.
                    int chX = _currMouseScreenPos.X - _mouseDownScreenPos.X;
                    int chY = _currMouseScreenPos.Y - _mouseDownScreenPos.Y;
                    ParentPage.MoveHelper.Location = new Point(_moveHelperorPosition.X + chX, _moveHelperorPosition.Y + chY);
                    ParentPage.MoveHelper.BringToFront();
                    // Moves of 5 pixels or less in both axes only reposition the helper; a larger
                    // move in either axis hides the node, shows the helper and marks the drag as
                    // started.
                    if (Math.Abs(chX) > 5 || Math.Abs(chY) > 5)//修改当前节点为“正在被拖动”  
                    {
                        Cursor.Current = Cursors.SizeAll;
                        this.Hide();
                        ParentPage.MoveHelper.Show();
                        IsOnMove = true;
                        ParentPage.IsOnMoveNode = true;

                        // The children are hidden and the page relaid out only on the first move
                        // past the threshold in each press.
                        if (_isFirstDragMove)
                        {
                            SetChildNodesVisible(false);
                            ParentPage.RefreshLayout();
                            ParentPage.DrawConnectPaths();
                            _isFirstDragMove = false;
                        }
                    }
                    // The probe point is the helper's location plus NodeView's offset inside the
                    // node plus the spot where the press landed inside NodeView, i.e. where the
                    // cursor sits relative to the dragged image.
                    Point mPos = new Point(ParentPage.MoveHelper.Location.X + NodeView.Location.X + _mouseDownPosInContentLable.X,
                        ParentPage.MoveHelper.Location.Y + NodeView.Location.Y + _mouseDownPosInContentLable.Y);

                    _currMoveTargetNode = SelectMoveTargetNode(mPos);

                    // A Label target gets no move tip, and MouseUp does not reparent onto it
                    // either.
                    if (_currMoveTargetNode != null)
                    {
                        if (_currMoveTargetNode.Type != MMNodeType.Label)
                        {
                            ParentPage.ShowNodeMoveTipLable(_currMoveTargetNode);
                        }
                    }
                    else
                    {
                        ParentPage.HideNodeMoveTipLable();
                    }
                    NodeIndex orgIndex = GetOrIndex();
                    // A null index means no insertion slot was found, and a negative TotalIndex
                    // leaves the order as it is.
                    NodeIndex curIndex = ParentPage.LayoutHelper.GetNodeInsertIndexWithMousePosition(this, mPos, _nodeOrPos);
                    if (curIndex == null)
                    {
                        return;
                    }
                    if (curIndex.TotalIndex >= 0)
                    {
                        // The node is moved only when any of the three index parts differs, so
                        // holding the cursor still causes no repeated relayout.
                        if (curIndex.TotalIndex != orgIndex.TotalIndex || curIndex.LeftIndex != orgIndex.LeftIndex || curIndex.RightIndex != orgIndex.RightIndex)
                        {
                            MoveToParentNode(ParentNode, curIndex);
                            ParentPage.RefreshPartLayout(ParentNode);

                            // The reference position follows each live reorder so the next slot
                            // computation starts from where the node now is.
                            _nodeOrPos = this.Location;
                            ParentPage.Refresh();

                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        #region //拖动节点的相关变量/
        /// <summary>
        /// Location of the page's move helper at the press; the helper is placed relative to it
        /// during the drag.
        /// </summary>
        private Point _moveHelperorPosition = new Point(0, 0);
        /// <summary>
        /// Cursor screen position at the press, the origin for the drag threshold and offsets.
        /// </summary>
        private Point _mouseDownScreenPos = new Point(0, 0);
        private Point _currMouseScreenPos = new Point(0, 0);

        /// <summary>
        /// Press point in NodeView coordinates, used to aim the drop probe at the cursor.
        /// </summary>
        private Point _mouseDownPosInContentLable = new Point(0, 0);
        /// <summary>
        /// Node location at the press, updated after every live reorder; it is handed to the layout
        /// helper for insertion-index lookups.
        /// </summary>
        private Point _nodeOrPos = new Point(0, 0);

        /// <summary>
        /// Node under the cursor during a drag; MouseUp reads it to decide on a reparent and then
        /// clears it.
        /// </summary>
        private MMBaseNode _currMoveTargetNode = null;

        /// <summary>
        /// Sibling index at the press, compared with the index at release to detect a reorder.
        /// </summary>
        private NodeIndex _srcNodeIndex = null; 
        /// <summary>
        /// Records the drag start on a left press: the helper is prepared only for non-root nodes,
        /// but the press state is stored for every node.
        /// </summary>
        private void NodeView_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (Level != 0)
                {
                    ParentPage.InitNodeMoveHelper(this);
                }
                _mouseDownPosInContentLable = e.Location;
                _moveHelperorPosition = ParentPage.MoveHelper.Location;
                _isMouseDown = true;
                _mouseDownScreenPos = Cursor.Position;
                // Deletion is blocked while the button is held; MouseUp allows it again only for
                // non-root nodes.
                CanBeDelete = false;
                _nodeOrPos = this.Location;
                _orgFold = IsFold;
                _srcNodeIndex = this.GetOrIndex();
                ShowMouseClickBorder();
                _isFirstDragMove = true;
            }
        }

        private bool _isFirstDragMove = false;
        private bool _isMouseDown = false;

        private bool _orgFold = false;


        private MouseDownNotice _mouseDownNotice = null;
        #endregion
        #region //打开编辑框
        /// <summary>
        /// Double-click enters edit mode and places the caret after the last character.
        /// </summary>
        private void NodeView_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                Editing = true;
                TextBox.Focus();
                TextBox.SelectionStart = TextBox.TextLength;
            }
        }
        #endregion

        #region //NodeView_VisibleChanged
        /// <summary>
        /// Each time the snapshot becomes visible, for example when editing ends, it is rebuilt
        /// from the current text box.
        /// </summary>
        private void NodeView_VisibleChanged(object sender, EventArgs e)
        {
            if (NodeView.Visible)
            {
                RefreshNodeView();
            }
        }
        /// <summary>
        /// Copies the text box's rendered image into NodeView, sized to the image and placed at the
        /// text box's position with its back color; a null image leaves the old snapshot untouched.
        /// </summary>
        public void RefreshNodeView()
        {
            Image image = TextBox.GetImage();
            if (image != null)
            {
                NodeView.BackgroundImage = image;
                NodeView.Size = NodeView.BackgroundImage.Size;

                NodeView.Location = new System.Drawing.Point(TextBox.Left, TextBox.Top);
                NodeView.BackColor = TextBox.BackColor;
            }
        }
        #endregion

        #region //TextBox_ContentsResized
        /// <summary>
        /// Resizes the text box to the rectangle the rich text content reports, and decides whether
        /// the resulting SizeChanged should relayout the node.
        /// </summary>
        private void TextBox_ContentsResized(object sender, ContentsResizedEventArgs e)
        {
            if (!DoEvent)
            {
                return;
            }
            // When the width is unchanged and the text fits on the first line, only the height
            // differs, so the size-change relayout is suppressed; e.g. width 40 with a new
            // rectangle of 40x30 on one line sets the flag false.
            if (TextBox.Width == e.NewRectangle.Width)
            {
                _textBoxSizeChangeEnable = false;
            }
            else
            {
                _textBoxSizeChangeEnable = true;
            }

            // GetLineFromCharIndex numbers lines from zero, so 0 is the first line.
            if (TextBox.GetLineFromCharIndex(TextBox.TextLength) != 0)
            {
                _textBoxSizeChangeEnable = true;
            }

            TextBox.Size = new System.Drawing.Size(e.NewRectangle.Width, e.NewRectangle.Height);

        }
        #endregion
        #region //TextBox_SizeChanged
        /// <summary>
        /// Set false by ContentsResized for single-line, same-width resizes; TextChanged sets it
        /// back to true before changing the width.
        /// </summary>
        private bool _textBoxSizeChangeEnable = true;
        /// <summary>
        /// Measures the node, positions the inner controls, repaints the background and refreshes
        /// the snapshot, and then relayouts the whole page unless a border drag, a missing page or
        /// a rotation is in progress.
        /// </summary>
        private void TextBox_SizeChanged(object sender, EventArgs e)
        {
            if (!DoEvent)
            {
                return;
            }
            if (!_textBoxSizeChangeEnable)
            {
                return;
            }
            MeasureNodeSize();
            RefreshInnerLayout();
            BackCtrl.Invalidate();
            RefreshNodeView();
            // During a border drag only this node is updated; the page layout is left as it is.
            if (OnDragBorder)
            {
                return;
            }
            if (ParentPage == null)
            {
                return;
            }
            if (ParentPage.IsOnRotate)
            {
                return;
            }
            ParentPage.RefreshLayout();
            ParentPage.DrawConnectPaths();
        }
        #endregion

        #region //有鼠标点击事件，设置鼠标点击标志
        private void TextBox_MouseClick(object sender, MouseEventArgs e)
        {
            ShowMouseClickBorder();
        }
        #endregion
        #region //TextBox_FontChanged 
        /// <summary>
        /// A font change refreshes the snapshot, except during rotation or when the model has
        /// neither text nor formulas.
        /// </summary>
        private void TextBox_FontChanged(object sender, EventArgs e)
        {
            if (ParentPage.IsOnRotate)
            {
                return;
            }
            if (string.IsNullOrEmpty(NodeModel.nodeString) && (NodeModel.FormulaModels == null || NodeModel.FormulaModels.Count == 0))
            {
                return;
            }
            RefreshNodeView();
        }
        #endregion

        #region //TextBox_TextChanged
        /// <summary>
        /// When true, TextChanged uses TextBoxMaxWidth as the width directly instead of measuring
        /// the content.
        /// </summary>
        private bool _hasDragedNodeWidth = false;
        /// <summary>
        /// Computes the text-box width from the measured content, clamped between the minimum and
        /// maximum widths and widened to the widest embedded image, then writes the text into the
        /// model.
        /// </summary>
        private void TextBox_TextChanged(object sender, EventArgs e)
        {
            if (!DoEvent)
            {
                return;
            }
            if (!TextChangeEnable)
            {
                return;
            }

            int NewValue = 0;
            //获取TextBox宽度

            int Spare = 4;  //测试得到！

            // Measured width of the text and all images plus a 4-pixel allowance.
            int TBTWidth = GetRichTextBoxRtfWidth() + Spare;

            if (_hasDragedNodeWidth)
            {
                NewValue = TextBoxMaxWidth;
            }
            else
            {
                // Clamp example with RotateRatio 1 and a maximum of 126: a measure of 30 gives 40,
                // 90 gives 90, and 300 gives 126.
                if (TBTWidth < TextBoxMinWidth)
                {
                    NewValue = TextBoxMinWidth;
                }
                else if (TBTWidth < TextBoxMaxWidth)
                {
                    NewValue = TBTWidth;
                }
                else
                {
                    NewValue = TextBoxMaxWidth;
                }
                //ImageTrigger（fix bug）
                int imageMaxValue = (int)(Util.GetRtfMaxImageWidth(TextBox.Rtf) + 0.5);

                if (NewValue < imageMaxValue)
                {
                    NewValue = imageMaxValue;
                }
            }

            // Enables the size handler so the width change below leads to measuring and layout.
            _textBoxSizeChangeEnable = true;
            TextBox.Width = NewValue;
            // The model text is updated on every pass, including the calls made through
            // SetTextChange with no real edit.
            NodeModel.nodeString = TextBox.Text;
        }
        #endregion

        #region //TextBox_MouseDownClick 双击，获取公式编辑器内容，打开公式编辑器
        /// <summary>
        /// Character position of the formula image that was double-clicked; InsertFormula selects
        /// it again to replace that image.
        /// </summary>
        private int _selectLocation = 0;
        /// <summary>
        /// A double-click on a single embedded object reads the id from its RTF and opens the
        /// formula editor with its LaTeX; any selection other than one character selects all text,
        /// and a single non-object character does nothing.
        /// </summary>
        private void TextBox_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (TextBox.SelectionLength == 1)
                {
                    if (TextBox.SelectionType == RichTextBoxSelectionTypes.Object)
                    {
                        string id = Util.GetIDForImageRtf(TextBox.SelectedRtf);
                        _selectLocation = this.TextBox.SelectionStart;
                        string tempLatex = GetLatex(id);
                        // An image that is not a recorded formula opens no editor.
                        if (tempLatex != null)
                        {
                            FormulaWebForm.GetInstance(this).ShowOut(tempLatex, id);
                        }
                    }
                }
                else
                {
                    TextBox.SelectAll();
                }

            }
        }

        private void TextBox_MouseDown(object sender, MouseEventArgs e)
        {
            ShowMouseClickBorder();

        }
        #endregion
        #region //按Esc、Shift+Enter,取消编辑，触发改变
        /// <summary>
        /// While not editing every key is marked handled; while editing, Enter without Ctrl ends
        /// editing on nodes that are not labels, and Ctrl+Enter is left to the text box.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (!Editing)
            {
                e.Handled = true;
                return;
            }
            if (!e.Control && e.KeyCode == Keys.Return)
            {
                if (Type != MMNodeType.Label)
                {
                    e.Handled = true;
                    Editing = false;
                }
            }
        }
        #endregion
        private void TextBox_BackColorChanged(object sender, EventArgs e)
        {
            RefreshNodeView();
        }
        /// <summary>
        /// Keeps the snapshot exactly over the text box whenever the text box moves.
        /// </summary>
        private void TextBox_LocationChanged(object sender, EventArgs e)
        {
            NodeView.Location = TextBox.Location;
        }

        /// <summary>
        /// Runs the width computation without a text edit; the DoEvent and TextChangeEnable gates
        /// still apply, so it does nothing while either is off.
        /// </summary>
        public void SetTextChange()
        {
            TextBox_TextChanged(null, null);
        }

        /// <summary>
        /// Null when the id is not in FormulaModels.
        /// </summary>
        private string GetLatex(String formulaId)
        {
            // Takes the first formula whose id matches; a null FormulaModels list also yields
            // null.
            FormulaModel formulaModel = NodeModel.FormulaModels?.Find(p => p.formulaId.Equals(formulaId));
            return formulaModel?.formulaLatex;
        }

        /// <summary>
        /// Width estimate for the content: the whole Text measured as a single line with the
        /// current font plus the width of every image in the RTF, truncated to an int, e.g. 52.7 of
        /// text and a 30-pixel image give 82.
        /// </summary>
        private int GetRichTextBoxRtfWidth()
        {
            //获取TextBox宽度
            float WidthTextBox = 0;
            using (Graphics g = TextBox.CreateGraphics())
            {
                WidthTextBox += g.MeasureString(TextBox.Text, TextBox.Font).Width;
            }
            IList<SizeF> ImagesSize = Util.GetRtfAllImageSize(TextBox.Rtf);
            foreach (var size in ImagesSize)
            {
                WidthTextBox += size.Width;
            }
            return (int)WidthTextBox;
        }
        #region //_expendButton_Single_Click 展开折叠
        /// <summary>
        /// Toggles folding on a left click and also leaves edit mode, which saves the node if it
        /// was being edited.
        /// </summary>
        private void ExpendButton_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<TrackMessageEvent>().Publish(LANVOTRA.Business.Enum.EventType.Event_ExpendNode);

                IsFold = !IsFold;
                Editing = false;
            }
        }
        #endregion

        /// <summary>
        /// Publishes ShowPage with the identifier of the map that contains the node this map was
        /// opened from, and does nothing if that map is null.
        /// </summary>
        private void ChildMapReturnBtn_MouseClick(object sender, MouseEventArgs e)
        {
            MapModel parentMap = ParentPage.MapModel.sourceNodeModel.MapModel;
            if(parentMap != null)
            {
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<ShowPage>().Publish(parentMap.identifier);
            }
        }

        /// <summary>
        /// With one content map the sign opens it directly; otherwise a menu listing every map by
        /// name pops up at the sign's right edge, each item's Index set to its position in the
        /// list, and with no maps the menu is empty.
        /// </summary>
        private void SignMap_MouseClick(object sender, EventArgs e)
        {
            MapModel mapModel = null;
            if (NodeModel.ContentMapModels.Count == 1)
            {
                mapModel = NodeModel.ContentMapModels[0];
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<ShowPage>().Publish(mapModel.identifier);
            }
            else
            {
                ContextMenu ContentSubMapMs = new ContextMenu();
                int Index = 0;
                foreach (MapModel map in NodeModel.ContentMapModels)
                {
                    MenuItem menuItem = Util.CreateMenuItem(map.name, new EventHandler(Item_GotoContentMap_Click));
                    menuItem.Index = Index;
                    ContentSubMapMs.MenuItems.Add(menuItem);
                    Index++;
                }
                ChildMapSign.ContextMenu = ContentSubMapMs;
                ChildMapSign.ContextMenu.Show(ChildMapSign, new Point(ChildMapSign.Width, 0));
            }
        }

        /// <summary>
        /// Returns only the plain text, without formula images or formatting.
        /// </summary>
        public string GetContent()
        {
            return TextBox.Text;
        }

        #region //EditMode，是否编辑状态（编辑状态输入框，非编辑状态节点外壳）


        /// <summary>
        /// Switching on shows the text box; switching off shows the snapshot, renames the map for
        /// the root, fills default text when empty, resyncs formula positions, saves the model and
        /// clears the undo buffer so the next session cannot undo past the save.
        /// </summary>
        public bool Editing
        {
            get { return _editing; }
            set
            {
                // Assigning the current value does nothing, so repeated assignments never save
                // twice.
                if (_editing != value)
                {
                    _editing = value;
                    if (_editing)
                    {
                        TextBox.Show();
                        NodeView.Hide();
                    }
                    else
                    {
                        NodeView.Show();
                        TextBox.Hide();
                        if (Level == 0)
                        {
                            //L0编辑结束后名字改变,更改地图名
                            ParentPage.UpdateMapModelName(GetContent());
                        }

                        if (string.IsNullOrEmpty(TextBox.Text))
                        {
                            SetNodeDefContent();
                        }
                        this.LoadFormulaModel();
                        NodeRepository repo = new NodeRepository(ParentPage.DatabaseType);
                        repo.SaveToDatabase(NodeModel);

                        TextBox.ClearUndo();
                    }
                }
            }
        }

        /// <summary>
        /// Default text by level: one string for the root, one for level 1 and one for all deeper
        /// nodes.
        /// </summary>
        public void SetNodeDefContent()
        {
            switch (Level)
            {
                case 0: TextBox.Text = "中心节点"; break;
                case 1: TextBox.Text = "子主题"; break;
                default: TextBox.Text = "子标题"; break;
            }
        }
        #endregion
        #region //ContainsChildMap，设置是否是子图标志
        /// <summary>
        /// 是否有子图
        /// </summary>
        public bool ContainsChildMap
        {
            // Setting the flag also shows or hides the child-map sign, so the sign always matches
            // the value.
            get { return _containsChildMap; }
            set
            {
                _containsChildMap = value;
                if (_containsChildMap)
                {
                    ChildMapSign.Show();
                }
                else
                {
                    ChildMapSign.Hide();
                }
            }
        }
        #endregion

        #region //HasChildMapReturnBtn，是否存在子图返回按钮
        /// <summary>
        /// 是否是子图
        /// </summary>
        public bool HasChildMapReturnBtn
        {
            // Recomputed on every read: true only for the root node of a map whose MapModel has a
            // source node.
            get
            {
                if (ParentPage.MapModel.sourceNodeModel != null && Level == 0)
                {
                    return true;
                }
                return false;
            }
        }
        #endregion
        /// <summary>
        /// Zero means unset; the TextBoxMaxWidth getter then fills in a layout default and caches
        /// it.
        /// </summary>
        private int _textBoxMaxWidth = 0;
        #region //TextBoxMaxWidth文本框最大宽度
        /// <summary>
        /// 文本框最大宽度
        /// </summary>
        public int TextBoxMaxWidth
        {
            // Defaults: 126 in vertical layout, 200 for levels deeper than 1 in horizontal and
            // classical layouts and 126 otherwise, e.g. level 2 in a horizontal layout gets 200
            // and level 1 gets 126.
            get
            {
                // Once cached the value no longer follows layout or level changes until the setter
                // stores 0 again.
                if(_textBoxMaxWidth == 0)
                {
                    switch (ParentPage.LayoutType)
                    {
                        case Business.Enum.PageLayoutType.VertiLayout:
                            _textBoxMaxWidth = 126;
                            break;
                        case Business.Enum.PageLayoutType.HoriLayout:
                            if (Level > 1)
                            {
                                _textBoxMaxWidth = 200;
                            }
                            else
                            {
                                _textBoxMaxWidth = 126;
                            }
                            break;
                        case Business.Enum.PageLayoutType.Classical:
                            if (Level > 1)
                            {
                                _textBoxMaxWidth = 200;
                            }
                            else
                            {
                                _textBoxMaxWidth = 126;
                            }
                            break;
                        default:
                            {
                                _textBoxMaxWidth = 126;
                            }
                            break;
                    }
                }
                return _textBoxMaxWidth;
            }
            set { _textBoxMaxWidth = value; }
        }
        #endregion
        #region //bool OnDragBorder
        /// <summary>
        /// Set while the node's border is being dragged; the size handler then skips the page
        /// relayout.
        /// </summary>
        public bool OnDragBorder
        {
            get;
            set;
        }
        #endregion

        #region //TextBoxMinWidth文本框最小宽度
        /// <summary>
        /// 文本框最小宽度
        /// </summary>
        public int TextBoxMinWidth
        {
            // Minimum width scaled by the rotate ratio and truncated, e.g. 40 at ratio 1.5 gives
            // 60 and at 0.75 gives 30.
            get
            {
                return (int)(defTextBoxMinWidth * ParentPage.RotateRatio);
            }
        }
        #endregion
        #region //TextBoxMinHeight文本框最小高度
        /// <summary>
        /// 文本框最小高度
        /// </summary>
        public int TextBoxMinHeight
        {
            // Same scaling for the height, e.g. 21 at ratio 1.5 gives 31.
            get
            {
                return (int)(defTextBoxMinHeight * ParentPage.RotateRatio);
            }
        }
        #endregion
        #region 定义的文本框初始属性
        private int defTextBoxMinWidth = 40;
        private int defTextBoxMinHeight = 21;
        private Font defTextBoxFont = new Font("宋体", 11f, FontStyle.Regular);
        #endregion
        /// <summary>
        /// Muted by SetupTextBoxFont during font changes; when false TextChanged returns before
        /// computing any width.
        /// </summary>
        public bool TextChangeEnable = true;

        #region //GetImage()获取节点图片
        /// <summary>
        /// Composes the node picture on a bitmap the size of BackCtrl: the background image, then
        /// the text snapshot and any child-map icons at their offsets relative to BackCtrl; any
        /// exception returns null.
        /// </summary>
        public override Bitmap GetImage()
        {
            try
            {
                Bitmap backCtrlBitmap = new Bitmap(BackCtrl.Width, BackCtrl.Height);

                Bitmap imgBitmap = BackCtrl.GetImage();
                Bitmap nodeViewBitmap = null;
                // A zero-sized NodeView is skipped because a Bitmap needs positive dimensions.
                if (NodeView.Width != 0 && NodeView.Height != 0)
                {
                    nodeViewBitmap = new Bitmap(NodeView.Width, NodeView.Height);
                    NodeView.DrawToBitmap(nodeViewBitmap, NodeView.ClientRectangle);
                }
                using (Graphics g = Graphics.FromImage(backCtrlBitmap))
                {
                    //绘制文本和CanvasLable相对的相对位置
                    g.DrawImage(imgBitmap, new Point(0, 0));
                    // Offsets are relative to BackCtrl, e.g. NodeView at (22,35) with BackCtrl at
                    // (12,20) is drawn at (10,15).
                    int Nodex = NodeView.Left - BackCtrl.Left;
                    int Nodey = NodeView.Top - BackCtrl.Top;
                    if (nodeViewBitmap != null)
                    {
                        g.DrawImage(nodeViewBitmap, new Point(Nodex, Nodey));
                    }


                    if (_containsChildMap)
                    {
                        Bitmap iconBitmap = new Bitmap(this.ChildMapSign.Width, this.ChildMapSign.Height);
                        ChildMapSign.DrawToBitmap(iconBitmap, ChildMapSign.ClientRectangle);


                        int iconx = this.ChildMapSign.Left - BackCtrl.Left;
                        int icony = this.ChildMapSign.Top - BackCtrl.Top;
                        g.DrawImage(iconBitmap, new Point(iconx, icony));
                    }
                    if (HasChildMapReturnBtn)
                    {
                        Bitmap returnIcon = new Bitmap(this.ChildMapReturnBtn.Width, this.ChildMapReturnBtn.Height);
                        ChildMapReturnBtn.DrawToBitmap(returnIcon, ChildMapReturnBtn.ClientRectangle);

                        int returnIconX = ChildMapReturnBtn.Left - BackCtrl.Left;
                        int returnIconY = ChildMapReturnBtn.Top - BackCtrl.Top;
                        g.DrawImage(returnIcon, new Point(returnIconX, returnIconY));
                    }
                }
                return backCtrlBitmap;
            }
            catch
            {
                return null;
            }
        }
        #endregion

        #region //RecordOrgCtrlInfo记录节点内部的子控件的原始信息
        /// <summary>
        /// When the rotate manager already knows this node, only the font entries are refreshed,
        /// with the stored font for TextBox and null for the others; otherwise a fresh dictionary
        /// of each control's state is built, keyed by the names from SetCtrlName and ending with
        /// the node itself.
        /// </summary>
        public override Dictionary<string, string> RecordOrgCtrlInfo()
        {
            if (ParentPage.RotateMgr.ContainsInfo(Id))
            {
                ParentPage.RotateMgr.UpdateFontInfo(Id, TextBox.Name, font);
                if (ExpendButton != null)
                {
                    ParentPage.RotateMgr.UpdateFontInfo(Id, ExpendButton.Name, null);
                }
                if (AddNormalNodeBtn != null)
                {
                    ParentPage.RotateMgr.UpdateFontInfo(Id, AddNormalNodeBtn.Name, null);
                }
                if (AddNoteNodeBtn != null)
                {
                    ParentPage.RotateMgr.UpdateFontInfo(Id, AddNoteNodeBtn.Name, null);
                }
                if (ChildMapSign != null)
                {
                    ParentPage.RotateMgr.UpdateFontInfo(Id, ChildMapSign.Name, null);
                }
                if (ChildMapReturnBtn != null)
                {
                    ParentPage.RotateMgr.UpdateFontInfo(Id, ChildMapReturnBtn.Name, null);
                }
                if (BackCtrl != null)
                {
                    ParentPage.RotateMgr.UpdateFontInfo(Id, BackCtrl.Name, null);
                }
            }
            else
            {
                CtrlOrgInfo = new Dictionary<string, string>();
                if (TextBox != null)
                {
                    this.AddCtrlInfo(TextBox.Name, Util.GetCtrlInfoStr(TextBox, font));
                }
                if (NodeView != null)
                {
                    this.AddCtrlInfo(NodeView.Name, Util.GetCtrlInfoStr(NodeView, font));
                }
                if (ExpendButton != null)
                {
                    this.AddCtrlInfo(ExpendButton.Name, Util.GetCtrlInfoStr(ExpendButton, null));
                }
                if (AddNormalNodeBtn != null)
                {
                    this.AddCtrlInfo(AddNormalNodeBtn.Name, Util.GetCtrlInfoStr(AddNormalNodeBtn, null));
                }
                if (AddNoteNodeBtn != null)
                {
                    this.AddCtrlInfo(AddNoteNodeBtn.Name, Util.GetCtrlInfoStr(AddNoteNodeBtn, null));
                }
                if (ChildMapSign != null)
                {
                    this.AddCtrlInfo(ChildMapSign.Name, Util.GetCtrlInfoStr(ChildMapSign, null));
                }
                if (ChildMapReturnBtn != null)
                {
                    this.AddCtrlInfo(ChildMapReturnBtn.Name, Util.GetCtrlInfoStr(ChildMapReturnBtn, null));
                }
                if (BackCtrl != null)
                {
                    this.AddCtrlInfo(BackCtrl.Name, Util.GetCtrlInfoStr(BackCtrl, null));
                }
                this.AddCtrlInfo(Name, Util.GetCtrlInfoStr(this, null));
            }
            return CtrlOrgInfo;
        }
        #endregion

        //插入公式
        public override void InsertFormula(FormulaData data)
        {
            

            // Puts a formula image into the text: with an id it replaces the image saved at
            // _selectLocation and saves at once; without one it inserts a new formula at the
            // caret, entering edit mode first if needed, and leaves saving to the end of editing.
            string latex = data.latex;
            System.Drawing.Image insertImage = Util.Base64StringToImage(data.image);
            // A payload whose image does not decode adds nothing.
            if (insertImage == null)
            {
                return;
            }
            string tempId = "";

            if (!string.IsNullOrEmpty(data.id))
            {
                tempId = data.id;

                // Selects the one character of the old image so the paste replaces it.
                this.TextBox.SelectionStart = _selectLocation;
                this.TextBox.SelectionLength = 1;

                insertFormulaImage(insertImage, tempId);

                // After the paste the caret sits just past the new image, so one less is its
                // position, e.g. a selection at 3 leaves the caret at 4 and the index is 3.
                int insertIndex = TextBox.SelectionStart - 1;

                NodeRepository repoN = new NodeRepository(ParentPage.DatabaseType);
                repoN.UpdateFormulaModel(latex, tempId, insertIndex, data.image, this.NodeModel);
                RefreshNodeView();
                LoadFormulaModel();
                repoN.SaveToDatabase(this.NodeModel);
                this.TextBox.ClearUndo();

            }
            else
            {

                tempId = FormulaIDGenerator.CreateNewFormulaID();
                // A new formula inserted while not editing goes after the last character; while
                // editing it replaces the current selection.
                if (!this.Editing)
                {
                    this.Editing = true;
                    this.TextBox.Focus();
                    this.TextBox.SelectionStart = this.TextBox.TextLength;
                }
                insertFormulaImage(insertImage, tempId);
                int insertIndex = TextBox.SelectionStart - 1;
                NodeRepository repoN = new NodeRepository(ParentPage.DatabaseType);

                repoN.AddFormulaModel(latex, tempId, insertIndex, data.image, NodeModel);
            }
        }
        /// <summary>
        /// Turns an image into id-tagged RTF by pasting it through the clipboard into a scratch
        /// RichTextBox, tagging the RTF with the id, and pasting that RTF over TextBox's selection;
        /// the user's clipboard contents are overwritten and left empty.
        /// </summary>
        private void insertFormulaImage(System.Drawing.Image image,string id)
        {
            System.Windows.Forms.Clipboard.Clear();
            System.Windows.Forms.Clipboard.SetImage(image);
            RichTextBox imageBox = new RichTextBox();
            imageBox.Paste();
            string curRtf = imageBox.Rtf;
            //插入图片标识
            Util.AddIDForImageRtf(ref curRtf, id);

            System.Windows.Forms.Clipboard.Clear();

            System.Windows.Forms.Clipboard.SetData(DataFormats.Rtf, curRtf);
            TextBox.Paste();
            System.Windows.Forms.Clipboard.Clear();
        }
        #region //节点大小测量
        /// <summary>
        /// Sizes BackCtrl to the text box plus padding, then the node to BackCtrl plus room for the
        /// expand button and the buttons below and above, e.g. an 80x21 box with 10/6 padding gives
        /// a 100x33 background and, in horizontal layout with a 12-wide expand button and a 16-high
        /// note button, a 112x49 node.
        /// </summary>
        public override void MeasureNodeSize()
        {
            if (!CanFresh)
            {
                return;
            }
            int totalWidth = TextBox.Width + this.BackCtrl.Padding.Left + this.BackCtrl.Padding.Right;
            int totalHeight = TextBox.Height + this.BackCtrl.Padding.Top + this.BackCtrl.Padding.Bottom;
            BackCtrl.Size = new System.Drawing.Size(totalWidth, totalHeight);
            int maxW = 0;
            int maxH = 0;
            maxW = BackCtrl.Width;
            // Vertical layouts and the classical root add no width for the expand button.
            if (ParentPage.LayoutType == Business.Enum.PageLayoutType.HoriLayout)
            {
                maxW = BackCtrl.Width + ExpendButton.Width;
            }
            else if (ParentPage.LayoutType == Business.Enum.PageLayoutType.Classical)
            {
                if (Level == 0)
                {
                    maxW = BackCtrl.Width;
                }
                else
                {
                    maxW = BackCtrl.Width + ExpendButton.Width; //expandButton是特别长短杠，不是按钮
                }
            }

            if (!HasChildMapReturnBtn)
            {
                maxH = BackCtrl.Height + this.AddNoteNodeBtn.Height;
            }
            else
            {
                maxH = BackCtrl.Height + this.AddNoteNodeBtn.Height + ChildMapReturnBtn.Height;
            }
            this.Size = new System.Drawing.Size(maxW, maxH);
        }
        #endregion

        #region //RefreshInnerLayout
        /// <summary>
        /// Positions the inner controls inside the measured node: the background sits below the
        /// return button if present, the text box is centered in the background, the add buttons
        /// hang under its bottom corners, and the expand button is placed by layout type.
        /// </summary>
        public override void RefreshInnerLayout()
        {
            if (!CanFresh)
            {
                return;
            }

            var deltaH = 0;
            if (HasChildMapReturnBtn)
            {
                deltaH = ChildMapReturnBtn.Height;
            }
            Point p1 = new Point(0, deltaH);


            // In classical layout a node to the left of its parent shifts the background right by
            // the expand button's width, leaving room for the button on its left.
            if (ParentPage.LayoutType == Business.Enum.PageLayoutType.Classical && (Level != 0) && (ParentNode.Left > this.Left))
            {
                p1 = new Point(ExpendButton.Width, deltaH);
            }

            this.BackCtrl.Location = p1;

            //文字编辑域布局

            int textboxx = (BackCtrl.Width - TextBox.Width) / 2;
            int textboxy = BackCtrl.Top + BackCtrl.Padding.Top;
            // Classical layout adds the background's X so the text box follows that shift, e.g. a
            // 100-wide background at x 12 and an 80-wide text box give x 22.
            if (ParentPage.LayoutType == Business.Enum.PageLayoutType.Classical)
            {
                textboxx = BackCtrl.Location.X + (BackCtrl.Width - TextBox.Width) / 2;
            }

            TextBox.Location = new Point(textboxx, textboxy);

            //添加节点按钮布局
            int btnleftx;
            int btnlefty;

            btnleftx = BackCtrl.Left;
            // Both add buttons overlap the background's bottom edge by 2 pixels.
            btnlefty = BackCtrl.Bottom - 2;
            AddNoteNodeBtn.Location = new Point(btnleftx, btnlefty);
            //---右侧添加按钮---
            int btnRightX = BackCtrl.Right - AddNormalNodeBtn.Width;
            int btnRightY = BackCtrl.Bottom - 2;
            AddNormalNodeBtn.Location = new Point(btnRightX, btnRightY);


            //子图按钮布局
            //将子图按钮布局在节点上部
            int iconx = BackCtrl.Right - ChildMapSign.Width;
            int icony = BackCtrl.Location.Y;


            //注意：对上角对齐操作需进行微调才能与底图美观完美融合。
            this.ChildMapSign.Location = new Point(iconx - 4, icony + 4);

            //ExpendButton布局
            int expendX = 0;
            int expendY = 0;
            if (ParentPage.LayoutType == Business.Enum.PageLayoutType.Classical)
            {
                if (this.ParentNode == null)
                {
                    this.ExpendButton.Hide();
                }
                else
                {
                    if (this.HasChildNode)
                    {
                        // In classical layout the button goes on the side facing away from the
                        // parent: after the background for a right-side node, before it for a
                        // left-side node, vertically centered.
                        if (this.Left > this.ParentNode.Left) //右侧
                        {
                            expendX = BackCtrl.Right;
                            expendY = BackCtrl.Top + (BackCtrl.Height - ExpendButton.Height) / 2;
                        }
                        else
                        {
                            expendX = BackCtrl.Left - ExpendButton.Width;
                            expendY = BackCtrl.Top + (BackCtrl.Height - ExpendButton.Height) / 2;
                        }

                    }
                }
            }
            else if (ParentPage.LayoutType == Business.Enum.PageLayoutType.HoriLayout)
            {
                if (this.ParentNode == null)
                {
                    this.ExpendButton.Hide();
                }
                else
                {
                    if (this.HasChildNode)
                    {
                        expendX = BackCtrl.Right;
                        expendY = BackCtrl.Top + (BackCtrl.Height - ExpendButton.Height) / 2;
                    }
                }
            }
            else
            {
                if (this.ParentNode == null)
                {
                    this.ExpendButton.Hide();
                }
                // In other layouts the button is centered under the background.
                if (this.HasChildNode)
                {
                    expendX = (BackCtrl.Width - ExpendButton.Width) / 2;
                    expendY = BackCtrl.Bottom;
                }

            }
            ExpendButton.Location = new Point(expendX, expendY);

            // The return button is centered above the background at the node's top edge;
            // RefreshInnerLayout also hides it whenever the node stops being a child-map root.
            if (HasChildMapReturnBtn)
            {
                ChildMapReturnBtn.Show();
                //将子图返回按钮布局在节点上部
                int returnIconX = BackCtrl.Left + (BackCtrl.Width - ChildMapReturnBtn.Width) / 2;
                int returnIconY = 0;
                ChildMapReturnBtn.Location = new Point(returnIconX, returnIconY);
            }
            else
            {
                ChildMapReturnBtn.Hide();
            }
        }
        #endregion

        /// <summary>
        /// Bounds of the node's subtree; min and max are inclusive, so x from 10 to 59 gives a
        /// width of 50.
        /// </summary>
        public override Rectangle GetNodeTreeClipSize()
        {
            int x1 = GetNodeTreeMinX();
            int y1 = GetNodeTreeMinY();
            int x2 = GetNodeTreeMaxX();
            int y2 = GetNodeTreeMaxY();


            int w = x2 - x1 + 1;
            int h = y2 - y1 + 1;

            // While printing, a node with fewer than two children gets 20 extra pixels of height.
            if(PrintMgr.IsOnPrint && Childs.Count < 2)
            {
                h += 20;
            }
            return new Rectangle(x1, y1, w, h);
        }

        /// <summary>
        /// Copies the selection with its formula bookkeeping, then deletes it from the text box.
        /// </summary>
        public void CutRichTextBoxTextToClipboard()
        {
            CopyRichTextBoxTextToClipboard();
            this.TextBox.SelectedText = "";
        }

        /// <summary>
        /// Places only the selected plain text on the clipboard, and remembers the selected
        /// formulas with offsets relative to the selection start, together with that text, so a
        /// later paste of the same text can rebuild the images.
        /// </summary>
        public void CopyRichTextBoxTextToClipboard()
        {
            RichTextBox richTextBox = TextBox;
            int Start = richTextBox.SelectionStart;
            int Length = richTextBox.SelectionLength;


            // The work is done on a copy so the per-character selections made while collecting
            // formulas leave the user's selection in TextBox unchanged.
            RichTextBox copyBox = new RichTextBox();
            copyBox.Rtf = TextBox.Rtf;
            copyBox.SelectionStart = Start;
            copyBox.SelectionLength = Length;
            // An empty selection copies nothing and keeps the formulas remembered from the
            // previous copy.
            if (Length < 1)
            {
                return;
            }

            string selectedRtf = copyBox.SelectedRtf;
            string selectRtfText = copyBox.SelectedText;
            //保存选中文本的公式
            this._selectedFormulaModels = this.GetSelectedFormulaModels(copyBox);
            copyBox.Rtf = selectedRtf;
            string copyText = richTextBox.SelectedText;
            this._selectedFormulaText = copyText;


            try
            {
                Clipboard.Clear();
                Clipboard.SetText(copyText);

            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Pastes the clipboard into the text box: RTF on the clipboard is first converted to its
        /// plain text, so formatting is dropped, and the formulas remembered by the last copy are
        /// rebuilt when the clipboard text equals the copied text.
        /// </summary>
        public void PasteRichTextBoxText()
        {
            string pasteText = "";

            RichTextBox richTextBox = this.TextBox;
            int start = richTextBox.SelectionStart;

            if (Clipboard.ContainsData(DataFormats.Rtf))
            {

                //解决复制Word后会出现乱码的问题
                RichTextBox tempBox = new RichTextBox();
                pasteText = (string)Clipboard.GetData(DataFormats.Rtf);
                tempBox.Rtf = pasteText;

                Clipboard.Clear();
                Clipboard.SetText(tempBox.Text);

            }
            else if (Clipboard.ContainsText())
            {
                pasteText = Clipboard.GetText();

            }
            else
            {
                Clipboard.Clear();
                return;
            }

            // With no remembered formulas, or a clipboard text other than the one copied with them,
            // the clipboard goes in as it is. Otherwise the text is pasted first and each
            // formula's image is rebuilt at its offset.
            if (this._selectedFormulaModels == null || this._selectedFormulaModels.Count == 0 || pasteText != this._selectedFormulaText)
            {
                richTextBox.Paste();
                return;
            }
            //粘贴文本
            richTextBox.Paste();
            Clipboard.Clear();
            int oStart = richTextBox.SelectionStart;

            if (this._selectedFormulaModels != null)
            {
                foreach (FormulaModel fm in this._selectedFormulaModels)
                {
                    
                    richTextBox.SelectionStart = start + fm.formulaLocation;
                    richTextBox.SelectionLength = 1;
                    FormulaData data = new FormulaData();
                    data.image = fm.formulaBase64;
                    data.latex = fm.formulaLatex;
                    this.InsertFormula(data);
                }
            }
        }

        private List<Business.Model.FormulaModel> _selectedFormulaModels = null;
        private string _selectedFormulaText = null; //复制公式时的文本
        /// <summary>
        /// Selects each character of the tempBox selection in turn, collects the ids of embedded
        /// objects with their positions, then copies the matching FormulaModels with locations
        /// relative to the selection start, e.g. a selection from 5 with an image at 7 gives
        /// location 2; results follow the order of FormulaModels, and the tempBox selection is left
        /// changed.
        /// </summary>
        public List<Business.Model.FormulaModel> GetSelectedFormulaModels(System.Windows.Forms.RichTextBox tempBox)
        {
            List<Business.Model.FormulaModel> tempFormulaModels = new List<FormulaModel>();
            List<FormulaImageItem> tempImageIds = new List<FormulaImageItem>();
            int start = tempBox.SelectionStart;
            int end = tempBox.SelectionStart + tempBox.SelectionLength;

            for(int i = start; i < end;i++)
            {
                tempBox.Select(i, 1);
                if (tempBox.SelectionType.ToString() == "Object")
                {
                    string tempId = Util.GetIDForImageRtf(tempBox.SelectedRtf);
                    FormulaImageItem item = new FormulaImageItem();
                    item.imageID = tempId;
                    item.location = i;
                    tempImageIds.Add(item);
                }
            }

            if(this.NodeModel.FormulaModels != null && tempImageIds.Count > 0)
            {
                foreach(FormulaModel fm in NodeModel.FormulaModels)
                {
                    foreach(FormulaImageItem item in tempImageIds)
                    {
                        if (fm.formulaId.Equals(item.imageID))
                        {
                            FormulaModel tempModel = new FormulaModel();
                            tempModel.formulaBase64 = fm.formulaBase64;
                            tempModel.formulaLatex = fm.formulaLatex;
                            tempModel.formulaId = fm.formulaId;
                            tempModel.formulaLocation = item.location - start;
                            tempFormulaModels.Add(tempModel);
                            break;
                        }
                    }
                }
            }
            return tempFormulaModels;
        }

        /// <summary>
        /// Rebuilds FormulaModels to hold only formulas whose id occurs among the images in the
        /// text, updating each location to where its image now is; with no formulas or no images
        /// the result is an empty list rather than null.
        /// </summary>
        public void LoadFormulaModel()
        {
            List<FormulaImageItem> tempItems = Util.GetFormulaItemFromRtf(TextBox);

            List<FormulaImageItem> conutItems = new List<FormulaImageItem>(tempItems);
            List<FormulaModel> tempFormulaModels = new List<FormulaModel>();

            if (this.NodeModel.FormulaModels != null && this.NodeModel.FormulaModels.Count > 0 && tempItems.Count > 0)
            {
                foreach(FormulaModel fm in this.NodeModel.FormulaModels)
                {
                    bool found = false;
                    foreach(FormulaImageItem item in tempItems)
                    {
                        if(item.imageID.Equals(fm.formulaId))
                        {
                            fm.formulaLocation = item.location;
                            conutItems.Remove(item);
                            found = true;
                            break;
                        }
                    }
                    if(found)
                    {
                        tempFormulaModels.Add(fm);
                    }
                }
            }

            this.NodeModel.FormulaModels = tempFormulaModels;
        }

        //dispose
        protected override void Dispose(bool disposing)
        {
            // Each removal uses a new delegate for the same target and method, which delegate
            // equality matches, so the handlers added during construction are detached before the
            // base dispose.
            MouseMove -= new MouseEventHandler(MMNodeControl_MouseMove);

            /* ↓******************窗体控件事件注销代码区******************↓ */
            if (this.TextBox != null)
            {
                this.TextBox.SizeChanged -= new System.EventHandler(this.TextBox_SizeChanged);
                this.TextBox.TextChanged -= new System.EventHandler(this.TextBox_TextChanged);
                this.TextBox.FontChanged -= new System.EventHandler(this.TextBox_FontChanged);
                this.TextBox.MouseDoubleClick -= new System.Windows.Forms.MouseEventHandler(this.TextBox_MouseDoubleClick);
                this.TextBox.ContentsResized -= new System.Windows.Forms.ContentsResizedEventHandler(this.TextBox_ContentsResized);
                this.TextBox.BackColorChanged -= new System.EventHandler(this.TextBox_BackColorChanged);
                this.TextBox.MouseClick -= new MouseEventHandler(this.TextBox_MouseClick);
                this.TextBox.LocationChanged -= new EventHandler(this.TextBox_LocationChanged);
                this.TextBox.KeyDown -= new KeyEventHandler(this.TextBox_KeyDown);
                this.TextBox.MouseDown -= new System.Windows.Forms.MouseEventHandler(this.TextBox_MouseDown);
            }
            if (this.NodeView != null)
            {
                this.NodeView.VisibleChanged -= new System.EventHandler(this.NodeView_VisibleChanged);
                this.NodeView.MouseDown -= new System.Windows.Forms.MouseEventHandler(this.NodeView_MouseDown);
                this.NodeView.MouseMove -= new System.Windows.Forms.MouseEventHandler(this.NodeView_MouseMove);
                this.NodeView.MouseUp -= new System.Windows.Forms.MouseEventHandler(this.NodeView_MouseUp);
                this.NodeView.MouseDoubleClick -= new System.Windows.Forms.MouseEventHandler(this.NodeView_MouseDoubleClick);
            }
            if (this.ChildMapSign != null)
            {
                this.ChildMapSign.MouseClick -= new MouseEventHandler(this.SignMap_MouseClick);
            }
            if (this.ExpendButton != null)
            {
                this.ExpendButton.MouseClick -= new System.Windows.Forms.MouseEventHandler(this.ExpendButton_MouseClick);
            }
            if (this.AddNormalNodeBtn != null)
            {
                this.AddNormalNodeBtn.MouseClick -= new System.Windows.Forms.MouseEventHandler(this.AddNormalNodeBtn_MouseClick);
            }
            if (this.AddNoteNodeBtn != null)
            {
                this.AddNoteNodeBtn.MouseClick -= new System.Windows.Forms.MouseEventHandler(this.AddNoteNodeBtn_MouseClick);
            }



            if (this.ChildMapReturnBtn != null)
            {
                this.ChildMapReturnBtn.MouseClick -= new System.Windows.Forms.MouseEventHandler(this.ChildMapReturnBtn_MouseClick);
            }
            /* ↑******************窗体控件事件注销代码区******************↑ */
            base.Dispose(disposing);

            // 强制垃圾回收
            GC.Collect();
        }
        /// <summary>
        /// Removes the return button from the node's controls and stops at once, so the enumeration
        /// does not continue over the changed collection; the field still references the button
        /// afterwards.
        /// </summary>
        public void DeleteChildMapReturnBtn()
        {
            foreach (Control c in this.Controls)
            {
                if (c == ChildMapReturnBtn)
                {
                    this.Controls.Remove(c);
                    return;
                }
            }
        }
    }
}
