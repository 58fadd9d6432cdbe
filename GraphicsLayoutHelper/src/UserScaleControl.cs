using Infrastucture;
using System;
using System.Configuration;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Notify = GraphicsLayoutHelper.Notify;

namespace GraphicsLayoutHelper
{
    /// <summary>
    /// 页面缩放控件: a small bar on the form for one page, "-", the zoom in percent, "+". PageMgr
    /// makes one per page in edit mode, names it after the map identifier and shows only the
    /// current page's. The buttons zoom the page the same way as the toolbar's enlarge and narrow
    /// buttons, within the DefMinRotateRatio..DefMaxRotateRatio app settings.
    /// </summary>
    public class UserScaleControl : UserControl
    {
        private const float DefRotateStep = 0.1f;
        private const float DefMinRatio = 0.5f;
        private const float DefMaxRatio = 2.0f;

        private readonly GraphCanvas _page;
        private readonly float _minRatio;
        private readonly float _maxRatio;

        private System.ComponentModel.IContainer components;
        private Button button_Narrow;
        private Button button_Enlarge;
        private Label label_Ratio;
        private Timer timer_Sync;

        public UserScaleControl(GraphCanvas page)
        {
            _page = page;
            _minRatio = ReadRatioSetting("DefMinRotateRatio", DefMinRatio);
            _maxRatio = ReadRatioSetting("DefMaxRotateRatio", DefMaxRatio);
            if (_maxRatio < _minRatio)
            {
                _minRatio = DefMinRatio;
                _maxRatio = DefMaxRatio;
            }
            InitializeComponent();
            UpdateState();
        }

        /// <summary>
        /// 放大一级
        /// </summary>
        public void Enlarge()
        {
            Zoom(DefRotateStep);
        }

        /// <summary>
        /// 缩小一级
        /// </summary>
        public void Narrow()
        {
            Zoom(-DefRotateStep);
        }

        /// <summary>
        /// Moves the page's zoom by step, kept within the limits, and lays the page out again. At
        /// a limit nothing happens.
        /// </summary>
        private void Zoom(float step)
        {
            if (_page == null || _page.IsDisposed || _page.RotateMgr == null)
                return;

            float ratio = (float)Math.Round(_page.RotateRatio + step, 2);
            ratio = Math.Max(_minRatio, Math.Min(_maxRatio, ratio));
            if (Math.Abs(ratio - _page.RotateRatio) < 0.001f)
            {
                UpdateState();
                return;
            }

            // Layout refresh is off while the ratio is applied, so one layout pass runs at the
            // end, as with the toolbar buttons.
            GraphCanvas.EnbaleReflushLayout = false;
            try
            {
                _page.LoadPageCtrlOrgInfo();
                _page.IsOnRotate = true;
                _page.RotateRatio = ratio;
                _page.RotateMgr.Rotate(_page.RotateRatio);
            }
            finally
            {
                GraphCanvas.EnbaleReflushLayout = true;
            }
            _page.RefreshLayout();
            _page.DrawConnectPaths();
            _page.IsOnRotate = false;

            UpdateState();
            // The toolbar's enlarge and narrow buttons follow the new ratio.
            EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<Notify.SetNarrowAndEnlargeBtnState>().Publish(_page.RotateRatio);
        }

        /// <summary>
        /// Shows the page's zoom and enables the buttons that can still move it.
        /// </summary>
        private void UpdateState()
        {
            float ratio = _page != null ? _page.RotateRatio : 1f;
            string text = (int)Math.Round(ratio * 100) + "%";
            if (label_Ratio.Text != text)
                label_Ratio.Text = text;
            button_Narrow.Enabled = ratio > _minRatio + 0.001f;
            button_Enlarge.Enabled = ratio < _maxRatio - 0.001f;
        }

        private static float ReadRatioSetting(string key, float defValue)
        {
            float value;
            string setting = ConfigurationManager.AppSettings[key];
            if (!string.IsNullOrEmpty(setting)
                && float.TryParse(setting, NumberStyles.Float, CultureInfo.InvariantCulture, out value)
                && value > 0)
            {
                return value;
            }
            return defValue;
        }

        private void button_Narrow_Click(object sender, EventArgs e)
        {
            Narrow();
        }

        private void button_Enlarge_Click(object sender, EventArgs e)
        {
            Enlarge();
        }

        // The page can also be zoomed from the toolbar, so the shown ratio is re-read while the
        // control is visible.
        private void timer_Sync_Tick(object sender, EventArgs e)
        {
            if (Visible)
                UpdateState();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.button_Narrow = new Button();
            this.button_Enlarge = new Button();
            this.label_Ratio = new Label();
            this.timer_Sync = new Timer(this.components);
            this.SuspendLayout();
            // 
            // button_Narrow
            // 
            this.button_Narrow.FlatStyle = FlatStyle.Flat;
            this.button_Narrow.FlatAppearance.BorderSize = 0;
            this.button_Narrow.Location = new Point(1, 1);
            this.button_Narrow.Name = "button_Narrow";
            this.button_Narrow.Size = new Size(26, 24);
            this.button_Narrow.TabStop = false;
            this.button_Narrow.Text = "-";
            this.button_Narrow.Click += new EventHandler(this.button_Narrow_Click);
            // 
            // label_Ratio
            // 
            this.label_Ratio.Location = new Point(27, 1);
            this.label_Ratio.Name = "label_Ratio";
            this.label_Ratio.Size = new Size(50, 24);
            this.label_Ratio.Text = "100%";
            this.label_Ratio.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // button_Enlarge
            // 
            this.button_Enlarge.FlatStyle = FlatStyle.Flat;
            this.button_Enlarge.FlatAppearance.BorderSize = 0;
            this.button_Enlarge.Location = new Point(77, 1);
            this.button_Enlarge.Name = "button_Enlarge";
            this.button_Enlarge.Size = new Size(26, 24);
            this.button_Enlarge.TabStop = false;
            this.button_Enlarge.Text = "+";
            this.button_Enlarge.Click += new EventHandler(this.button_Enlarge_Click);
            // 
            // timer_Sync
            // 
            this.timer_Sync.Interval = 300;
            this.timer_Sync.Tick += new EventHandler(this.timer_Sync_Tick);
            this.timer_Sync.Enabled = true;
            // 
            // UserScaleControl
            // 
            this.BackColor = Color.White;
            this.BorderStyle = BorderStyle.FixedSingle;
            this.Controls.Add(this.button_Narrow);
            this.Controls.Add(this.label_Ratio);
            this.Controls.Add(this.button_Enlarge);
            this.Name = "UserScaleControl";
            this.Size = new Size(106, 28);
            this.ResumeLayout(false);
        }
    }
}
