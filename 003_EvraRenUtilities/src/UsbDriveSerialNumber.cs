using System;
using System.Collections.Generic;
using System.IO;
using System.Management;

namespace EvraRen.Utilities
{
  /// <summary>
  /// Resolves a volume label to a USB disk serial through drive letter, then partition mapping,
  /// then physical disk.
  /// </summary>
  public static class UsbDriveSerialNumber
  {
    public sealed class SearchResults
    {
      public string VolumeName { get; }
      public string LogicalDiskId { get; }
      public int DiskDriveId { get; }
      public string UsbId { get; }

      public SearchResults(string volumeName, string logicalDiskId, int diskDriveId, string usbId)
      {
        if (string.IsNullOrWhiteSpace(volumeName))
          throw new ArgumentException("Valid logical disk volume name id must be specified.", nameof(volumeName));

        if (string.IsNullOrWhiteSpace(logicalDiskId))
          throw new ArgumentException("Valid logical disk id must be specified.", nameof(logicalDiskId));

        if (diskDriveId < 0)
          throw new ArgumentException("Valid disk drive id must be specified.", nameof(diskDriveId));

        if (string.IsNullOrWhiteSpace(usbId))
          throw new ArgumentException("Valid usb id must be specified.", nameof(usbId));


        VolumeName = volumeName;
        LogicalDiskId = logicalDiskId;
        DiskDriveId = diskDriveId;
        UsbId = usbId;
      }
    }

    /// <summary>
    /// Tries to get hold of the serial number of the given USB drive.
    /// </summary>
    /// <param name="volumeName">The case-insensitive name of the volume to search for.</param>
    /// <returns>Returns the search results if a removable USB drive with the specified volume name and having a serial number could be found; returns <see langword="null"/> otherwise.</returns>
    public static SearchResults Search(string volumeName)
    {
      SearchResults results = null;

      // Any WMI or parsing failure is swallowed and reported as null, so callers cannot tell an
      // error from not found.
      try
      {
        var logicalDiskId = GetFirstRemovableLogicalDiskId(volumeName);

        if (logicalDiskId == null)
          return null;

        var diskDriveId = MapLogicalDiskIdToDiskDriveId(logicalDiskId);

        if (diskDriveId < 0)
          return null;

        var usbId = GetUsbDiskSerialNumber(diskDriveId);

        if (usbId == null)
          return null;

        results = new SearchResults(volumeName, logicalDiskId, diskDriveId, usbId);
      }
      catch (Exception)
      {
        // ignored
      }

      return results;
    }

    private static string GetFirstRemovableLogicalDiskId(string volumeName)
    {
      if (string.IsNullOrWhiteSpace(volumeName))
        throw new ArgumentException("Valid logical disk volume name id must be specified.", nameof(volumeName));

      foreach (var drive in DriveInfo.GetDrives())
      {
        if (drive.IsReady &&
            drive.DriveType == DriveType.Removable &&
            drive.VolumeLabel.Trim().Equals(volumeName.Trim(), StringComparison.InvariantCultureIgnoreCase))
          return drive.Name[0] + ":";
      }

      return null;
    }

    private static int MapLogicalDiskIdToDiskDriveId(string logicalDiskId)
    {
      if (string.IsNullOrWhiteSpace(logicalDiskId))
        throw new ArgumentException("Valid logical disk id must be specified.", nameof(logicalDiskId));

      using (var searcher = new ManagementObjectSearcher("SELECT * FROM Win32_LogicalDiskToPartition"))
      {
        foreach (var o in searcher.Get())
        {
          var searcherObject = (ManagementObject)o;

          if (GetValueInQuotes(searcherObject["Dependent"].ToString()).Trim().Equals(logicalDiskId.Trim(), StringComparison.InvariantCultureIgnoreCase))
            return int.Parse(GetValueInQuotes(searcherObject["Antecedent"].ToString()).Split(',')[0].Remove(0, 6).Trim());
        }
      }

      return -1;
    }

    /// <summary>
    /// Gets serial number of the given USB disk drive.
    /// </summary>
    /// <param name="diskDriveId">Id of USB disk drive.</param>
    /// <returns>Returns the serial number if a disk drive with the specified ID could be found; returns <see langword="null"/> otherwise.</returns>
    /// <exception cref="ArgumentException" />
    private static string GetUsbDiskSerialNumber(int diskDriveId)
    {
      if (diskDriveId < 0)
        throw new ArgumentException("Valid disk drive id must be specified.", nameof(diskDriveId));

      using (var searcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_DiskDrive"))
      {
        var searcherText = (@"\\.\PHYSICALDRIVE" + diskDriveId);

        foreach (var o in searcher.Get())
        {
          var searcherObject = (ManagementObject)o;

          // Only a disk whose device ID names that physical drive number and whose interface is
          // USB is accepted.
          if (searcherObject["DeviceID"].ToString().Trim().Equals(searcherText, StringComparison.InvariantCultureIgnoreCase) &&
              searcherObject["InterfaceType"].ToString().Trim().Equals("USB", StringComparison.InvariantCultureIgnoreCase))
          {
            var serialNumber = ParseSerialFromDeviceId(searcherObject["PNPDeviceID"].ToString());

            if (!string.IsNullOrWhiteSpace(serialNumber))
              return serialNumber.Trim();
          }
        }
      }

      return null;
    }

    /// <summary>
    /// Returns a string with the contents of the quotes in the given string
    /// </summary>
    private static string GetValueInQuotes(string inValue)
    {
      var index1 = inValue.IndexOf("\"", StringComparison.Ordinal);
      var index2 = inValue.IndexOf("\"", index1 + 1, StringComparison.Ordinal);
      // Assumes at least two quotes; without them the indices go wrong and Substring throws.
      return inValue.Substring(index1 + 1, index2 - index1 - 1);
    }

    private static string ParseSerialFromDeviceId(string deviceId)
    {
      var splitDeviceId = deviceId.Split('\\');

      // Takes the last backslash segment of the PnP device ID up to the first "&".
      return splitDeviceId[splitDeviceId.Length - 1].Split('&')[0];
    }
  }
}
