/*
 * Builds the sign-in window in code as three panels that fill the same area; ShowForm keeps
 * exactly one of them visible: login, registration, or the account view with password change and
 * sign-out. Every server request goes through Send, which runs a ServerHelp call on a worker task
 * and returns a token and a state code. The click handlers put the credentials on the shared
 * User.Instance before the call, resume on the window's thread, and turn an empty token into a
 * message chosen by the state code.
 */
using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using Business;
using Business.ICloud;
using Common;
using Infrastucture;
using Infrastucture.EventNames;

namespace BriraTix
{
    /// <summary>
    /// The view the sign-in window shows.
    /// </summary>
    public enum UserFormType
    {
        /// <summary>Email and password, to sign in.</summary>
        Login,

        /// <summary>The signed-in account, with sign-out.</summary>
        IsLogined,

        /// <summary>The account's details (from the cloud panel's user menu); shown as IsLogined.</summary>
        UserShow,

        /// <summary>Email, password and its repetition, to create an account.</summary>
        Register,
    }

    /// <summary>
    /// 用户窗口: the one sign-in window of the program. Which view it shows is set through
    /// ChangeFormEvent, the email to fill in through SendUserInformation. Signing in goes through
    /// ServerHelp.UserLogIn, creating an account (the login view's 注册 button) through
    /// ServerHelp.UserRegister, which signs in too; on success the user is saved
    /// (ConfigHelper.UpdateUserLog) and LoginNotify(true) is published. Closing the window only hides it.
    /// </summary>
    public class UserFormManager : Form
    {
        /// <summary>
        /// The one live window; GetInstance replaces it only after it has been disposed.
        /// </summary>
        private static UserFormManager _instance;

        /// <summary>
        /// Controls of the login panel; the groups that follow belong to the account panel and the
        /// registration panel.
        /// </summary>
        private readonly Panel _loginPanel;
        private readonly TextBox _email;
        private readonly TextBox _password;
        private readonly Button _login;
        private readonly Label _loginState;
        private readonly Panel _userPanel;
        private readonly Label _userEmail;
        private readonly TextBox _oldPassword;
        private readonly TextBox _newPassword;
        private readonly Label _userState;
        private readonly Panel _registerPanel;
        private readonly TextBox _regEmail;
        private readonly TextBox _regPassword;
        private readonly TextBox _regRepeat;
        private readonly Button _register;
        private readonly Label _registerState;

        /// <summary>
        /// Kept in fields so that Dispose unsubscribes the same delegates the constructor
        /// subscribed.
        /// </summary>
        private readonly Action<UserFormType> _onChangeForm;
        private readonly Action<UserInformation> _onUserInformation;

