namespace DralaTorAPP
{
    /// <summary>
    /// 命令类型
    /// </summary>
    public enum CommandType
    {
        /// <summary>
        /// 添加
        /// </summary>
        AddRecycle = 1,
        /// <summary>
        /// 恢复
        /// </summary>
        RestoreData = 2,
        /// <summary>
        /// 删除
        /// </summary>
        DeleteRecycle = 3,
    }
}
