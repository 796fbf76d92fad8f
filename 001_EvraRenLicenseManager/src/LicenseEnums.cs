using System;

namespace EvraRen.LicenseManager
{
    /// <summary>
    /// Camera kit modules a licence covers, as flags. The About dialog builds a value from the
    /// checked list items as 1 &lt;&lt; index, so the modules keep this order after NONE.
    /// </summary>
    [Flags]
    public enum LicenseModuleType
    {
        NONE = 0,
        TEU300 = 1 << 0,
        TEUA5090 = 1 << 1,
        TEUA2A = 1 << 2,
        TU35100M = 1 << 3
    }

    /// <summary>
    /// What a licence is issued for. Stored as one byte in the Sentinel HASP binary data; the
    /// first value is the one a licence request preselects when there is no licence.
    /// </summary>
    public enum LicenseDesignation
    {
        Trial,
        ReleaseToCustomer,
        Education,
        FullProject,
        PartialProject,
        Solid,
        DEMO,
        DataSheetTest,
        TestingOnly
    }

    /// <summary>
    /// The hardware a licence is bound to. Stored as one byte in the Sentinel HASP binary data.
    /// </summary>
    public enum LicenseBoundHardwareType
    {
        ComputerHwBound,
        SentinelHaspBound,
        UsbKeyBound
    }

    /// <summary>
    /// Leading byte of the licence data on a Sentinel HASP key. Zero is left out, so blank key
    /// memory does not decode as a licence.
    /// </summary>
    public enum BinaryDataFormatType : byte
    {
        SentinelHaspV2 = 1,
        SentinelHaspV2TimePreInit = 2,
        SentinelHaspV2TimePostInit = 3
    }
}
