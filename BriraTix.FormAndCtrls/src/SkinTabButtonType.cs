namespace BriraTix.FormAndCtrls
{
    /// <summary>
    /// The four tab buttons of the skin tool, in the order of SkinTab1..SkinTab4 (tab IDs 0..3).
    /// </summary>
    public enum SkinTabButtonType
    {
        Tab1,
        Tab2,
        Tab3,
        Tab4
    }
}
