/*
 * Contract for a scene's stored data: its camera storages, reference and computed tracked data,
 * graph data, calibration, extensometer calibration and display settings. Settable state such as
 * the optical axis flag and the detached parameters has a matching change event. Graph, reference
 * and measuring data changes are announced through their own events.
 */
namespace EvraRen.Domain.Repository
{
    using System;
    using System.Runtime.Serialization;
    using System.Drawing;
    using EvraRen.Utilities;
    using Calibrations;
    using EvraRen.Domain.DataTypes;
    using EvraRen.Domain.DataTypes.Geometry;
    using EvraRen.Domain.DataTypes.GraphData;
    using EvraRen.Domain.DataTypes.TrackedData;
    using Computation;
    using Computation.Computers;
    using System.Collections.Generic;
    using EvraRen.Domain.Cameras;
    using EvraRen.Domain.Computation.Trackers;
    using EvraRen.Domain.DataTypes.Primitives;

    public interface ISceneStorage
    {
        bool OpticalAxisShown { get; set; }

        /// <summary>
        /// Nullable; a null value means no detached parameters are set. DetachedParametersChanged
        /// carries the matching event.
        /// </summary>
        DetachedSceneParameters? DetachedParameters { get; set; }

        List<double?> CalibrationDisplacements { get; }

        MeasurementCalibration ExtensometerCalibration { get; }

        ISceneFilePaths FilePaths { get; }

        IReadOnlyList<ICameraStorage> CameraStorages { get; }

        RealTrackedData ReferenceComputedData { get; }

        IReadOnlyList<RealTrackedData> ComputedData { get; }

        RealTrackedData SceneMeasuringData { get; }

        GraphFrameData MeasuringGraphData { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is empty.
        /// </summary>
        bool ReferenceEmpty { get; }

        bool ComputationSucceeded { get; }

        CalibrationType CalibrationType { get; }

        bool IsExtensometerCalibrationZAxisAllowed { get; }

        event EventHandler OpticalAxisShownChanged;

        event EventHandler GraphDataChanged;

        event EventHandler<ReferenceTrackedDataChangedEventArgs> ReferenceDataChanged;

        event EventHandler<ReferenceTrackedDataChangedEventArgs> MeasuringDataChanged;

        event EventHandler DetachedParametersChanged;

        event EventHandler ExtensometerCalibrationChanged;

        GraphFrameData GetGraphData(int index);

        GraphFrameData GetReferenceGraphData();

        int GetNumberOfSkippedFrames();

        bool IsCoordinateSystemInAoi(Rectangle[] aois);

        void SetAoi(Rectangle[] aois);

        void SetCalibration(CameraCalibration[] cameraCalibrations);

        void UpdateLastShownFrames(IReadOnlyList<CountedRef<CameraFrameData>> sceneFrames);

        string SaveCameraCalibrationIfAny(int cameraIndex);

        /// <summary>
        /// ExtensometerCalibration has no setter, so this method, LoadExtensometerCalibration and
        /// ClearExtensometerCalibration are the ways this interface offers to change it.
        /// </summary>
        void UpdateExtensometerCalibration(double?[] measuredDisplacements, MeasurementCalibrationAxis calibrationAxis);

        bool LoadExtensometerCalibration(string filePath);

        void ClearExtensometerCalibration();
    }

    /// <summary>
    /// Stored as a byte. None has no [EnumMember], so it is not part of the data contract and a
    /// data contract serializer cannot write it.
    /// </summary>
    [DataContract]
    public enum ProjectType : byte
    {
        [EnumMember]
        Measurement,

        [EnumMember]
        ExtensometerCalibration,

        [EnumMember]
        ThermalCalibration,

        None
    }
}
