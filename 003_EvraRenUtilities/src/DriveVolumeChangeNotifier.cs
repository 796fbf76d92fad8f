/*
 * Raises VolumeChanged whenever Windows reports a volume change event of the chosen type for one
 * drive. The constructor builds a WMI event query filtered by drive name and event type and starts
 * watching at once, so events may arrive before any handler is attached. Dispose stops and
 * releases the watcher.
 */
using System;
using System.Management;

namespace EvraRen.Utilities
{
    public sealed class DriveVolumeChangeNotifier : IDisposable
    {
        private readonly ManagementEventWatcher _watcher;

        public event EventHandler VolumeChanged;

        public DriveVolumeChangeNotifier(DriveVolumeChangeNotifierEventType eventToNotify, string driveName)
        {
            string queryString = "SELECT * FROM Win32_VolumeChangeEvent WHERE " +
                                 "DriveName = \"" + EscapeWqlString(driveName) + "\" AND " +
                                 "EventType = " + (int)eventToNotify;
            var driveQuery = new WqlEventQuery(queryString);

            _watcher = new ManagementEventWatcher();
            _watcher.EventArrived += Watcher_EventArrived;
            _watcher.Query = driveQuery;
            _watcher.Start();
        }

        private static string EscapeWqlString(string value)
        {
            if (value == null)
            {
                return String.Empty;
            }

            // Backslashes are doubled before quotes are escaped, so the backslash added in front
            // of a quote is not doubled again.
            return value.Replace("\\", "\\\\").Replace("\"", "\\\"");
        }

        private void Watcher_EventArrived(object sender, EventArrivedEventArgs e)
        {
            var eve = VolumeChanged;
            eve?.Invoke(this, EventArgs.Empty);
        }

        public void Dispose()
        {
            _watcher.Stop();
            _watcher.Dispose();
        }
    }
}
