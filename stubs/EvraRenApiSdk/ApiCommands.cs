// Stand-in for EvraRenApiSdk (the maker's API server library, not served): the names of the commands that the
// server understands, and the conditions under which a command is refused.
using System;

namespace EvraRenApiSdk
{
    /// <summary>The command words, as a client sends them (first word of a line, any case).</summary>
    public static class ApiCommandIdentifiers
    {
        public const string ListProjects = "LISTPROJECTS";
        public const string CreateProject = "CREATEPROJECT";
        public const string Load = "LOAD";
        public const string LoadCoords = "LOADCOORDS";
        public const string SetOffset = "SETOFFSET";
        public const string LoadCalibration = "LOADCALIBRATION";
        public const string LoadThermalCal = "LOADTHERMALCAL";
        public const string ImportProbes = "IMPORTPROBES";
        public const string Start = "START";
        public const string Recompute = "RECOMPUTE";
        public const string Stop = "STOP";
        public const string GetVals = "GETVALS";
        public const string GetLast = "GETLAST";
        public const string GetImage = "GETIMAGE";
        public const string GetVideo = "GETVIDEO";
        public const string Export = "EXPORT";
        public const string Detect = "DETECT";
        public const string Clear = "CLEAR";
        public const string ResetProbes = "RESETPROBES";
        public const string SetLength = "SETLENGTH";
        public const string SetTotalLength = "SETTOTALLENGTH";
        public const string SetWidth = "SETWIDTH";
        public const string SetShading = "SETSHADING";
        public const string SetImageParameters = "SETIMAGEPARAMETERS";
        public const string SetCameraParameters = "SETCAMERAPARAMETERS";
        public const string GetInfo = "GETINFO";
        public const string GetMobileInfo = "GETMOBILEINFO";
        public const string Subscribe = "SUBSCRIBE";
    }

    /// <summary>The states of the program in which a command is refused; the server asks its derived class about each.</summary>
    [Flags]
    public enum ApiCommandInvalidityConditions
    {
        None = 0,
        ProjectClosed = 1 << 0,
        ProjectEmpty = 1 << 1,
        ProjectWithoutCameras = 1 << 2,
        ProjectNotMeasurement = 1 << 3,
        NoScenesInProject = 1 << 4,
        TestActuallyRunning = 1 << 5,
        TestNotRunning = 1 << 6,
        AutomaticFeedbackEnabled = 1 << 7,
        PlaybackRunning = 1 << 8,
        RunTestEnabled = 1 << 9,
        RecomputeEnabled = 1 << 10,
        FunctionalityDisabled = 1 << 11,
        FunctionalityLimited = 1 << 12
    }

    /// <summary>A connection that broke; Exception tells why.</summary>
    public class ConnectionLostEventArgs : EventArgs
    {
        public ConnectionLostEventArgs(Exception exception)
        {
            Exception = exception ?? throw new ArgumentNullException(nameof(exception));
        }

        public Exception Exception { get; }
    }
}
