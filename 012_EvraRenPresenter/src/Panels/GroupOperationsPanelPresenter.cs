using EvraRen.Domain.Computation;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Repository.Scenes;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Base.Services;
using EvraRen.Presenter.Dialogs.Views;
using EvraRen.Presenter.Panels.Views;
using EvraRen.Presenter.Properties;
using EvraRen.Presenter.Services;
using System;
using System.Linq;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Presenter.Panels
{
    /// <summary>
    /// This class implements the presenter for the operations panel. 
    /// </summary>
    public class GroupOperationsPanelPresenter : CameraSingleViewSceneProjectPresenter<IGroupOperationsPanelView>
    {
        #region Fields

        /// <summary>
        /// Reference to the UI factory.
        /// </summary>
        private readonly IViewFactory _viewFactory;

        /// <summary>
        /// Reference to the computation settings.
        /// </summary>
        private ComputationSettings _computationSettings;

        /// <summary>
        /// Reference to reference data in pixel space.
        /// </summary>
        private ReferenceTrackedData _refDataPx;

        #endregion

        #region Constructor

        /// <summary>
        /// Constuctor.
        /// </summary>
        protected GroupOperationsPanelPresenter(EvraRenApplicationUiServices appServices, IGroupOperationsPanelView view) : base(appServices, view)
        {
            // The factory is kept for the lifetime of the presenter, while settings and reference
            // data are only valid between window open and close.
            _viewFactory = appServices.ViewFactory;
        }


        #endregion

        #region Methods

        /// <summary>
        /// Called when this view window is opened.
        /// </summary>
        /// <remarks>
        /// This is an ideal place to subscribe to events in the model.
        /// </remarks>
        protected override void OnWindowOpen()
        {
            // Call base
            base.OnWindowOpen();

            // Cache reference to the computation settings and reference data
            _computationSettings = SettingsLocator.Instance.GetSettings<ComputationSettings>();
            // Reference data of this view's own camera. Pairing, area lookup, marker detection and
            // clearing act on it, while grouping and coordinate definition go through every camera
            // in the scene.
            _refDataPx = CameraStorage.ReferenceData;

            // Update whenever reference data changes
            _refDataPx.PropertyChanged += RefDataPx_PropertyChanged;

            // Update the UI to match the model
            View.SetPairingActiveInUi(_refDataPx.IsProbePairingActive);
        }

        /// <summary>
        /// Called when this view is is about to close.
        /// </summary>
        /// <remarks>
        /// This is an ideal place to unsubscribe from events in the model.
        /// </remarks>
        protected override void OnWindowClose()
        {
            // Reset computation settings
            _computationSettings = null;

            // Stop receiving reference data updates
            _refDataPx.PropertyChanged -= RefDataPx_PropertyChanged;
            // Cleared after unsubscribing, so any call that reaches the members using this field
            // after closing fails instead of touching stale data.
            _refDataPx = null;

            // Call base
            base.OnWindowClose();
        }

        /// <summary>
        /// Sets the 3D coordinate system based on probes and their coordinates.
        /// </summary>
        private void Define3DCoordinateSystem(NameCoordinatesPair[] validCoordinateData)
        {
            // Keep only names that every camera holds a probe for
            validCoordinateData = validCoordinateData.Where(data => SceneStorage.CameraStorages.All(storage => storage.ReferenceData.GetPointProbes().Any(item => item.Name == data.Name))).ToArray();

            // Check if we have enough valid points
            if (validCoordinateData.Length < 4)
            {
                // The title is read in the invariant culture while the message uses the current UI
                // culture, so the two strings can differ in language.
                string title = PresenterStrings.ResourceManager.GetString("notEnoughDataWarning", System.Globalization.CultureInfo.InvariantCulture);
                MessageReporter.ReportWarning(PresenterStrings.notEnoughDataWarning, title);
                return;
            }

            // Order validCoordinate data by name (to be consistent with uncalibrated test data)
            NameCoordinatesPair[] validCoordinateDataOrdered = validCoordinateData.OrderBy(item => item.Name).ToArray();

            // Find the probes that correspond to the names and sort by names
            ReferencePointProbe[] probeDataPxCam0 = SceneStorage.CameraStorages[0].ReferenceData.GetPointProbes().Where(item => validCoordinateData.Any(data => data.Name == item.Name)).OrderBy(item => item.Name).ToArray();
            // Both cameras' probe lists are filtered and ordered by name, so element i of each
            // array pairs with element i of the ordered names and coordinates. Names missing from
            // either camera were dropped above, so the pairing holds.
            ReferencePointProbe[] probeDataPxCam1 = SceneStorage.CameraStorages[1].ReferenceData.GetPointProbes().Where(item => validCoordinateData.Any(data => data.Name == item.Name)).OrderBy(item => item.Name).ToArray();

            // Define the coordinate system
            ((StereoSceneStorage) SceneStorage).DefineCoordinateSystemByPoints(
                validCoordinateDataOrdered.Select(item => item.Name).ToArray(),
                validCoordinateDataOrdered.Select(item => item.Coordinates).ToArray(),
                probeDataPxCam0.Select(item => item.Position).ToArray(),
                probeDataPxCam1.Select(item => item.Position).ToArray());

            // Remove the probes
            foreach (NameCoordinatesPair data in validCoordinateData)
            {
                // Removal happens only after the coordinate system is defined, because the probe
                // positions are read from reference data above. Each probe is looked up by name
                // again, since removing one can shift the indices of the rest.
                int index = CameraStorage.ReferenceData.GetPrimitiveIndexFromName(PrimitiveType.PointProbe, data.Name);
                CameraStorage.ReferenceData.RemovePrimitive(PrimitiveType.PointProbe, index);
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Called when a reference data property changes.
        /// </summary>
        private void RefDataPx_PropertyChanged(object sender, ReferenceTrackedDataPropertyName name)
        {
            // Only the pairing flag is mirrored to the UI; other property changes are ignored
            // here.
            switch (name)
            {
                case ReferenceTrackedDataPropertyName.ProbePairingActive:
                    View.SetPairingActiveInUi(_refDataPx.IsProbePairingActive);
                    break;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Returns true when canvas is empty.
        /// </summary>
        public bool IsCanvasEmpty => _refDataPx.IsEmpty;

        #endregion

        #region Methods

        /// <summary>
        /// Activates or deactivates bead pairing.
        /// </summary>
        /// <param name="value">Value to set.</param>
        public bool SetPairingActive(bool value)
        {
            // Focus proper tab
            if (!ShowReferenceFramesIfPossible()) return false;

            // Toggle
            _refDataPx.IsProbePairingActive = value;
            // Returns false when the reference frames could not be shown, and then the pairing
            // flag is left unchanged.
            return true;
        }

        /// <summary>
        /// Checks if adding a line will exceed license limits.
        /// </summary>
        public bool LineProbeLicenseLimitExceed()
        {
            // The license warning is shown here, so callers only need the returned flag to cancel
            // adding a line.
            bool isLimitExceeded = _refDataPx.WillAddingAPrimitiveExceedLicensingLimits(PrimitiveType.LineProbe);
            if(isLimitExceeded)
                MessageReporter.ReportWarning(PresenterStrings.licensePolicyWarning, null);

            return isLimitExceeded;
        }

        /// <summary>
        /// Groups all point probes to one group.
        /// </summary>
        public void GroupAllPointProbesAsAverage()
        {
            // Focus proper tab
            if (!ShowReferenceFramesIfPossible()) return;

            // Group probes
            bool[] areProbesGrouped = SceneStorage.CameraStorages.Select(item => item.ReferenceData.GroupingModifier.GroupProbesToPointGroup()).ToArray();
            // A warning is shown only when grouping failed in every camera. Success in at least
            // one camera counts as success.
            if (areProbesGrouped.All(item => !item))
                MessageReporter.ReportWarning(PresenterStrings.failedToGroupProbesWarning, null);
        }

        /// <summary>
        /// Groups all point probes to one area based on the given parameters.
        /// </summary>
        public void GroupAllPointProbesAsArea(PrimitiveType areaType)
        {
            if (!ShowReferenceFramesIfPossible()) return;
            // An index of -1 asks for the existing area of this type rather than a numbered one.
            var fixedArea = _refDataPx.FindPrimitiveByTypeIndex(areaType, -1) as ReferencePolygonalArea;

            // The question is asked only when an area of this type exists and its grid points were
            // not set by the user. Answering No leaves every camera untouched. When the grid
            // points are user defined, grouping goes ahead without asking.
            if (fixedArea is not null
                && !fixedArea.UserDefinedGridPoints
                && MessageReporter.AskYesNoQuestion(PresenterStrings.clearAreaQuestion, false).Result == EnhancedDialogResult.No)
                return;

            // Group probe
            bool[] areProbesGrouped = SceneStorage.CameraStorages.Select(item => item.ReferenceData.GroupingModifier.GroupProbesToArea(areaType)).ToArray();
            // As with averaging, a warning appears only when no camera grouped any probes.
            if (areProbesGrouped.All(item => !item))
                MessageReporter.ReportWarning(PresenterStrings.failedToGroupProbesWarning, null);
        }

        /// <summary>
        /// Detects markers in all point probes.
        /// </summary>
        public void DetectMarkers()
        {
            // Focus proper tab
            if (!ShowReferenceFramesIfPossible()) return;

            // Run with blocking
            MessageReporter.RunBlockingWithReporting(() =>
            {
                // Detect the markers
                int numDetected = _refDataPx.GroupingModifier.DetectMarkers();

                // Get ui marker detected message
                var infoMessage = PresenterStrings.ResourceManager.GetString("markersDetectedInfo", System.Globalization.CultureInfo.InvariantCulture) ?? string.Empty;

                // Report the number of detected markers
                MessageReporter.ReportInfoSilent(
                    string.Format(PresenterStrings.markersDetectedInfo, numDetected, this.View.Id.SceneGroupIndex),
                    string.Format(infoMessage, numDetected, this.View.Id.SceneGroupIndex));
            }, null);
        }

        /// <summary>
        /// Displays modal dialog using which the user can change the way in which probe markers
        /// are detected.
        /// </summary>
        public void ModifyDetectionSettings()
        {
            // Create and show dialog
            using (var dlg = _viewFactory.CreateWindow<IMarkerDetectorView>(View.Id))
            {
                // Only apply changes if dialog window accepted
                if (dlg.ShowModal() == EnhancedDialogResult.Ok)
                {
                    // Transfer data places references
                    _computationSettings.MarkerDetectionParameters = dlg.ModalData;

                    // Save settings
                    SettingsLocator.Instance.CommitChangesInSettings<ComputationSettings>();
                }
            }
        }

        /// <summary>
        /// Displays a modal dialog where probe coordinates can be specified to define
        /// a local coordinate system.
        /// </summary>
        public void SpecifyProbeCoordinates()
        {
            // This functionality depends on the camera calibration of the scene, and it is
            // therefore only available in stereo mode
            if (!(SceneStorage is StereoSceneStorage stereoSceneStorage))
                throw new InvalidOperationException("This functionality is only available in stereo!");

            // Make sure that a calibration object has been loaded
            if (stereoSceneStorage.CameraCalibration == null)
            {
                // The second argument is the resource read in the invariant culture, used in the
                // same title-like position as in the other warnings.
                var missingCalibrationMessage = PresenterStrings.ResourceManager.GetString("stereoCalibrationMissingWarning", System.Globalization.CultureInfo.InvariantCulture);
                MessageReporter.ReportWarning(PresenterStrings.stereoCalibrationMissingWarning, missingCalibrationMessage);
                return;
            }

            // Make sure we're not using a custom 3D coordinate system
            CoordinateSystem3D coordinateSystem = stereoSceneStorage.CoordinateSystem.Value;
            if (coordinateSystem.IsDefinedByCustomPoints)
            {
                // A system built from custom points is switched off before new probe coordinates
                // are entered. It stays off even if the dialog is later cancelled or there are too
                // few probes.
                coordinateSystem.IsEnabled = false;
            }

            // Check if there's at least four probes
            var pointProbes = SceneStorage.CameraStorages[0].ReferenceData.GetPointProbes();
            // Point probes are read from camera 0 only. Their names are offered in the dialog and
            // used to match probes in both cameras.
            if (pointProbes.Length < 4)
            {
                // The same invariant-culture title is used as in the calibration check above. At
                // least four probes are needed, matching the minimum checked in
                // Define3DCoordinateSystem.
                var missingCalibrationMessage = PresenterStrings.ResourceManager.GetString("pointProbesMissingWarning", System.Globalization.CultureInfo.InvariantCulture);
                MessageReporter.ReportWarning(PresenterStrings.pointProbesMissingWarning, missingCalibrationMessage);
                return;
            }

            // Create and show dialog
            using (var dlg = _viewFactory.CreateWindow<IProbeCoordinatesView>(View.Id))
            {
                // Get point names
                var probeNames = pointProbes.Select(p => p.Name).ToArray();

                // Add icon with name -> 'probe name:' to a dialog for each probe
                dlg.AddPointProbes(probeNames);  //It will be taken from 0 channel of the camera

                // Only apply changes if dialog window accepted
                if (dlg.ShowModal() == EnhancedDialogResult.Ok)
                {
                    // Get coordinate data that is both valid and matches the shown probes
                    var validCoordinateData = dlg.GetCoordinateData()
                        .Where(item => probeNames.Any(name => name == item.Name) && item.Coordinates.IsValid).ToArray();
                    
                    // An accepted dialog with fewer than four valid entries ends in a warning
                    // inside Define3DCoordinateSystem, and nothing is changed.
                    Define3DCoordinateSystem(validCoordinateData);
                }
            }
        }

        /// <summary>
        /// Clears away all reference primitives in a scene.
        /// </summary>
        public void ClearAllPrimitives()
        {
            // Focus proper tab
            if (!ShowReferenceFramesIfPossible()) return;

            // Get session settings
            var sysSettings = SettingsLocator.Instance.GetSettings<SystemSettings>();

            // Remove everything
            if (!_refDataPx.IsEmpty && MessageReporter.ShowYesNoDialogIfNecessary(
                    PresenterStrings.clearAllQuestion, sysSettings.DebuggingParameters,
                    x => x.DoNotShowClearAllDialog))
                _refDataPx.RemoveEverything();
        }
        #endregion
    }
}
