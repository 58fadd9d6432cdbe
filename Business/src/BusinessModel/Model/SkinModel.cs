/*
 * Carries one skin's colours: the background, the lines, and the back, border and text colours of
 * root, main and normal nodes, all settable. The label node colours are set in the constructor and
 * are read-only.
 */
using System.Drawing;

namespace Business.BusinessModel.Model
{
    public class SkinModel
    {
        /// <summary>
        /// Settable colours start as default(Color), which is Color.Empty, until a caller assigns
        /// them.
        /// </summary>
        public Color backColor {get;set;}

        public Color rootNodeBackColor { get; set; }

        public Color rootNodeBorderColor { get; set; }

        public Color rootNodeTextColor { get; set; }

        public Color mainNodeBackColor { get; set; }

        public Color mainNodeBorderColor { get; set; }

        public Color mainNodeTextColor { get; set; }

        public Color normalNodeBackColor { get; set; }

        public Color normalNodeBorderColor { get; set; }

        public Color normalNodeTextColor { get; set; }

        /// <summary>
        /// The label colours have no setter, so every instance keeps the values the constructor
        /// assigns.
        /// </summary>
        private Color _labelNodeBackColor;

        public Color labelNodeBackColor {
            get {
                return _labelNodeBackColor;
            }
        }

        private Color _labelNodeBorderColor;

        public Color labelNodeBorderColor {
            get {
                return _labelNodeBorderColor;
            }
        }

        private Color _labelNodeTextColor;
        public Color labelNodeTextColor {
            get {
                return _labelNodeTextColor;
            }
        }

        public Color lineColor { get; set; }

        public SkinModel()
        {
            // Back and border use the same value, so a label node's border matches its fill.
            _labelNodeBackColor = Color.FromArgb(255, 247, 226);
            _labelNodeBorderColor = Color.FromArgb(255, 247, 226);
            _labelNodeTextColor = Color.FromArgb(51, 51, 51);
        }
    }
}