        private UserFormManager()
        {
            Text = "登录";
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = false;
            ClientSize = new Size(300, 170);

            _loginPanel = new Panel { Name = "panel_Login", Dock = DockStyle.Fill };
            _loginPanel.Controls.Add(new Label { Text = "邮箱：", Location = new Point(16, 20), AutoSize = true });
            _email = new TextBox { Name = "txt_email", Location = new Point(70, 16), Size = new Size(210, 24) };
            _loginPanel.Controls.Add(_email);
            _loginPanel.Controls.Add(new Label { Text = "密码：", Location = new Point(16, 56), AutoSize = true });
            _password = new TextBox { Name = "txt_password", Location = new Point(70, 52), Size = new Size(210, 24), UseSystemPasswordChar = true };
            _loginPanel.Controls.Add(_password);
            _loginState = new Label { Name = "lbl_state", Location = new Point(16, 86), Size = new Size(264, 20), ForeColor = Color.Firebrick };
            _loginPanel.Controls.Add(_loginState);
            // Login_Click runs the sign-in; AcceptButton points at this button while the login
            // view shows, so Enter signs in.
            _login = new Button { Name = "btn_Login", Text = "登录", Location = new Point(196, 116), Size = new Size(84, 30) };
            _login.Click += Login_Click;
            _loginPanel.Controls.Add(_login);
            Button toRegister = new Button { Name = "btn_ToRegister", Text = "注册", Location = new Point(104, 116), Size = new Size(84, 30) };
            toRegister.Click += (sender, e) => ShowForm(UserFormType.Register);
            _loginPanel.Controls.Add(toRegister);

            // Starts hidden, like the account panel; the constructor's last line picks the view to
            // show.
            _registerPanel = new Panel { Name = "panel_Register", Dock = DockStyle.Fill, Visible = false };
            _regEmail = AddField(_registerPanel, "邮箱：", "txt_regEmail", 12, false);
            _regPassword = AddField(_registerPanel, "密码：", "txt_regPassword", 44, true);
            _regRepeat = AddField(_registerPanel, "确认：", "txt_regRepeat", 76, true);
            _registerState = new Label { Name = "lbl_registerState", Location = new Point(16, 104), Size = new Size(264, 16), ForeColor = Color.Firebrick };
            _registerPanel.Controls.Add(_registerState);
            _register = new Button { Name = "btn_Register", Text = "注册", Location = new Point(196, 124), Size = new Size(84, 30) };
            _register.Click += Register_Click;
            _registerPanel.Controls.Add(_register);
            Button toLogin = new Button { Name = "btn_ToLogin", Text = "返回登录", Location = new Point(104, 124), Size = new Size(84, 30) };
            toLogin.Click += (sender, e) => ShowForm(UserFormType.Login);
            _registerPanel.Controls.Add(toLogin);

            _userPanel = new Panel { Name = "panel_User", Dock = DockStyle.Fill, Visible = false };
            _userEmail = new Label { Name = "lbl_userEmail", Location = new Point(16, 10), Size = new Size(264, 20) };
            _userPanel.Controls.Add(_userEmail);
            _oldPassword = AddField(_userPanel, "原密码：", "txt_oldPassword", 34, true);
            _newPassword = AddField(_userPanel, "新密码：", "txt_newPassword", 66, true);
            _userState = new Label { Name = "lbl_userState", Location = new Point(16, 94), Size = new Size(264, 16), ForeColor = Color.Firebrick };
            _userPanel.Controls.Add(_userState);
            Button changePassword = new Button { Name = "btn_ChangePassword", Text = "修改密码", Location = new Point(104, 116), Size = new Size(84, 30) };
            changePassword.Click += ChangePassword_Click;
            _userPanel.Controls.Add(changePassword);
            Button logout = new Button { Name = "btn_Logout", Text = "退出登录", Location = new Point(196, 116), Size = new Size(84, 30) };
            logout.Click += Logout_Click;
            _userPanel.Controls.Add(logout);

            // All three panels dock Fill in the same client area, so only Visible, set by
            // ShowForm, decides which one is seen.
            Controls.Add(_loginPanel);
            Controls.Add(_userPanel);
            Controls.Add(_registerPanel);
            AcceptButton = _login;

            _onChangeForm = ShowForm;
            _onUserInformation = SetUserInformation;
            // From here on, a ChangeFormEvent switches the view and a SendUserInformation fills
            // the email fields, until Dispose unsubscribes.
            EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<ChangeFormEvent>().Subscribe(_onChangeForm);
            EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<SendUserInformation>().Subscribe(_onUserInformation);

            // Opens on the account view when a user with a non-empty token is already loaded, and
            // on the login view otherwise.
            ShowForm(User.Instance != null && !string.IsNullOrEmpty(User.Instance.token) ? UserFormType.IsLogined : UserFormType.Login);
        }

        public static UserFormManager GetInstance()
        {
            // Builds the window on first use and again after it has been disposed; a close by the
            // user only hides it, so the same instance comes back.
            if (_instance == null || _instance.IsDisposed)
            {
                _instance = new UserFormManager();
            }
            return _instance;
        }

        /// <summary>
        /// Places the window below the top-right corner of the main window (the first other
        /// visible window), kept on its screen.
        /// </summary>
        public void SetLocation()
        {
            Form main = null;
            // Takes the first open form, in Application.OpenForms order, that is not this window
            // and is both visible and top-level.
            foreach (Form form in Application.OpenForms)
            {
                if (form != this && form.Visible && form.TopLevel)
                {
                    main = form;
                    break;
                }
            }
            Point location;
            Rectangle area;
            if (main != null)
            {
                // Places the window 10 pixels in from the other window's right edge and 60 below
                // its top: with Right 1200, Top 100 and a Width of 316 for this window, the target
                // is (874, 160).
                location = new Point(main.Right - Width - 10, main.Top + 60);
                area = Screen.FromControl(main).WorkingArea;
            }
            else
            {
                // With no other window open, the window is centred on the primary screen's working
                // area.
                area = Screen.PrimaryScreen.WorkingArea;
                location = new Point(area.Left + (area.Width - Width) / 2, area.Top + (area.Height - Height) / 2);
            }
            // Clamps the position into the working area: in an area 0 to 1920 wide, x = -40
            // becomes 0, and x = 1800 with Width 316 becomes 1604; y is clamped the same way.
            int x = Math.Max(area.Left, Math.Min(location.X, area.Right - Width));
            int y = Math.Max(area.Top, Math.Min(location.Y, area.Bottom - Height));
            Location = new Point(x, y);
        }

