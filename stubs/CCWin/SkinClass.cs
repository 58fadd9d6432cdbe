// Stand-in for the CCWin WinForms skin library: the enums of CCWin.SkinClass that the project's
// designer files set on skinned forms and buttons.
namespace CCWin.SkinClass
{
    /// <summary>State a skinned control is drawn in.</summary>
    public enum ControlState
    {
        Normal,
        Hover,
        Pressed,
        Focused,
    }

    /// <summary>Which corners of a skinned form or button are rounded.</summary>
    public enum RoundStyle
    {
        None,
        All,
        Left,
        Right,
        Top,
        Bottom,
    }
}
