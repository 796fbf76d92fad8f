/*
 * Drives a mono scene's setup panel. On window open it takes the coordinate systems for the
 * selected plane from the mono storage, subscribes to the first system's property changes, the
 * plane-change event and the extensometer-calibration event, and pushes their current state to the
 * view; on close it disposes the calibration group and removes the same handlers. User actions
 * open modal coordinate-system or camera-calibration windows, load or clear extensometer and
 * thermal calibrations, and change the plane offset. On a plane change the subscription moves to
 * the new array's first element and all tracked properties are replayed so the view matches the
 * new plane.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using EvraRen.Domain.Computation;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Repository.Scenes;
using EvraRen.Domain.Testers;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Base.Services;
using EvraRen.Presenter.Panels.Views;
using EvraRen.Domain.Computation.Computers;
using EvraRen.Presenter.Properties;
using EvraRen.Presenter.Services;
using EvraRen.Presenter.Windows;
using EvraRen.Presenter.Windows.Views;
using EvraRen.Utilities;

namespace EvraRen.Presenter.Panels
{
    /// <summary>
    /// Only element 0 of the coordinate-system array is observed for events; the other elements are
    /// read only when computing calibration status or setting the distortion display.
    /// </summary>
    public class MonoSceneSetupPanelPresenter : CameraSingleViewSceneProjectPresenter<IMonoSceneSetupPanelView>
    {
        private readonly IViewFactory _viewFactory;
        /// <summary>
        /// Created once per presenter, handed to every camera-calibration window opened from this
        /// panel, and disposed when the panel window closes.
        /// </summary>
        private readonly DisposableArrayAdapter<LogicalCameraCalibrationGroup> _multiCalibrationGroup;
        /// <summary>
        /// Null until OnWindowOpen, then replaced whenever the selected plane changes; element 0 is
        /// indexed directly throughout, so the storage is expected to return at least one system.
        /// </summary>
        private CoordinateSystem2D[] _coordinateSystems;

        #region Initialization

        /// <summary>
        /// Only stores services; the scene storage is not touched until OnWindowOpen.
        /// </summary>
        protected MonoSceneSetupPanelPresenter(EvraRenApplicationUiServices appServices, IMonoSceneSetupPanelView view)
            : base(appServices, view)
        {
            _viewFactory = appServices.ViewFactory;
            _multiCalibrationGroup = new DisposableArrayAdapter<LogicalCameraCalibrationGroup>();
        }

        #endregion

        #region Event handlers

        protected override void OnWindowOpen()
        {
            base.OnWindowOpen();

            // Every entry point that needs the mono storage repeats this cast and throws
            // InvalidOperationException when the scene storage does not implement IMonoStorage.
            IMonoStorage monoStorage = SceneStorage as IMonoStorage;
            if (monoStorage == null)
            {
                throw new InvalidOperationException("Coordinates panel can only be assigned to a mono scene!");
            }

            _coordinateSystems = monoStorage.CoordinateSystemsForSelectedPlane;

            // Subscribing before the state push below means a property change raised during setup
            // still reaches the view.
            _coordinateSystems[0].PropertyChanged += PrimaryCoordinateSystem_PropertyChanged;
            monoStorage.CoordinateSystemSelectedPlaneChanged += PrimaryCoordinateSystem_SelectedPlaneChanged;
            SceneStorage.ExtensometerCalibrationChanged += SceneStorage_ExtensometerCalibrationChanged;

            View.SetPlaneOfsset(monoStorage.CoordinateSystemSelectedPlane);
            // Replays only calibration status and the distortion flag; the point coordinates are
            // pushed directly two lines below.
            UpdateAllCoordinateSystemStates();
            View.SetExtensometerCalibrationStatus(SceneStorage.ExtensometerCalibration != null);
            View.SetCoordinateSystem(_coordinateSystems[0]);
        }

        protected override void OnWindowClose()
        {
            IMonoStorage monoStorage = SceneStorage as IMonoStorage;
            if (monoStorage == null)
            {
                throw new InvalidOperationException("Coordinates panel can only be assigned to a mono scene!");
            }

            _multiCalibrationGroup.Dispose();

            // After a plane change the handler re-subscribed to the new element 0, so this removal
            // pairs with the current subscription, not necessarily the one made at open.
            _coordinateSystems[0].PropertyChanged -= PrimaryCoordinateSystem_PropertyChanged;
            monoStorage.CoordinateSystemSelectedPlaneChanged -= PrimaryCoordinateSystem_SelectedPlaneChanged;
            SceneStorage.ExtensometerCalibrationChanged -= SceneStorage_ExtensometerCalibrationChanged;

            base.OnWindowClose();
        }

        #endregion

        #region Business logic

        public bool DistortionsShown
        {
            // Write-only; applies the flag to every system of the current plane, not only the
            // observed one.
            set => _coordinateSystems.ForEach(item => item.DistortionsMapShown = value);
        }

        public void DefineCoordinateSystem()
        {
            // In measurement projects an active extensometer calibration blocks redefining the
            // coordinate system, and the user must unload it first.
            if (ProjectStorage.ProjectType == ProjectType.Measurement && SceneStorage.ExtensometerCalibration != null)
            {
                MessageReporter.ReportWarning(string.Format(PresenterStrings.calibrationActiveWarning, PresenterStrings.coordinateSystemStr), null);
                return;
            }

            // A false return from either check ends the action without opening a window.
            if (!ShowReferenceFramesIfPossible())
                return;

            // Asking for grid parameters is specific to the coordinate-system path; the
            // camera-calibration path skips it.
            if (!ProjectManager.AskForCalibrationGridParameters(windowId: View.Id))
                return;

            // The using block disposes the window once the modal dialog returns.
            using (ICoordinateSystemView view =
                    _viewFactory.CreateWindow<ICoordinateSystemView>(View.Id))
            {
                view.ShowModal();
            }
        }

        public void DefineCameraCalibration()
        {
            // Same extensometer gate as DefineCoordinateSystem, differing only in the name
            // inserted into the warning.
            if (ProjectStorage.ProjectType == ProjectType.Measurement && SceneStorage.ExtensometerCalibration != null)
            {
                MessageReporter.ReportWarning(string.Format(PresenterStrings.calibrationActiveWarning, PresenterStrings.cameraCalibrationStr), null);
                return;
            }

            if (!ShowReferenceFramesIfPossible())
                return;

            using (ICameraCalibrationView view = _viewFactory.CreateWindow<ICameraCalibrationView>(View.Id))
            {
                // Passing the shared group lets successive calibration windows opened during one
                // panel session work on the same group.
                view.MultiCalibrationGroup = _multiCalibrationGroup;
                view.ShowModal();
            }
        }

        public void LoadExtensometerCalibrationFile(string filePath)
        {
            bool accepted;

            try
            {
                // Three outcomes: an exception reports an error, true reports silent info, false
                // falls through to the wrong-axis warning at the end.
                accepted = SceneStorage.LoadExtensometerCalibration(filePath);
            }
            catch (Exception exc)
            {
                // Each report gets the localized text and the invariant-culture text of the same
                // resource; the ?? string.Empty keeps string.Format from receiving a null format
                // when the key is absent.
                MessageReporter.ReportError(
                    string.Format(PresenterStrings.failedToLoadExtensometerCalibrationError, filePath),
                    string.Format(PresenterStrings.ResourceManager.GetString("failedToLoadExtensometerCalibrationError", CultureInfo.InvariantCulture) ?? string.Empty, filePath),
                    exc);
                return;
            }

            if (accepted)
            {
                MessageReporter.ReportInfoSilent(
                    string.Format(PresenterStrings.extensometerCalibrationLoadedInfo, filePath),
                    string.Format(PresenterStrings.ResourceManager.GetString("extensometerCalibrationLoadedInfo", CultureInfo.InvariantCulture) ?? string.Empty, filePath));
                return;
            }

            MessageReporter.ReportWarning(
                string.Format(PresenterStrings.extensometerCalibrationWrongAxisWarning, filePath),
                string.Format(PresenterStrings.ResourceManager.GetString("extensometerCalibrationWrongAxisWarning", CultureInfo.InvariantCulture) ?? string.Empty, filePath));
        }

        public void UnloadExtensometerCalibration()
        {
            // Only an explicit No stops the clear; any other dialog result goes on to clear the
            // calibration.
            if (MessageReporter.AskYesNoQuestion(PresenterStrings.unloadCalibrationQuestion).Result == EnhancedDialogResult.No)
            {
                return;
            }

            SceneStorage.ClearExtensometerCalibration();
        }

        public void LoadThermalCalibrationFile(string filePath)
        {
            // Requires the concrete MonoSceneStorageBase, a stricter check than the IMonoStorage
            // cast used elsewhere.
            MonoSceneStorageBase sceneStorage = SceneStorage as MonoSceneStorageBase;
            if (sceneStorage == null)
            {
                throw new InvalidOperationException("Thermal calibration is currently applicable only to mono scenes!");
            }

            try
            {
                // The property is assigned only after deserialization succeeds, so a failing file
                // leaves the previous thermal calibration in place.
                sceneStorage.ThermalCalibration = ObjectSerializer<ThermalCalibration>.DeserializeFromFile(filePath, verboseLogging: false);
            }
            catch (Exception e)
            {
                MessageReporter.ReportError(
                    string.Format(PresenterStrings.failedToLoadThermalCalibrationError, filePath),
                    string.Format(PresenterStrings.ResourceManager.GetString("failedToLoadThermalCalibrationError", CultureInfo.InvariantCulture) ?? string.Empty, filePath),
                    e);
                return;
            }

            MessageReporter.ReportInfoSilent(
                    string.Format(PresenterStrings.thermalCalibrationLoadedInfo, filePath),
                    string.Format(PresenterStrings.ResourceManager.GetString("thermalCalibrationLoadedInfo", CultureInfo.InvariantCulture) ?? string.Empty, filePath));
        }

        private void UpdateAllCoordinateSystemStates()
        {
            PrimaryCoordinateSystem_PropertyChanged(_coordinateSystems[0], CoordinateSystem2DPropertyName.CameraCalibration);
            PrimaryCoordinateSystem_PropertyChanged(_coordinateSystems[0], CoordinateSystem2DPropertyName.DistortionsMapShown);
        }

        private void PrimaryCoordinateSystem_PropertyChanged(object sender, CoordinateSystem2DPropertyName name)
        {
            switch (name)
            {
                case CoordinateSystem2DPropertyName.CameraCalibration:
                    // The first flag is true only when every system on the plane has a
                    // calibration; the active flag comes from element 0 alone.
                    View.SetCameraCalibrationStatus(_coordinateSystems.All(item => item.CameraCalibration != null), _coordinateSystems[0].CameraCalibrationActive);
                    break;
                case CoordinateSystem2DPropertyName.DistortionsMapShown:
                    View.DistortionsMapShown = _coordinateSystems[0].DistortionsMapShown;
                    break;
                case CoordinateSystem2DPropertyName.PointCoordinates:
                    View.SetCoordinateSystem(_coordinateSystems[0]);
                    break;
                case CoordinateSystem2DPropertyName.PositionLocked:
                    // Casts the sender, so callers must pass a CoordinateSystem2D; every call in
                    // this class passes element 0.
                    View.SetDistanceEnabled(!((CoordinateSystem2D)sender).PositionLocked);
                    break;
                // Any other property name leaves the view unchanged.
                default: 
                    return;
            }
        }

        private void PrimaryCoordinateSystem_SelectedPlaneChanged(object sender, CoordinateSystemsSelectedPlaneChangedAttributes attrs)
        {
            ISceneStorage sceneStorage = SceneStorage;

            IMonoStorage monoStorage = sceneStorage as IMonoStorage;
            if (monoStorage == null)
            {
                throw new InvalidOperationException("Coordinates panel can only be assigned to a mono scene!");
            }

            // Detaching from the old element first keeps changes on the previous plane's system
            // from updating the view after the switch.
            _coordinateSystems[0].PropertyChanged -= PrimaryCoordinateSystem_PropertyChanged;
            _coordinateSystems = monoStorage.CoordinateSystemsForSelectedPlane;
            _coordinateSystems[0].PropertyChanged += PrimaryCoordinateSystem_PropertyChanged;

            // Only the offset update goes through RunOnUiThread; the replayed property updates
            // below call the view directly.
            View.RunOnUiThread(() => View.SetPlaneOfsset(monoStorage.CoordinateSystemSelectedPlane));
            // Replays all four tracked properties, unlike UpdateAllCoordinateSystemStates, because
            // the coordinates and lock state can also differ on the new plane.
            PrimaryCoordinateSystem_PropertyChanged(_coordinateSystems[0], CoordinateSystem2DPropertyName.CameraCalibration);
            PrimaryCoordinateSystem_PropertyChanged(_coordinateSystems[0], CoordinateSystem2DPropertyName.DistortionsMapShown);
            PrimaryCoordinateSystem_PropertyChanged(_coordinateSystems[0], CoordinateSystem2DPropertyName.PointCoordinates);
            PrimaryCoordinateSystem_PropertyChanged(_coordinateSystems[0], CoordinateSystem2DPropertyName.PositionLocked);
        }

        private void SceneStorage_ExtensometerCalibrationChanged(object sender, EventArgs e)
        {
            // Any change event simply re-reads the storage, so load and clear share one path.
            View.SetExtensometerCalibrationStatus(SceneStorage.ExtensometerCalibration != null);
        }

        public void PlaneOffsetChange(double planeOffset)
        {
            IMonoStorage monoStorage = SceneStorage as IMonoStorage;

            if (monoStorage == null)
            {
                throw new InvalidOperationException("Coordinates panel can only be assigned to a mono scene!");
            }

            // Exact double equality: if the view reports 2.0 while the plane is already 2.0, the
            // storage setter and its plane-change event are skipped.
            if (planeOffset == monoStorage.CoordinateSystemSelectedPlane)
                return;

            try
            {
                // If the setter throws, the message is shown as a warning and the view is reset to
                // the storage's plane, e.g. a rejected 5.0 snaps back to the current 2.0.
                monoStorage.CoordinateSystemSelectedPlane = planeOffset;
            }
            catch (Exception exc)
            {
                MessageReporter.ReportWarning(exc.Message, null);
                View.SetPlaneOfsset(monoStorage.CoordinateSystemSelectedPlane);
            }
        }

        #endregion
    }
}
