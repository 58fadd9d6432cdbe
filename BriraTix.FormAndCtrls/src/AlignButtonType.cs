namespace BriraTix.FormAndCtrls
{
    /// <summary>
    /// The alignment buttons of the font tool.
    /// </summary>
    public enum AlignButtonType
    {
        Left,
        Right,
        Center
    }
}
