/*
 * Declares the view contracts that dialog presenters talk to, plus two small data holders. Views
 * that extend IModalDialog<T> return their result through ModalData. Presenters fill it on close,
 * as for marker detection and vibrography settings, or read it after an OK, as for camera
 * configuration. Some contracts follow a call order. The ODS view is rewound with SeekToOrigin and
 * then read with HasNextImage and GetNextImage until exhausted. The high-speed download view
 * receives ShowInfo before a download, then UpdateProgress during it, and finally
 * NotifyDownloadFinished.
 */
using System.Collections.Generic;
using EvraRen.Domain.Cameras.CameraTypes;
using EvraRen.Domain.Computation.Expressions;
using EvraRen.Domain.Computation.Trackers;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.GraphPresets;
using EvraRen.Domain.DataTypes.IO;
using EvraRen.Domain.DataTypes.ProjectInfo;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Windows.Views;
using EvraRen.Utilities;
using EvraRen.Domain.Cameras;
using Sobriety.Geometry;
using System.Drawing;
using Direction = EvraRen.Domain.Computation.Trackers.Direction;

namespace EvraRen.Presenter.Dialogs.Views
{
    /// <summary>
    /// The model and serial number are set before the dialog is shown; ModalData carries the
    /// resolution in and the edited resolution out.
    /// </summary>
    public interface ICameraConfigurationView :
                                   IModalDialog<CameraResolutionParameters>
    {
        void SetModel(string model);

        void SetSerialNumber(string serialNumber);
    }

    public interface IEditCoordinatesView : IModalDialog
    {
        void PopulateCoordinateData(CoordinateSystemKeypoints data);

        CoordinateSystemKeypoints GetCoordinateData();
    }

    public interface ICustomSeriesView : IModalDialog
    {
        void PopulateExpressionList(IList<ValueExpression> exprs);

        void PopulateGraphDataList(GraphDataUnitBase[] graphData);
    }

    public interface ICopyProjectDialogView : IModalDialog<ICopyProjectInfo>
    {
        bool ForceCopyImagesAndData { get; set; }

        void SetFileNameAndDir(string fullFilePath);

        void DisableReuseNone();

        void DisableCalibration();

        void DisableReuseFrames();

        void DisableCopyData();

        void DisableCopyNotes();

        void RestoreLastParameters(CopyProjectFrames reuseFramesOption, int nValue, bool copyImageFiles,
            bool copyComputedData, bool copyProjectNotes);
    }

    public interface IGraphDataSettingsView : IModalDialog
    {
        void InitializeUi(IReadOnlyCollection<IService> services, IoServiceOutputValuesStorage valueStorage,
            IReadOnlyCollection<GraphDataUnitBase> graphData, GraphDataVisualAlarmStorage alarmStorage);
    }

    public interface IGraphConfiguratorView : IModalDialog
    {
        void InitializeComboboxes();

        void PopulateGraphPresetList(IReadOnlyList<GraphPreset> presets);
    }

    public interface IMarkerDetectorView : IModalDialog<MarkerDetectionParameters>
    {
        MarkerDetectorType MarkerType { get; set; }

        AutoPairingType AutoPair { get; set; }

        /// <summary>
        /// Directions are exposed as tracker directions here; the presenter casts them to and from
        /// the stored orientation type.
        /// </summary>
        Direction LineDirection { get; set; }

        int LineCount { get; set; }

        Direction EdgeDirection { get; set; }

        /// <summary>
        /// Edge counts are ints here but unsigned in the stored parameters, so the presenter casts
        /// in both directions.
        /// </summary>
        int EdgeBeforeCount { get; set; }

        int EdgeAfterCount { get; set; }
    }

    public interface IHighSpeedDownloadView : IModalDialog
    {
        void InitParameters(IReadOnlyList<RangeI> frameNumbers);

        void ShowInfo(int cameraCount, int frameCount, double totalMbToDownload);

        /// <summary>
        /// The percentage runs up to 100, and the presenter treats exactly 100 as finished.
        /// </summary>
        void UpdateProgress(int progressPercentage, int remainingTimeSeconds);

        void NotifyDownloadFinished();
    }

    public interface IVibrographySettingsView : IModalDialog<VibrographyParameters>
    {
        VibrographyComputationMethod Method { get; set; }

        VibrographyWindowFunctionType WindowType { get; set; }

        /// <summary>
        /// Values may be rejected by the parameter setters; the presenter then warns and keeps the
        /// old value.
        /// </summary>
        int DataStep { get; set; }

        int WindowSize { get; set; }

        double FirstBandFrequency { get; set; }

        double LastBandFrequency { get; set; }

        int OctaveFractionNumber { get; set; }

    }

    public interface IVibrographyOdsView : IModalDialog
    {

        /// <summary>
        /// Receives everything the view displays in a single call.
        /// </summary>
        void SetupDisplay(GraphDataValueType valueType, double frequencyHz,
            DoublePoint[] gridPoints, double?[] zeroFrequencyAmplitudes, double[][] values,
            Vector3<int>[][] groupedTriangles, DoublePoint[][] gridPointsOnFrames,
            CameraFrameData[] frames);

        void SeekToOrigin();

        bool HasNextImage();

        /// <summary>
        /// May return null, which the video export skips. The caller disposes the returned bitmap.
        /// </summary>
        Bitmap GetNextImage();
    }

    public interface IChangePasswordView : IModalDialog<string>
    {
    }

    /// <summary>
    /// ModalData is a ScaleFactorData holding the two lengths.
    /// </summary>
    public interface IScaleFactorCalculationView : IModalDialog<ScaleFactorData>
    {
    }

    /// <summary>
    /// The modal data is the offset of the new plane.
    /// </summary>
    public interface ICalibrationAddPlaneView : IModalDialog<double>
    {
    }

    public interface ICalibrationParametersView : IModalDialog<CalibrationParameters>
    {
    }

    public interface IProbeCoordinatesView : IModalDialog
    {
        void AddPointProbes(IReadOnlyList<string> names);

        void JoinCoordinateData(NameCoordinatesPair[] data);

        NameCoordinatesPair[] GetCoordinateData();
    }

    /// <summary>
    /// Plain mutable holder with public fields; both lengths start at zero.
    /// </summary>
    public class ScaleFactorData
    {
        public double measuredLength = 0;
        public double realLength = 0;
    }

    /// <summary>
    /// Immutable pair; both values are fixed by the constructor.
    /// </summary>
    public class NameCoordinatesPair
    {
        public NameCoordinatesPair(string name, DoublePoint coordinates)
        {
            Name = name;
            Coordinates = coordinates;
        }

        public string Name { get; }

        public DoublePoint Coordinates { get; }
    }
}
