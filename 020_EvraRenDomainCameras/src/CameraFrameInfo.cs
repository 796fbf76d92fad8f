using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Globalization;
using EvraRen.Utilities;
using EvraRen.Domain.Cameras.Properties;

namespace EvraRen.Domain.Cameras
{
    /// <summary>
    /// Metadata about single frame obtained from the camera.
    /// </summary>
    [DataContract, ImmutableObject(true)]
    public class CameraFrameInfo : ICsvExportable
    {
        /// <summary>
        /// Immutable after construction. The clone methods return new instances.
        /// </summary>
        public CameraFrameInfo(int frameId, System.DateTime dateTime, double computerClockTimeSeconds, double? cameraInternalTimeSeconds = null)
        {
            FrameId = frameId;
            DateTime = dateTime;
            ComputerClockTimeSeconds = computerClockTimeSeconds;
            CameraInternalTimeSeconds = cameraInternalTimeSeconds;
        }

        /// <summary>
        /// Locally-generated frame index.
        /// </summary>
        [DataMember]
        public int FrameId { get; private set; }

        /// <summary>
        /// Serialised under the name FrameRelativeTimeSeconds, and left out when null.
        /// </summary>
        [DataMember]
        public System.DateTime DateTime { get; private set; }

        /// <summary>
        /// (Open) computer system clock timestamp in seconds: Time elapsed since Stopwatch core start, when first computer frame timestamp request is taken or first frame data is received from a camera.
        /// </summary>
        [DataMember(Name = "FrameRelativeTimeSeconds")]
        public double ComputerClockTimeSeconds { get; private set; }

        /// <summary>
        /// Precise frame timestamp stamped by the camera. May not be available in all cameras / configurations. In seconds.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public double? CameraInternalTimeSeconds { get; private set; }

        /// <summary>
        /// Both times are shifted back by the offsets. A null camera time or null offset yields a
        /// null camera time.
        /// </summary>
        public CameraFrameInfo CloneWithOffsetTimes(double computerClockTimeOffset, double? cameraInternalTimeOffset)
        {
            return new CameraFrameInfo(
                FrameId,
                DateTime,
                ComputerClockTimeSeconds - computerClockTimeOffset,
                CameraInternalTimeSeconds - cameraInternalTimeOffset);
        }

        internal CameraFrameInfo CloneWithChangedComputerTimeSeconds(double computerTimeSeconds)
        {
            return new CameraFrameInfo(FrameId, DateTime, computerTimeSeconds, CameraInternalTimeSeconds);
        }

        public CameraFrameInfo CloneWithChangedCameraTimeSeconds(double? cameraTimeSeconds)
        {
            return new CameraFrameInfo(FrameId, DateTime, ComputerClockTimeSeconds, cameraTimeSeconds);
        }

        public IEnumerable<string> ExtractCsvHeaders()
        {
            return new string[] {
                LiveCamera.frameId,
                LiveCamera.absoluteTimestamp,
                LiveCamera.computerClockTimeSeconds,
                LiveCamera.cameraInternalTimeSeconds
            };
        }

        /// <summary>
        /// Header order must match this value order. A missing camera time is written as an empty
        /// field. DateTime uses the invariant culture, but the seconds use the current culture with
        /// the given format.
        /// </summary>
        public IEnumerable<string> ExtractCsvValues(string decimalFormat)
        {
            return new string[] {
                FrameId.ToString(),
                DateTime.ToString(CultureInfo.InvariantCulture),
                ComputerClockTimeSeconds.ToString(decimalFormat),
                (CameraInternalTimeSeconds?.ToString(decimalFormat) ?? string.Empty)  //Optional
            };
        }
    }
}
