/*
 * Tracks which of four toolbar toggle buttons is pressed and keeps at most one pressed at a time.
 * OnClick toggles the clicked button and clears the other three, or clears all four for None.
 * CurrPressedBtnType reports the pressed button, or None. All flags start false and only OnClick
 * writes them, so the read-only properties always show a single-selection state.
 */
namespace DralaTorAPP.Inner
{
    public enum ToolButtonType
    {
        None,
        FontTool,
        SkinTool,
        SearchTool,
        CloudProjectTool,
    }
    public class ToolButtonStateInfo
    {
        private bool _fontToolChecked;
        private bool _skinToolChecked;
        private bool _searchToolChecked;
        private bool _cloudProjectToolChecked;

        public bool SkinToolChecked
        {
            get { return _skinToolChecked; }
        }

        public bool SearchToolChecked
        {
            get { return _searchToolChecked; }
        }

        public bool FontToolChecked
        {
            get { return _fontToolChecked; }
        }

        public bool CloudProjeToolChecked
        {
            get { return _cloudProjectToolChecked; }

        }


        public ToolButtonStateInfo()
        {

        }

        /// <summary>
        /// The toggle reads the clicked button's current flag before clearing the others, so
        /// clicking a pressed button releases it. Example: FontTool twice gives pressed, then
        /// released. FontTool then SearchTool leaves only Search pressed.
        /// </summary>
        public void OnClick(ToolButtonType type)
        {
            switch (type)
            {
                case ToolButtonType.FontTool:
                    _fontToolChecked = !FontToolChecked;
                    _skinToolChecked = false;
                    _searchToolChecked = false;
                    _cloudProjectToolChecked = false;
                    break;
                case ToolButtonType.SearchTool:
                    _searchToolChecked = !SearchToolChecked;
                    _skinToolChecked = false;
                    _fontToolChecked = false;
                    _cloudProjectToolChecked = false;
                    break;
                case ToolButtonType.SkinTool:
                    _skinToolChecked = !SkinToolChecked;
                    _searchToolChecked = false;
                    _fontToolChecked = false;
                    _cloudProjectToolChecked = false;
                    break;
                case ToolButtonType.CloudProjectTool:
                    _cloudProjectToolChecked = !CloudProjeToolChecked;
                    _skinToolChecked = false;
                    _searchToolChecked = false;
                    _fontToolChecked = false;
                    break;
                case ToolButtonType.None:
                    _skinToolChecked = false;
                    _searchToolChecked = false;
                    _fontToolChecked = false;
                    _cloudProjectToolChecked = false;
                    break;
                // A value outside the enum, such as a cast integer, leaves the state unchanged.
                default:
                    break;
            }
        }

        /// <summary>
        /// Because OnClick never leaves two flags true, at most one of these checks can succeed,
        /// and the order of the checks does not change the result.
        /// </summary>
        public ToolButtonType CurrPressedBtnType
        {
            get
            {
                if (this._fontToolChecked)
                {
                    return ToolButtonType.FontTool;
                }
                if (this._searchToolChecked)
                {
                    return ToolButtonType.SearchTool;
                }
                if (this._skinToolChecked)
                {
                    return ToolButtonType.SkinTool;
                }
                if (_cloudProjectToolChecked)
                {
                    return ToolButtonType.CloudProjectTool;
                }
                return ToolButtonType.None;
            }
        }
    }
}
