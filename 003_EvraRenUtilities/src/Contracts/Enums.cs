using System;
using System.ComponentModel;

namespace EvraRen.Utilities
{
    /// <summary>
    /// The threads from which an object may be accessed.
    /// </summary>
    public enum ThreadAccessCheckerMode
    {
        Disabled,
        CreationThreadWithAspects,
        RequireMainUiThread,
        UiThread,
        UseDispatcherThreadAbstraction,
        CheckAndEnforce,
        AT_LEAST_ONE_CALLING_INSTANCE
    }

    public enum DiskSpaceInfoStatus
    {
        NotAvailable,
        Safe,
        Warning,
        Fail
    }

    /// <summary>
    /// Values of the EventType of Win32_VolumeChangeEvent.
    /// </summary>
    [Flags]
    public enum DriveVolumeChangeNotifierEventType
    {
        VolumeMounted = 2,
        VolumeDismounted = 4
    }

    [TypeConverter(typeof(DescriptionEnumConverter))]
    public enum CsvFieldSeparator
    {
        Comma,
        Semicolon,
        Colon,
        [LocalizedDescription("tab")]
        Tab,
        [LocalizedDescription("space")]
        Space
    }

    public enum DecimalSeparator
    {
        Dot,
        Comma,
        /// <summary>
        /// The separator that the exported file's specification asks for: a dot.
        /// </summary>
        Specification = Dot
    }

    /// <summary>
    /// Kinds of system components that get unique ids.
    /// </summary>
    public enum SystemUniqueIdType
    {
        /// <summary>
        /// The zero member, which UniqueIdProvider never counts (it always gives id 0).
        /// </summary>
        Default,
        Service
    }

    /// <summary>
    /// Kinds of project items that get unique ids (see UniqueIdService).
    /// </summary>
    public enum ProjectUniqueIdType
    {
        Default,
        TrackedPoint,
        RefArea,
        RefField,
        RefGroup,
        RefSurf,
        ThermalArea,
        ALine,
        DLine,
        APProbe,
        AChProbe,
        CProbe,
        CrProbe,
        Caliper1DProbe,
        CaliperSProbe,
        HProbe,
        LoadProbe,
        RProbe,
        ShProbe,
        TProbe,
        TorProbe,
        VProbe,
        NGauge,
        SGauge,
        MarkerOnCameraImage,
        CoordinateFormPoint,
        CameraCalibrationImageIndex,
        MonoCameraCalibration,
        StereoCameraCalibration,
        StereoStitchedCameraCalibration,
        EditIndex,
        FileIndex
    }
}
