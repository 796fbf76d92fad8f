/*
 * Abstract base for a scene's storage. Derived classes supply calibration, file paths, per-camera
 * storage, tracked and graph data, and the operations on AOIs and calibrations. The base itself
 * stores only the optical-axis flag and the optional detached parameters, and declares the change
 * events that subscribers attach to.
 */
using System.Collections.Generic;
using EvraRen.Domain.Calibrations;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.Computation.Computers;
using EvraRen.Utilities;
using Drawing = System.Drawing;

namespace EvraRen.Domain.Repository
{
    abstract class SceneStorageContract : ISceneStorage
    {
        /// <summary>
        /// Plain auto-property: assigning it does not by itself raise OpticalAxisShownChanged.
        /// </summary>
        public bool OpticalAxisShown { get; set; }

        /// <summary>
        /// Null means no detached parameters are set; assignment raises no event here.
        /// </summary>
        public DetachedSceneParameters? DetachedParameters { get; set; }

        /// <summary>
        /// Entries are nullable, so a calibration step can have no displacement, matching the
        /// nullable array taken by UpdateExtensometerCalibration.
        /// </summary>
        public abstract List<double?> CalibrationDisplacements { get; }

        public abstract MeasurementCalibration ExtensometerCalibration { get; }

        public abstract ISceneFilePaths FilePaths { get; }

        public abstract IReadOnlyList<ICameraStorage> CameraStorages { get; }

        public abstract RealTrackedData ReferenceComputedData { get; }

        public abstract IReadOnlyList<RealTrackedData> ComputedData { get; }

        public abstract RealTrackedData SceneMeasuringData { get; }

        public abstract GraphFrameData MeasuringGraphData { get; }

        public abstract bool ReferenceEmpty { get; }

        public abstract bool ComputationSucceeded { get; }

        public abstract CalibrationType CalibrationType { get; }

        public abstract bool IsExtensometerCalibrationZAxisAllowed { get; }

        public abstract GraphFrameData GetGraphData(int index);

        public abstract GraphFrameData GetReferenceGraphData();

        public abstract int GetNumberOfSkippedFrames();

        /// <summary>
        /// Takes the same rectangle array as SetAoi, so a caller can test AOIs before applying
        /// them.
        /// </summary>
        public abstract bool IsCoordinateSystemInAoi(Drawing.Rectangle[] aois);

        public abstract void SetAoi(Drawing.Rectangle[] aois);

        public abstract void SetCalibration(CameraCalibration[] cameraCalibrations);

        public abstract void UpdateLastShownFrames(IReadOnlyList<CountedRef<CameraFrameData>> sceneFrames);

        public abstract string SaveCameraCalibrationIfAny(int cameraIndex);

        public abstract void UpdateExtensometerCalibration(double?[] measuredDisplacements, MeasurementCalibrationAxis calibrationAxis);

        public abstract bool LoadExtensometerCalibration(string filePath);

        public abstract void ClearExtensometerCalibration();

        public event System.EventHandler OpticalAxisShownChanged;
        public event System.EventHandler GraphDataChanged;

        /// <summary>
        /// Reference and measuring changes share one event-args type.
        /// </summary>
        public event System.EventHandler<ReferenceTrackedDataChangedEventArgs> ReferenceDataChanged;

        public event System.EventHandler<ReferenceTrackedDataChangedEventArgs> MeasuringDataChanged;

        public event System.EventHandler DetachedParametersChanged;

        public event System.EventHandler ExtensometerCalibrationChanged;
    }
}
