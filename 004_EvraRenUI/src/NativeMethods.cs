using System;
using System.Runtime.InteropServices;

namespace EvraRen.UI
{
    /// <summary>
    /// The user32 window messages that a second start of the program sends to the running one.
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// Returns the message ID registered for the given name (the same name gives the same ID), or 0 on failure.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern int RegisterWindowMessage(string message);

        /// <summary>
        /// Posts the message to the window (0xFFFF: every top-level window) and returns at once.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool PostMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);
    }
}
