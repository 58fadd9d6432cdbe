/*
 * Builds the feedback dialog in code and wires two handlers. Typing in the feedback box turns OK
 * on or off. Clicking OK reads the fields on the window's thread, sends them from a worker task,
 * then resumes on the window's thread to close the window or report the failure. Setting
 * DialogResult closes the window when it was shown with ShowDialog. StartPosition is Manual, so
 * the caller sets Location.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows.Forms;
using Business.ICloud;

namespace BriraTix.FormAndCtrls
{
    /// <summary>
    /// 意见反馈: a text box for the feedback and one for the reply email, OK to submit (enabled
    /// once some feedback is written) or Cancel. OK sends it (ServerHelp.SendFeedBack2Server) and
    /// closes the window; if it cannot be sent the window stays open.
    /// </summary>
    public class FeedBackForm : Form
    {
        private readonly TextBox _content;
        private readonly TextBox _email;

        public FeedBackForm()
        {
            Text = "意见反馈";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.Manual;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(400, 280);

            Label contentLabel = new Label { Text = "请写下您的意见或建议：", Location = new Point(12, 10), AutoSize = true };
            // Multiline with AcceptsReturn, so pressing Enter inside the feedback box adds a line
            // instead of pressing the AcceptButton.
            _content = new TextBox
            {
                Name = "txt_content",
                Multiline = true,
                AcceptsReturn = true,
                ScrollBars = ScrollBars.Vertical,
                Location = new Point(12, 32),
                Size = new Size(376, 140),
            };
            Label emailLabel = new Label { Text = "联系邮箱：", Location = new Point(12, 186), AutoSize = true };
            _email = new TextBox
            {
                Name = "txt_email",
                Location = new Point(90, 182),
                Size = new Size(298, 24),
            };
            Button ok = new Button
            {
                Name = "btn_OK",
                Text = "提交",
                Location = new Point(212, 236),
                Size = new Size(84, 30),
                Enabled = false,
            };
            Button cancel = new Button
            {
                Name = "btn_Cancel",
                Text = "取消",
                DialogResult = DialogResult.Cancel,
                Location = new Point(304, 236),
                Size = new Size(84, 30),
            };
            // The text is trimmed, so text made only of spaces or line breaks keeps OK disabled.
            _content.TextChanged += (sender, e) => ok.Enabled = _content.Text.Trim().Length > 0;
            ok.Click += async (sender, e) =>
            {
                // Disabled while sending, so a second click cannot send the same feedback twice.
                ok.Enabled = false;
                // Control and Application values are read here on the window's thread; the worker
                // below uses only these copies.
                string content = _content.Text.Trim(), email = _email.Text.Trim(), name = Application.ProductName, version = Application.ProductVersion;
                bool sent = await Task.Run(() =>
                {
                    try
                    {
                        new ServerHelp().SendFeedBack2Server(content, email, name, "DralaTorAPP", Environment.OSVersion.ToString(), Environment.MachineName, version, CultureInfo.CurrentCulture.Name, CultureInfo.CurrentUICulture.Name);
                        return true;
                    }
                    catch (Exception ex)
                    {
                        // Any failure is written to the console and becomes false; the exception
                        // goes no further.
                        Console.WriteLine(ex.Message);
                        return false;
                    }
                });
                // The window may have been closed while the request ran, and its controls must not
                // be used after that.
                if (IsDisposed)
                {
                    return;
                }
                if (sent)
                {
                    DialogResult = DialogResult.OK;
                }
                else
                {
                    // Re-enabled so the user can retry; the typed text is kept.
                    ok.Enabled = true;
                    MessageBox.Show("网络异常，请检查网络");
                }
            };

            Controls.Add(contentLabel);
            Controls.Add(_content);
            Controls.Add(emailLabel);
            Controls.Add(_email);
            Controls.Add(ok);
            Controls.Add(cancel);
            // Enter presses OK and Esc presses Cancel, whose DialogResult closes the dialog.
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>
        /// The reply address; the main window fills in the signed-in user's email.
        /// </summary>
        public string Email
        {
            get { return _email.Text; }
            // A null address is shown as an empty box.
            set { _email.Text = value ?? ""; }
        }
    }
}
