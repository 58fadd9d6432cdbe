/*
 * Keeps one process-wide user object that holds login details and school information.
 * GetUserFromFile copies a loaded user into that instance, and LogOut clears its session fields.
 * Both methods act on Instance, whichever object they are called on.
 */
using Business.JsonData;

namespace Business
{
    public class User
    {
        /// <summary>
        /// Created through the private constructor the first time Instance is read.
        /// </summary>
        private static User _instance;

        public string Name { set; get; }
        public string PhoneNum { set; get; }
        public string Email { set; get; }
        public string Password { set; get; }
        public string oldPassword { get; set; }
        public string token { set; get; }
        public bool isOnline { set; get; }

        private User() { }

        // 将读取到的用户数据填入单例
        public void GetUserFromFile(User _user)
        {
            // Nothing is copied when _user is null. Null strings become empty, and a null
            // schoolInfo becomes a new default one.
            if (Instance != null && _user != null)
            {
                Instance.Name = _user.Name == null ? "" : _user.Name;
                Instance.token = _user.token == null ? "" : _user.token;
                Instance.Email = _user.Email == null ? "" : _user.Email;
                Instance.Password = _user.Password == null ? "" : _user.Password;
                Instance.PhoneNum = _user.PhoneNum == null ? "" : _user.PhoneNum;
                Instance.oldPassword = _user.oldPassword == null ? "" : _user.oldPassword;
                Instance.schoolInfo = _user.schoolInfo == null ? new SchoolInfoModel() : _user.schoolInfo;
                Instance.isOnline = _user.isOnline;
            }
        }

        // 退出账户
        public void LogOut()
        {
            // Only the token, password and online flag are reset; name, phone, email, oldPassword
            // and school details stay.
            Instance.token = "";
            Instance.Password = "";
            Instance.isOnline = false;
        }

        //指定获取单例
        public static User Instance { get { return _instance ?? (_instance = new User()); } }

        /// <summary>
        /// Stays null on a new instance until it is set directly or filled by GetUserFromFile.
        /// </summary>
        public SchoolInfoModel schoolInfo { get; set; }
    }
}