        private void ShowForm(UserFormType type)
        {
            // Returns at once on a disposed window, whose controls must not be used.
            if (IsDisposed)
            {
                return;
            }
            // IsLogined and UserShow both fall to the account panel, which is the case where
            // neither flag is set.
            bool login = type == UserFormType.Login, register = type == UserFormType.Register;
            _loginPanel.Visible = login;
            _registerPanel.Visible = register;
            _userPanel.Visible = !login && !register;
            // The account view has no AcceptButton, so Enter there neither changes the password
            // nor signs out.
            AcceptButton = login ? _login : register ? _register : null;
            Text = login ? "登录" : register ? "注册" : "账号";
            // The status lines of every view are cleared on each switch, so an old message does
            // not reappear.
            _registerState.Text = "";
            _userState.Text = "";
            if (!login && !register)
            {
                // The account line reads the email from User.Instance; with no user it shows an
                // empty address.
                string email = User.Instance == null ? "" : User.Instance.Email;
                _userEmail.Text = "已登录：" + email;
            }
            _loginState.Text = "";
        }

        private void SetUserInformation(UserInformation info)
        {
            if (IsDisposed || info == null)
            {
                return;
            }
            // Fills the login fields and the account line; a null email or password becomes empty
            // text.
            _email.Text = info.Email ?? "";
            _password.Text = info.Password ?? "";
            _userEmail.Text = "已登录：" + (info.Email ?? "");
        }

        private async void Login_Click(object sender, EventArgs e)
        {
            // The email is trimmed but the password is taken as typed, so spaces in it count.
            string email = _email.Text.Trim();
            string password = _password.Text;
            if (email.Length == 0 || password.Length == 0)
            {
                _loginState.Text = "请输入邮箱和密码";
                return;
            }

            // The button stays disabled until the request returns, so only one sign-in runs at a
            // time.
            _login.Enabled = false;
            _loginState.Text = "正在登录…";
            // UserLogIn takes only the state, by ref, so the credentials are placed on
            // User.Instance before it runs.
            User.Instance.Email = email;
            User.Instance.Password = password;
            (string token, string state) = await Send(new ServerHelp().UserLogIn);
            // The await resumes on the window's thread, but the window may have been disposed in
            // the meantime.
            if (IsDisposed)
            {
                return;
            }
            _login.Enabled = true;

            // A non-empty token means success. Otherwise, state "500", whether from the server or
            // from Send's catch, means no connection, and any other state means a wrong email or
            // password.
            if (!string.IsNullOrEmpty(token))
            {
                SignedIn();
            }
            else if (state == "500")
            {
                _loginState.Text = "网络异常，请检查网络";
            }
            else
            {
                _loginState.Text = "邮箱或密码错误";
            }
        }

        private async void Register_Click(object sender, EventArgs e)
        {
            string email = _regEmail.Text.Trim();
            string password = _regPassword.Text;
            if (email.Length == 0 || password.Length == 0)
            {
                _registerState.Text = "请输入邮箱和密码";
                return;
            }
            // The repeated password must match exactly before anything is sent.
            if (password != _regRepeat.Text)
            {
                _registerState.Text = "两次输入的密码不一致";
                return;
            }

            _register.Enabled = false;
            _registerState.Text = "正在注册…";
            User.Instance.Email = email;
            User.Instance.Password = password;
            // No verification code is asked for, so no temporary token goes with the request.
            User.Instance.token = "";
            (string token, string state) = await Send(new ServerHelp().UserRegister);
            if (IsDisposed)
            {
                return;
            }
            _register.Enabled = true;

            if (!string.IsNullOrEmpty(token))
            {
                // The returned token is stored, and the new credentials are copied into the login
                // fields, so they are already filled after a later sign-out.
                User.Instance.token = token;
                _email.Text = email;
                _password.Text = password;
                SignedIn();
            }
            else
            {
                // State "500" means no connection and "203" an email that is already registered;
                // any other state is a general failure.
                _registerState.Text = state == "500" ? "网络异常，请检查网络" : state == "203" ? "该邮箱已注册" : "注册失败，请重试";
            }
        }

