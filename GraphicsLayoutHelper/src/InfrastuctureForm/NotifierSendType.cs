namespace InfrastuctureForm
{
    /// <summary>
    /// 通知类型: the kinds of notification Notifier.Send delivers to [Subscribe] methods.
    /// </summary>
    public enum NotifierSendType
    {
        /// <summary>
        /// A left or right mouse button went down somewhere in the program.
        /// </summary>
        MouseDown
    }
}
