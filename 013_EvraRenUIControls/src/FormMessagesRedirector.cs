/*
 * Sends each mouse-wheel message to the control window under the cursor instead of the window that
 * received it; once registered with Application.AddMessageFilter, it sees messages before they are
 * dispatched.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace EvraRen.UI.Controls
{
    public class FormMessagesRedirector : IMessageFilter
    {
        private const int WmMousewheel = 0x020A;

        [DllImport("user32.dll")]
        static extern IntPtr WindowFromPoint(System.Drawing.Point p);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        public bool PreFilterMessage(ref Message m)
        {
            return m.Msg == WmMousewheel && HandleMouseWheel(ref m);
        }

        private bool HandleMouseWheel(ref Message m)
        {
            // Find handle under the mouse
            IntPtr possibleTargetHandle = WindowFromPoint(Cursor.Position);
            // Redirection happens only for another window that WinForms maps to a Control; true
            // consumes the original, false lets it through.
            if (possibleTargetHandle != IntPtr.Zero && possibleTargetHandle != m.HWnd &&
                Control.FromHandle(possibleTargetHandle) != null)
            {
                // We found another control - send the message to that control
                SendMessage(possibleTargetHandle, (uint)m.Msg, m.WParam, m.LParam);
                return true;
            }

            return false;
        }
    }
}
