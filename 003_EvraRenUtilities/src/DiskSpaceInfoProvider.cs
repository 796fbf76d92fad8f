/*
 * Remembers the ready drive that holds a given drive or file path and reports its free space in
 * whole megabytes. SetDrive must be called first. If the path is empty or the lookup fails, no
 * drive is kept. QueryFreeDiskSpaceMB then returns null, and it also returns null when the drive
 * later stops being ready.
 */
using System;
using System.IO;

namespace EvraRen.Utilities
{
    public class DiskSpaceInfoProvider
    {
        private DriveInfo _driveInfo;

        public void SetDrive(string driveOrFilePath)
        {
            if (!String.IsNullOrWhiteSpace(driveOrFilePath))
            {
                try
                {
                    _driveInfo = FindReadyDriveInfoByDriveOrFilePath(driveOrFilePath);
                }
                catch
                {
                    // Drive not ready or missing?
                    _driveInfo = null;
                }
            }
            else
            {
                _driveInfo = null;
            }
        }

        private static DriveInfo FindReadyDriveInfoByDriveOrFilePath(string driveOrFilePath)
        {
            var fileInfo = new FileInfo(driveOrFilePath);
            var fileRoot = Path.GetPathRoot(fileInfo.FullName);
            var drives = DriveInfo.GetDrives();
            foreach (var drive in drives)
            {
                // The path root is compared, ignoring case, against each drive's name, and the
                // first ready drive whose name starts the root wins.
                if (drive.IsReady && fileRoot.StartsWith(drive.Name, StringComparison.OrdinalIgnoreCase))
                {
                    return drive;
                }
            }
            throw new ArgumentException("No such drive found.", "driveOrFilePath");
        }

        public int? QueryFreeDiskSpaceMB()
        {
            if (_driveInfo != null && _driveInfo.IsReady)
            {
                // Integer division truncates, so 1.5 MiB free reports 1.
                return (int) (_driveInfo.AvailableFreeSpace/(long) (1024*1024));
            }

            return null;
        }
    }
}