        private void SignedIn()
        {
            // The user is marked online and saved before the view switches, so the saved state
            // already records the sign-in.
            User.Instance.isOnline = true;
            ConfigHelper.UpdateUserLog();
            // The account view is set before hiding, so the window shows it when opened again.
            ShowForm(UserFormType.IsLogined);
            Hide();
            // Published last, after the user has been saved and the window hidden.
            EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<LoginNotify>().Publish(true);
        }

        /// <summary>
        /// Adds a label at x 16 and a text box at x 70 on the given top, and returns the box. The
        /// label sits 4 pixels lower to line up with the box's text, so top 44 puts it at 48.
        /// </summary>
        private static TextBox AddField(Panel panel, string label, string name, int top, bool password)
        {
            panel.Controls.Add(new Label { Text = label, Location = new Point(16, top + 4), AutoSize = true });
            TextBox box = new TextBox { Name = name, Location = new Point(70, top), Size = new Size(210, 24), UseSystemPasswordChar = password };
            panel.Controls.Add(box);
            return box;
        }

        /// <summary>
        /// 修改密码 through ServerHelp.ChangePassword, which sends User.oldPassword and the new
        /// User.Password and answers a new token.
        /// </summary>
        private async void ChangePassword_Click(object sender, EventArgs e)
        {
            string oldPassword = _oldPassword.Text, newPassword = _newPassword.Text;
            if (oldPassword.Length == 0 || newPassword.Length == 0)
            {
                _userState.Text = "请输入原密码和新密码";
                return;
            }
            // Both values are set before the request; on failure below, Password is put back.
            User.Instance.oldPassword = oldPassword;
            User.Instance.Password = newPassword;
            (string token, string state) = await Send(new ServerHelp().ChangePassword);
            if (IsDisposed)
            {
                return;
            }
            // Success gives a new token, which is stored and saved; both password fields are then
            // cleared.
            if (!string.IsNullOrEmpty(token))
            {
                User.Instance.token = token;
                ConfigHelper.UpdateUserLog();
                _oldPassword.Text = _newPassword.Text = "";
                _userState.Text = "密码已修改";
            }
            else
            {
                // Puts back the old password, so User.Instance keeps the one the server still
                // accepts.
                User.Instance.Password = oldPassword;
                _userState.Text = state == "500" ? "网络异常，请检查网络" : "原密码错误";
            }
        }

        /// <summary>
        /// Shape shared by the ServerHelp requests used here: the state code comes back through ref
        /// and the token as the return value.
        /// </summary>
        private delegate string ServerRequest(ref string state);

        /// <summary>
        /// Runs a ServerHelp request off the window's thread and answers its token and state code;
        /// a request that fails (no server) answers state "500".
        /// </summary>
        private static Task<(string token, string state)> Send(ServerRequest request)
        {
            return Task.Run(() =>
            {
                string state = "";
                try
                {
                    // Tuple elements are evaluated left to right, so state is read only after
                    // request has set it.
                    return (request(ref state), state);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                    // Any exception becomes a null token with state "500", which the handlers show
                    // as a network error.
                    return ((string)null, "500");
                }
            });
        }

        private void Logout_Click(object sender, EventArgs e)
        {
            // Follows the same order as SignedIn: the user is cleared and saved before
            // LoginNotify(false) is published.
            User.Instance.LogOut();
            ConfigHelper.UpdateUserLog();
            ShowForm(UserFormType.Login);
            Hide();
            EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<LoginNotify>().Publish(false);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Only a close by the user is turned into Hide, which keeps the instance and its
            // subscriptions. A close for another reason, such as application exit, goes on and
            // disposes the window.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
                return;
            }
            base.OnFormClosing(e);
        }

        protected override void Dispose(bool disposing)
        {
            // Unsubscribes only when managed state is being disposed, so the aggregator stops
            // calling into a disposed window.
            if (disposing)
            {
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<ChangeFormEvent>().Unsubscribe(_onChangeForm);
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<SendUserInformation>().Unsubscribe(_onUserInformation);
            }
            base.Dispose(disposing);
        }
    }
}
