/*
 * A Label that keeps its text in its own field, is double-buffered, and repaints and raises
 * TextChanged only when the text really changes.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace GraphicsLayoutHelper
{
    public class MMLable:System.Windows.Forms.Label
    {
        /// <summary>
        /// Backing store for the overridden Text; starts empty.
        /// </summary>
        private string text = "";

        public MMLable()
        {
            InitializeComponent();
            this.DoubleBuffered = true;//设置双缓存，解决双击时闪烁问题
        }

        public override string Text
        {
            get { return text; }

            set
            {
                // Null is stored as an empty string; setting the current value again triggers no
                // repaint and no TextChanged event.
                if (value == null)
                {
                    value = "";
                }
                if (text != value)
                {
                    text = value;
                    this.Refresh();
                    this.OnTextChanged(EventArgs.Empty);
                }
            }
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components = null;
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
