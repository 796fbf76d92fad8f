/*
 * Builds a stereo calibration for a stereo scene from two mono calibrations and matching image and
 * object points, then stores it in the scene and saves it to a file. Mono calibrations are loaded
 * from files through the project manager. Marker detection settings and 3D probe coordinates are
 * entered through modal dialogs. GetStereoCalib shifts each camera's image points by that camera's
 * AOI offset before constructing the calibration, and ApplyStereoCalib installs the result in the
 * scene storage and reports where it was saved. Both the point set and the probe list must reach a
 * minimum of four entries, otherwise a warning is shown and null is returned.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Sobriety.Geometry;
using log4net;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Base.Services;
using EvraRen.Presenter.Dialogs.Views;
using EvraRen.Domain;
using EvraRen.Domain.Calibrations;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Repository.Scenes;
using EvraRen.Presenter.Properties;
using EvraRen.Presenter.Services;
using EvraRen.Presenter.Windows.Views;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Presenter.Windows
{
    public class StereoCalibrationForLargeObjectPresenter :
        SingleViewSceneProjectPresenter<IStereoCalibrationForLargeObjectView>
    {
        #region Fields

        private readonly IViewFactory _viewFactory;
        /// <summary>
        /// Minimum number of object points in GetStereoCalib and of probe names in
        /// SpecifiyProbe3DPositions; fewer gives a warning and a null result.
        /// </summary>
        private readonly int _requiredPointCount = 4;

        #endregion Fields

        #region Constructors

        protected StereoCalibrationForLargeObjectPresenter(EvraRenApplicationUiServices appServices,
                                                            IStereoCalibrationForLargeObjectView view)
            : base(appServices, view)
        {
            _viewFactory = appServices.ViewFactory;
        }

        #endregion Constructors

        #region Methods

        public MonoCameraCalibration LoadMonoCalibration(string calibrationFilePath)
        {
            // Requests a mono calibration and casts the result, so a calibration of another type
            // would raise InvalidCastException.
            return (MonoCameraCalibration)ProjectManager.LoadCameraCalibration(calibrationFilePath,
                CalibrationType.Mono, -1, null, false);
        }

        public void ModifyDetectionSettings()
        {
            using (var mdView = _viewFactory.CreateStandaloneWindow<IMarkerDetectorView>(View.Id))
            {
                // Settings change only when the dialog ends with Ok; the commit then persists the
                // new detection parameters.
                if (mdView.ShowModal() == EnhancedDialogResult.Ok)
                {
                    //Save parameters
                    SettingsLocator.Instance.GetSettings<ComputationSettings>().MarkerDetectionParameters =
                        mdView.ModalData;
                    SettingsLocator.Instance.CommitChangesInSettings<ComputationSettings>();
                }
            }
        }

        public StereoCameraCalibration GetStereoCalib(MonoCameraCalibration leftCamCalib,
                                                       MonoCameraCalibration rightCamCalib,
                                                       Point2<float>[] leftImagePoints,
                                                       Point2<float>[] rightImagePoints,
                                                       Point3<float>[] objectPoints)
        {
            if (leftImagePoints == null)
            {
                throw new ArgumentNullException(nameof(leftImagePoints));
            }

            if (rightImagePoints == null)
            {
                throw new ArgumentNullException(nameof(rightImagePoints));
            }
            // The three arrays must be index-aligned: entry i of each image array corresponds to
            // object point i.
            if (leftImagePoints.Length != objectPoints.Length)
            {
                throw new ArgumentException($"{nameof(leftImagePoints)}.Length must equal to {nameof(objectPoints)}.Length");
            }
            if (rightImagePoints.Length != objectPoints.Length)
            {
                throw new ArgumentException($"{nameof(rightImagePoints)}.Length must equal to {nameof(objectPoints)}.Length");
            }
            StereoCameraCalibration calibration = null;
            // Missing mono calibrations are reported as a warning and produce null rather than an
            // exception, so callers must handle a null result.
            if (leftCamCalib == null || rightCamCalib == null)
            {
                MessageReporter.ReportWarning(PresenterStrings.loadBothCalibrationsWarning, null);
                return null;
            }

            // E.g. three object points give the minimum-points warning and null.
            if (objectPoints.Length < _requiredPointCount)
            {
                MessageReporter.ReportWarning(PresenterStrings.stereoCalibFrom2MonoMinPointsWarning, null);
                return null;
            }

            // Assumes a stereo scene whose AOI 0 belongs to the left camera and AOI 1 to the
            // right.
            var scene = (StereoSceneStorage)SceneStorage;
            var aoiLeft = scene.CurrentAois[0];
            // Image points are relative to the AOI; adding its origin gives full-image
            // coordinates, e.g. (10, 5) in an AOI at (200, 100) becomes (210, 105).
            var leftImagePointsInCoords =
                leftImagePoints.Select(item => new Point2<float>(item.X + aoiLeft.X, item.Y + aoiLeft.Y)).ToArray();
            var aoiRight = scene.CurrentAois[1];
            var rightImagePointsInCoords =
                rightImagePoints.Select(item => new Point2<float>(item.X + aoiRight.X, item.Y + aoiRight.Y)).ToArray();

            calibration = new StereoCameraCalibration(leftCamCalib, rightCamCalib,
                leftImagePointsInCoords, rightImagePointsInCoords, objectPoints);

            return calibration;
        }

        public void ApplyStereoCalib(StereoCameraCalibration calibration)
        {
            var stereoStorage = (StereoSceneStorage)SceneStorage;

            // Replaces the scene's calibrations with this single one, which is why index 0 is
            // saved next.
            stereoStorage.SetCalibration(new CameraCalibration[] { calibration });

            string calibrationFilePath = stereoStorage.SaveCameraCalibrationIfAny(0);

            // Invariant-culture text of the same message; the fallback to an empty string keeps
            // string.Format from receiving a null format.
            string baseMsg = PresenterStrings.ResourceManager.GetString(
                nameof(PresenterStrings.stereoCameraCalibrationFileSaved),
                CultureInfo.InvariantCulture) ?? string.Empty;

            MessageReporter.ReportInfoSilent(
                string.Format(PresenterStrings.stereoCameraCalibrationFileSaved, calibrationFilePath),
                string.Format(baseMsg, calibrationFilePath));
        }

        public IReadOnlyList<NameCoordinatesPair> SpecifiyProbe3DPositions(
            IReadOnlyList<string> probeNames)
        {
            // With fewer than four names the dialog is never shown and null is returned.
            if (probeNames.Count < _requiredPointCount)
            {
                string msg = PresenterStrings.ResourceManager.GetString(
                    nameof(PresenterStrings.pointProbesMissingWarning), CultureInfo.InvariantCulture);
                MessageReporter.ReportWarning(PresenterStrings.pointProbesMissingWarning, msg);
                return null;
            }

            using (var probeInfoView = _viewFactory.CreateStandaloneWindow<IProbeCoordinatesView>(this.View.Id))
            {
                probeInfoView.AddPointProbes(probeNames);

                if (probeInfoView.ShowModal() == EnhancedDialogResult.Ok)
                {
                    // Keeps only entries whose name was requested and whose coordinates are valid,
                    // so the result can hold fewer entries than probeNames.
                    return probeInfoView.GetCoordinateData()
                        .Where(item => probeNames.Any(name => name == item.Name) && item.Coordinates.IsValid)
                        .ToArray();
                }
            }
            // Reached when the dialog ends with anything other than Ok.
            return null;
        }

        #endregion Methods
    }
}
