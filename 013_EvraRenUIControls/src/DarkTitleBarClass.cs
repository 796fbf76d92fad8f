using System;
using System.Runtime.InteropServices;

namespace EvraRen.UI.Controls
{
    /// <summary>
    /// Switches the dark title bar of a window on or off through the Desktop Window Manager, which
    /// offers it from Windows 10 build 17763 on; elsewhere the title bar stays as it is.
    /// </summary>
    public static class DarkTitleBarClass
    {
        private const int DwmwaUseImmersiveDarkModeBefore20H1 = 19;
        private const int DwmwaUseImmersiveDarkMode = 20;

        [DllImport("dwmapi.dll")]
        private static extern int DwmSetWindowAttribute(IntPtr hwnd, int attribute, ref int attributeValue, int attributeSize);

        /// <summary>
        /// Returns whether the window manager took the setting.
        /// </summary>
        public static bool UseImmersiveDarkMode(IntPtr handle, bool enabled)
        {
            if (!IsWindows10OrGreater(17763))
            {
                return false;
            }

            // Builds before 18985 (20H1) know the attribute under its earlier number.
            int attribute = IsWindows10OrGreater(18985) ? DwmwaUseImmersiveDarkMode : DwmwaUseImmersiveDarkModeBefore20H1;
            int useImmersiveDarkMode = enabled ? 1 : 0;
            return DwmSetWindowAttribute(handle, attribute, ref useImmersiveDarkMode, sizeof(int)) == 0;
        }

        private static bool IsWindows10OrGreater(int build)
        {
            OperatingSystem os = Environment.OSVersion;
            return os.Platform == PlatformID.Win32NT && os.Version.Major >= 10 && os.Version.Build >= build;
        }
    }
}
