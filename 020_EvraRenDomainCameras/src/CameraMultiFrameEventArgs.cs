using System;

using EvraRen.Utilities;

namespace EvraRen.Domain.Cameras
{
    /// <summary>
    /// Multiple frame camera event args, contains multiple frames of data captured in the same point in time.
    /// </summary>
    /// <remarks>
    /// The 'Value' property contains the data of the underlying camera frame(s), use the provided indexers to get the correct frame.
    /// The value of CountedRef.Data, if accessed, immediately invalidates this object.
    /// </remarks>
    public class CameraMultiFrameEventArgs : EventArgs
    {
        /// <summary>
        /// Underlying frame(s) data and reference scope (to which the current instance is bound, i.e. should not be used outside of event handling delegate).
        /// </summary>
        public CameraMultiFrameEventArgs(CameraFrameInfo info, CountedRef<CameraFrameData>[] multiData)
        {
            // At least one frame is required, because derived single-frame args index
            // MultiData[0].
            if (multiData == null) throw new ArgumentNullException("multiData");
            if (multiData.Length < 1) throw new ArgumentException("At least one frame is needed.", "multiData");

            // Info is assigned after the array checks, so a bad array throws before a null info
            // does.
            Info = info ?? throw new ArgumentNullException("info");
            MultiData = multiData;
        }

        /// <summary>
        /// Metadata about single frame obtained from the camera.
        /// </summary>
        public CameraFrameInfo Info { get; internal set; }

        /// <summary>
        /// Raw data of the captured frames (may be different size, raw pointer, etc.).
        /// </summary>
        public CountedRef<CameraFrameData>[] MultiData { get; }
    }

    /// <summary>
    /// Simple camera event args, contains raw pointer to a single camera image and full information for metadata (time, index, etc.).
    /// </summary>
    /// <remarks>
    /// The 'Data' property contains the data of the underlying camera frame(s).
    /// The value of CountedRef.Data, if accessed, immediately invalidates this object.
    /// </remarks>
    public class CameraSingleFrameEventArgs : CameraMultiFrameEventArgs
    {
        /// <summary>
        /// Underlying frame data and reference scope (to which the current instance is bound, i.e. should not be used outside of event handling delegate).
        /// </summary>
        public CameraSingleFrameEventArgs(CameraFrameInfo info, CountedRef<CameraFrameData> data) : base(info, new CountedRef<CameraFrameData>[] { data }) { }

        /// <summary>
        /// Indicates whether the underlying data frame is valid or not.
        /// </summary>
        public bool IsValid { get { return Data != null; } }

        /// <summary>
        /// Underlying frame data and reference scope (to which the current instance is bound, i.e. should not be used outside of event handling delegate).
        /// </summary>
        public CountedRef<CameraFrameData> Data { get { return MultiData[0]; } internal set { MultiData[0] = value; } }
    }
}
