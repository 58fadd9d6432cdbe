using System;
using System.Drawing;
using System.Windows.Forms;

namespace BriraTix.FormAndCtrls
{
    /// <summary>
    /// The plain question dialog the tip forms share: a message above a row of buttons, each button
    /// closing the dialog with its DialogResult. The first button added is the Enter key's, a
    /// Cancel or No button is the Escape key's. Buttons are named "btn_" + their result
    /// (btn_OK, btn_Cancel, btn_Yes, btn_No) so tests can find them.
    /// </summary>
    public class TipFormBase : Form
    {
        private readonly Label _message;
        private readonly FlowLayoutPanel _buttons;

        protected TipFormBase(string title, string message)
        {
            Text = title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(360, 130);
            Font = new Font("Microsoft YaHei", 9F);

            _message = new Label
            {
                Name = "lbl_message",
                Text = message,
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleLeft,
                Padding = new Padding(16, 8, 16, 0),
            };
            _buttons = new FlowLayoutPanel
            {
                Name = "panel_buttons",
                Dock = DockStyle.Bottom,
                Height = 44,
                FlowDirection = FlowDirection.RightToLeft,
                Padding = new Padding(8, 6, 8, 6),
            };
            Controls.Add(_message);
            Controls.Add(_buttons);
        }

        /// <summary>
        /// Adds a button to the row (right to left, in the order of the calls) that closes the
        /// dialog with <paramref name="result"/>.
        /// </summary>
        protected Button AddButton(string text, DialogResult result)
        {
            Button button = new Button
            {
                Name = "btn_" + result,
                Text = text,
                DialogResult = result,
                AutoSize = true,
                MinimumSize = new Size(80, 28),
            };
            _buttons.Controls.Add(button);
            if (AcceptButton == null)
            {
                AcceptButton = button;
            }
            if (result == DialogResult.Cancel || result == DialogResult.No)
            {
                CancelButton = button;
            }
            return button;
        }

        /// <summary>
        /// Adds a button that runs <paramref name="onClick"/> and leaves closing to it.
        /// </summary>
        protected Button AddButton(string text, string name, EventHandler onClick)
        {
            Button button = new Button
            {
                Name = name,
                Text = text,
                AutoSize = true,
                MinimumSize = new Size(80, 28),
            };
            button.Click += onClick;
            _buttons.Controls.Add(button);
            if (AcceptButton == null)
            {
                AcceptButton = button;
            }
            return button;
        }
    }
}
