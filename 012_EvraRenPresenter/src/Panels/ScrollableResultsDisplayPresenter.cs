using System;
using System.Collections.Generic;
using System.Linq;
using EvraRen.Domain.Computation;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.IO;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Repository.Scenes;
using EvraRen.Domain.Workflow;
using EvraRen.Presenter.Base.Services;
using EvraRen.Presenter.Base.Services.IO;
using EvraRen.Presenter.Dialogs.Views;
using EvraRen.Presenter.Panels.Views;
using EvraRen.Presenter.Services;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Presenter.Panels
{
    /// <summary>
    /// A presenter of the panel that contains the main user interface for displaying the snapshot tab.
    /// </summary>
    public class ScrollableResultsDisplayPresenter : MasterViewProjectLifetimeAwarePresenter<IScrollableResultsDisplayView>
    {
        private readonly IIoServiceStorage _ioServiceManager;
        private readonly IViewFactory _viewFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScrollableResultsDisplayPresenter"/> class.
        /// </summary>
        /// <param name="appServices">The application services.</param>
        /// <param name="view">Reference to the view controlled by the presenter.</param>
        protected ScrollableResultsDisplayPresenter(EvraRenApplicationUiServices appServices, IScrollableResultsDisplayView view)
            : base(appServices, view)
        {
            _ioServiceManager = appServices.IoServiceManager;
            _viewFactory = appServices.ViewFactory;
        }

        protected override void OnWindowOpen()
        {
            base.OnWindowOpen();

            // Refresh the associated services whenever a service is deleted.
            _ioServiceManager.ServiceDeleted += IoServiceManager_ServiceDeleted;
        }

        protected override void OnWindowClose()
        {
            // Detached here to match the subscription in OnWindowOpen, so a closed window no
            // longer receives service deletions.
            _ioServiceManager.ServiceDeleted -= IoServiceManager_ServiceDeleted;
            
            base.OnWindowClose();
        }

        protected override void OnProjectOpened()
        {
            // Subscribe to events that indicate a calibration change.
            var sceneStorages = ProjectStorageOrNull.SceneStorages.OfType<MonoSceneStorage>();
            foreach (var sceneStorage in sceneStorages)
            {
                // Only the first coordinate system of the selected plane is watched; when the
                // selected plane changes, the handler below moves this subscription to the new
                // plane's first system.
                sceneStorage.CoordinateSystemsForSelectedPlane[0].PropertyChanged += CoordinateSystem_PropertyChanged;
                sceneStorage.CoordinateSystemSelectedPlaneChanged += CoordinateSystem_SelectedPlaneChanged;
            }

            ShownFramesManagerOrNull.ShownFrames += ShownFramesManager_ShownFrames;
        }

        protected override void OnProjectClosing()
        {
            var sceneStorages = ProjectStorageOrNull.SceneStorages.OfType<MonoSceneStorage>();
            foreach (var sceneStorage in sceneStorages)
            {
                // This must undo exactly what OnProjectOpened attached, so it indexes [0] of the
                // currently selected plane; that stays matched only because the plane-changed
                // handler keeps the subscription on the current plane.
                sceneStorage.CoordinateSystemsForSelectedPlane[0].PropertyChanged -= CoordinateSystem_PropertyChanged;
                sceneStorage.CoordinateSystemSelectedPlaneChanged -= CoordinateSystem_SelectedPlaneChanged;
            }

            ShownFramesManagerOrNull.ShownFrames -= ShownFramesManager_ShownFrames;
        }

        protected override void OnTestStateChanging(object sender, TestStateEventArgs e)
        {
            base.OnTestStateChanging(sender, e);

            switch (e.TestState)
            {
                // Buttons are disabled while the test starts up; OnTestStateChanged turns them
                // back on when the test or recomputation has stopped.
                case DomainTestState.TestStarting:
                case DomainTestState.RecomputeStarting:
                    MasterView.SetButtonsEnabled(false);
                    break;
            }
        }

        protected override void OnTestStateChanged(object sender, TestStateEventArgs e)
        {
            base.OnTestStateChanged(sender, e);

            switch (e.TestState)
            {
                case DomainTestState.TestStopped:
                case DomainTestState.RecomputeStopped:
                    MasterView.SetButtonsEnabled(true);
                    break;
            }
        }

        /// <summary>
        /// A list with the available I/O services.
        /// </summary>
        public IReadOnlyList<IService> IoServices => _ioServiceManager.Services;

        /// <summary>
        /// A value indicating whether some test recording or loaded data recomputation is currently running.
        /// </summary>
        public bool IsRecordingRunning
        {
            get
            {
                // With no test manager, nothing can be running, so this reports false instead of
                // dereferencing null.
                if (TestManagerOrNull == null)
                    return false;

                return TestManagerOrNull.LiveTestRunning || TestManagerOrNull.RecomputationRunning;
            }
        }

        /// <summary>
        /// Gets a list of the associated services with the given series name.
        /// </summary>
        /// <param name="seriesName">The series name to get the associated services with.</param>
        /// <returns>A list of the names of the services associated with the given series name.</returns>
        public string[] GetAssociatedServiceNames(string seriesName)
        {
            // With no project open there is no settings context to search, so an empty array is
            // returned, never null.
            if (!IsProjectOpen)
                return new string[0];

            var associatedServiceNames = new List<string>();
            var serviceIds = SettingsLocator.Instance.GetSettings<HiddenSettings>().IoServiceOutputValuesStorage.GetAssociatedServiceId(seriesName);

            // Find all the services that are associated with the given series (name).
            foreach (var service in IoServices)
            {
                // A service matches if its Id is anywhere in the associated id list; result order
                // follows IoServices, not the id list.
                var idIsPresent = serviceIds.Any(item => item == service.Id);
                if (idIsPresent)
                    associatedServiceNames.Add(service.Description);
            }

            return associatedServiceNames.ToArray();
        }

        /// <summary>
        /// Calculates and gets graph data from the available reference data.
        /// </summary>
        /// <returns>Graph data structures.</returns>
        public GraphDataUnitBase[] GetAvailableGraphData()
        {
            var graphData = ProjectStorageOrNull.GetReferenceGraphData(ExternalDataBackstopType.None);

            return graphData.GetAllEnabledGraphDataUnits().ToArray();
        }

        /// <summary>
        /// Updates the type converter used on property grids that shows the available measured values
        /// with the given series identifiers.
        /// </summary>
        public void UpdateAvailableOutputValues()
        {
            // An empty identifier goes first so the property grid always offers a "no series"
            // choice, even when no graph data is available.
            var seriesIdentifiers = new List<GraphDataSeriesIdentifier>
            {
                new GraphDataSeriesIdentifier()
            };

            seriesIdentifiers.AddRange(GetAvailableGraphData().Select(item => item.SeriesIdentifier).ToArray());

            SeriesIdentifierTypeConverter.UpdateAvailableSeries(seriesIdentifiers);
        }

        /// <summary>
        /// Shows a dialog that allows modification of graph viewer settings related to the output mapping functionality.
        /// </summary>
        /// <param name="graphData">Data to get series info from.</param>
        /// <param name="alarmStorage">Alarm storage that may be referenced.</param>
        public void ShowGraphDataSettingsDialog(IReadOnlyCollection<GraphDataUnitBase> graphData, GraphDataVisualAlarmStorage alarmStorage)
        {
            var hiddenSettings = SettingsLocator.Instance.GetSettings<HiddenSettings>();
            using (var dialog = _viewFactory.CreateWindow<IGraphDataSettingsView>(MasterView.Id))
            {
                dialog.InitializeUi(IoServices, hiddenSettings.IoServiceOutputValuesStorage, graphData, alarmStorage);
                dialog.ShowModal();
            }
        }

        /// <summary>
        /// Sets the available services on the service overview button.
        /// </summary>
        /// <remarks>Should also be called after changing the names of the I/O services.</remarks>
        private void RefreshAssociatedServices()
        {
            // Without an open project there is no reference data to show, so the refresh does
            // nothing.
            if (IsProjectOpen)
                MasterView.RefreshAssociatedServices(ProjectStorageOrNull.GetReferenceGraphData(ExternalDataBackstopType.None));
        }

        private void CoordinateSystem_PropertyChanged(object sender, CoordinateSystem2DPropertyName name)
        {
            // Update graph data when the points that scale pixels to millimetres change.
            if (name == CoordinateSystem2DPropertyName.PointCoordinates &&
                !ProjectStorageOrNull.ReferenceDataLocked)
            {
                MasterView.SetDisplayedData(ProjectStorageOrNull.GetReferenceGraphData(ExternalDataBackstopType.None), false);
            }
        }

        private void CoordinateSystem_SelectedPlaneChanged(object sender, CoordinateSystemsSelectedPlaneChangedAttributes attrs)
        {
            // Detach from the old plane before attaching to the new one, so one project never
            // holds two live subscriptions that would refresh the display twice.
            attrs.oldValue.CoordinateSystems[0].PropertyChanged -= CoordinateSystem_PropertyChanged;
            attrs.newValue.CoordinateSystems[0].PropertyChanged += CoordinateSystem_PropertyChanged;
            // The new plane can carry a different pixel-to-millimetre conversion, so the reference
            // data is recomputed and shown at once instead of waiting for a property change.
            MasterView.SetDisplayedData(ProjectStorageOrNull.GetReferenceGraphData(ExternalDataBackstopType.None), false);
        }

        private void ShownFramesManager_ShownFrames(object sender, ShownFramesEventArgs e)
        {
            switch (e.EventType)
            {
                case ShownFramesEventType.SeekPerformed:
                    // The reference frame counts as "reference shown" only while reference data is
                    // unlocked; with it locked, that frame is read like any other frame through
                    // GetGraphData.
                    var referenceShown = e.FrameIndexOrNegative == ProjectStorageOrNull.ReferenceFrameIndexOrNegative && !ProjectStorageOrNull.ReferenceDataLocked;
                    // A negative index means no frame is selected, so reference data is shown
                    // instead of asking for graph data at a negative index.
                    var nothingShown = e.FrameIndexOrNegative < 0;
                    if (referenceShown || nothingShown)
                    {
                        MasterView.SetDisplayedData(ProjectStorageOrNull.GetReferenceGraphData(ExternalDataBackstopType.None), false);
                    }
                    else
                    {
                        MasterView.SetDisplayedData(ProjectStorageOrNull.GetGraphData(e.FrameIndexOrNegative, ExternalDataBackstopType.None), false);
                    }
                    break;

                case ShownFramesEventType.FrameDataComputed:
                    // Once the current frame finishes computing, its data is fetched again so the
                    // panel shows the finished values rather than the state at selection time.
                    MasterView.SetDisplayedData(ProjectStorageOrNull.GetGraphData(e.FrameIndexOrNegative, ExternalDataBackstopType.None), false);
                    break;
            }
        }

        private void IoServiceManager_ServiceDeleted(object sender, EventArgs e)
        {
            RefreshAssociatedServices();
        }
    }
}
