using System;
using System.Windows.Forms;
using GraphicsLayoutHelper;
using InfrastuctureForm;

namespace DralaTorAPP
{
    /// <summary>
    /// The program's message filter (Application.AddMessageFilter): on every left or right mouse
    /// button press in any window of the program it sends a MouseDown notification, whose Target
    /// is the control under the press, to the InfrastuctureForm notifiers (a node being edited
    /// ends its editing there), then runs the given action. It never swallows a message.
    /// </summary>
    public class GlobalEventHandler : IMessageFilter
    {
        private const int WM_LBUTTONDOWN = 0x0201;
        private const int WM_RBUTTONDOWN = 0x0204;

        private readonly Action _onMouseDown;

        public GlobalEventHandler(Action onMouseDown)
        {
            _onMouseDown = onMouseDown;
        }

        public bool PreFilterMessage(ref Message m)
        {
            if (m.Msg == WM_LBUTTONDOWN || m.Msg == WM_RBUTTONDOWN)
            {
                try
                {
                    Notifier.Send(new Notification
                    {
                        Type = NotifierSendType.MouseDown,
                        Target = Control.FromHandle(m.HWnd),
                    });
                    _onMouseDown?.Invoke();
                }
                catch (Exception ex)
                {
                    // A failing listener must not break the message loop.
                    Console.WriteLine(ex);
                }
            }
            return false;
        }
    }
}
