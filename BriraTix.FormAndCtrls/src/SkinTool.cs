using Business.BusinessModel;
using Business.Enum;
using System.Drawing;
using System.Windows.Forms;

namespace BriraTix.FormAndCtrls
{
    /// <summary>
    /// 布局和皮肤面板: SkinTab1..SkinTab4 behind four tab buttons. A thumbnail click changes the
    /// current page's skin by itself (SkinModelControl publishes ChangePageSkin [tabID, Id]); this
    /// panel only shows which tab and thumbnail match the shown map.
    /// </summary>
    public class SkinTool : UserControl
    {
        private readonly Color DefBtnBackColor = Color.FromArgb(235, 236, 238);
        private readonly Color DefBtnPressedBackColor = Color.FromArgb(48, 190, 255);

        private SkinTabButtonState _tabBtnState = new SkinTabButtonState();
        private BaseSkinTab[] _tabs;
        private Button[] _tabButtons;

        // The map's tab and skin, kept so that a tab which loads its thumbnails later (on its
        // first show) still frames the right one. -1 frames nothing.
        private int _selTabID = -1;
        private int _selSkinIndex = -1;

        public SkinTool()
        {
            // The tab order is the tab ID order of GraphCanvas.ChangeSkin: 0 curve, 1 polyline
            // (both vertical), 2 classical, 3 horizontal.
            _tabs = new BaseSkinTab[] { new SkinTab1(), new SkinTab2(), new SkinTab3(), new SkinTab4() };
            string[] names = { "曲线", "折线", "经典", "横向" };
            _tabButtons = new Button[_tabs.Length];

            FlowLayoutPanel buttonPanel = new FlowLayoutPanel();
            buttonPanel.Dock = DockStyle.Top;
            buttonPanel.Height = 32;
            Panel tabPanel = new Panel();
            tabPanel.Dock = DockStyle.Fill;

            for (int i = 0; i < _tabs.Length; i++)
            {
                SkinTabButtonType type = (SkinTabButtonType)i;
                Button button = new Button();
                button.Text = names[i];
                button.Size = new Size(44, 26);
                button.FlatStyle = FlatStyle.Flat;
                button.Click += (sender, e) => SelectTab(type);
                buttonPanel.Controls.Add(button);
                _tabButtons[i] = button;

                BaseSkinTab tab = _tabs[i];
                tab.Dock = DockStyle.Fill;
                tab.Hide();
                // Added after the tab's own Load handler, so the thumbnails exist when it runs.
                tab.Load += (sender, e) => ShowSelectedModel();
                tabPanel.Controls.Add(tab);
            }

            // The fill panel is added first so that the top bar docks before it.
            this.Controls.Add(tabPanel);
            this.Controls.Add(buttonPanel);
            // Laid out for the 201-pixel tool pane: the window's font scaling would widen the
            // buttons out of the bar and make them too low for their names.
            this.AutoScaleMode = AutoScaleMode.None;
            this.Size = new Size(201, 400);
            SelectTab(SkinTabButtonType.Tab1);
        }

        public SkinTabButtonType CurrTabType
        {
            get { return _tabBtnState.CurrPressedBtnType; }
        }

        public BaseSkinTab[] Tabs
        {
            get { return _tabs; }
        }

        /// <summary>
        /// The framed thumbnail of the map's skin, or null when none is framed (no map shown yet,
        /// or its tab has not loaded its thumbnails).
        /// </summary>
        public SkinModelControl SelectedModel
        {
            get
            {
                if (_selTabID < 0 || _selTabID >= _tabs.Length)
                {
                    return null;
                }
                return _tabs[_selTabID].Models.Find(m => m.Id == _selSkinIndex);
            }
        }

        /// <summary>
        /// Shows the tab of the given button; the page's skin does not change.
        /// </summary>
        public void SelectTab(SkinTabButtonType type)
        {
            _tabBtnState.OnClick(type);
            SkinTabButtonType curr = _tabBtnState.CurrPressedBtnType;
            for (int i = 0; i < _tabs.Length; i++)
            {
                bool pressed = (int)curr == i;
                _tabButtons[i].BackColor = pressed ? DefBtnPressedBackColor : DefBtnBackColor;
                _tabs[i].Visible = pressed;
            }
        }

        /// <summary>
        /// 显示脑图的皮肤: opens the tab of the map's layout and line and frames the thumbnail of
        /// its skinIndex.
        /// </summary>
        public void ReflushView(MapModel mapModel)
        {
            if (mapModel == null)
            {
                return;
            }
            _selTabID = GetTabID(mapModel);
            _selSkinIndex = mapModel.skinIndex;
            SelectTab((SkinTabButtonType)_selTabID);
            ShowSelectedModel();
        }

        /// <summary>
        /// The reverse of GraphCanvas.SetLayoutTypeAndLineType: classical is tab 2, horizontal tab
        /// 3, vertical with polylines tab 1, any other vertical map tab 0.
        /// </summary>
        private static int GetTabID(MapModel mapModel)
        {
            switch (mapModel.layoutType)
            {
                case PageLayoutType.Classical:
                    return 2;
                case PageLayoutType.HoriLayout:
                    return 3;
                default:
                    return mapModel.lineType == MMLineType.Poly ? 1 : 0;
            }
        }

        /// <summary>
        /// Puts the frame on the selected thumbnail, the way a click does, and hides the frames of
        /// the other tabs.
        /// </summary>
        private void ShowSelectedModel()
        {
            SkinModelControl selected = SelectedModel;
            for (int i = 0; i < _tabs.Length; i++)
            {
                SkinPictureFrame frame = _tabs[i].SkinPictureFrame;
                if (frame == null)
                {
                    continue;
                }
                if (i == _selTabID && selected != null)
                {
                    frame.Location = selected.Location;
                    frame.Show();
                }
                else
                {
                    frame.Hide();
                }
            }
        }
    }
}
