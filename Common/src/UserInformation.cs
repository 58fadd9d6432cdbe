namespace Common
{
    /// <summary>
    /// 用户信息
    /// </summary>
    public class UserInformation
    {
        /// <summary>
        /// 用户名
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 手机号码
        /// </summary>
        public string PhoneNum { get; set; }
        /// <summary>
        /// 邮箱
        /// </summary>
        public string Email { get; set; }
        /// <summary>
        /// 密码
        /// </summary>
        public string Password { get; set; }
        /// <summary>
        /// 旧密码
        /// </summary>
        public string OldPassword { get; set; }
        /// <summary>
        /// 验证Token
        /// </summary>
        public string Token { get; set; }
        /// <summary>
        /// 登录状态
        /// 未登录传要false
        /// 登录传true
        /// </summary>
        public bool IsOnline { get; set; }
        /// <summary>
        /// 错误消息
        /// </summary>
        public string Error { get; set; }
        /// <summary>
        /// 是否重置密码
        /// </summary>
        public bool IsReset { get; set; }

    }
}
