/*
 * Feeds graph data from one scene storage to a results view, and finds which I/O services are tied
 * to a named data series. When a project opens, it picks the scene storage by the view's scene
 * group index. It then subscribes to the first camera storage's reference data and to shown-frame
 * notifications, and shows the reference graph data at once. After that, a reference data change
 * shows the reference graph data again, and each computed frame replaces it with that frame's
 * graph data. Closing the project removes both subscriptions, clears the view and drops the cached
 * storages, so the handlers only work between open and close.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using EvraRen.Domain.DataTypes.IO;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.Workflow;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Repository.Scenes;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Base.Properties;
using EvraRen.Presenter.Base.Services;
using EvraRen.Presenter.Base.Services.IO;
using EvraRen.Presenter.LiteView.Panels.Views;
using EvraRen.Utilities.DomainTools;
using EvraRen.Domain.DataTypes;
using LiteView = EvraRen.Presenter.LiteView;
using EvraRen.Presenter.LiteView.Services;


namespace EvraRen.Presenter.LiteView.Panels
{
    public class LiteResultsDisplayPresenter :
        Presenter<ILiteResultsDisplayView>
    {
        protected LiteResultsDisplayPresenter(LiteViewApplicationUiServices appServices,
                                              ILiteResultsDisplayView view)
            : base(appServices, view)
        {
            // The I/O service storage is kept for the whole life of the presenter, unlike the
            // project-bound fields, which are reset on every close.
            _ioServiceManager = appServices.IoServiceManager;
        }

        protected override void OnProjectOpened()
        {
            // The base class stores ProjectServices before it calls this hook, so a null here
            // means the hook was called outside a project open.
            if (ProjectServices == null || ProjectStorage == null)
            {
                throw new InvalidOperationException("Project must be open.");
            }

            ProjectServices.ShownFramesManager.ShownFrames += ShownFramesManager_ShownFrames;
    
            // The view's id chooses the scene group. A project accepted by
            // LiteViewUiProjectManager has exactly one scene storage, so there only index 0
            // exists.
            int sceneGroupIndex = View.Id.SceneGroupIndex;
            _sceneStorage = ProjectStorage.SceneStorages[sceneGroupIndex];
            // Only the first camera storage's reference data is watched, so reference changes on
            // other cameras don't refresh this panel.
            _refDataPx = _sceneStorage.CameraStorages[0].ReferenceData;

            _refDataPx.DataChanged += RefDataPx_DataChanged;
            // Shows the reference data right away, before any frame has been computed.
            View.SetDisplayedData(_sceneStorage.GetReferenceGraphData());
        }

        protected override void OnProjectClosing()
        {
            if (ProjectServices == null)
            {
                throw new InvalidOperationException("Project must be open.");
            }

            // Unsubscribing first means a frame event raised after this point no longer reaches
            // SetDisplayedData on the cleared view.
            ProjectServices.ShownFramesManager.ShownFrames -= ShownFramesManager_ShownFrames;
            View.ClearDisplay();

            // Dropping these references lets the next OnProjectOpened bind to the new project's
            // storages.
            _refDataPx.DataChanged -= RefDataPx_DataChanged;
            _refDataPx = null;
            _sceneStorage = null;
        }

        private IReadOnlyList<IService> IoServices => _ioServiceManager.Services;
        /// <summary>
        /// Reading TestManager throws if the presenter isn't initialized. With no project open it
        /// is null, so this is false.
        /// </summary>
        public bool IsRecordingRunning => TestManager != null && (TestManager.LiveTestRunning || TestManager.RecomputationRunning);

        public string[] GetAssociatedServiceNames(string seriesName)
        {
            var serviceNames = new List<string>();

            // The hidden settings map a series name to service ids. The names come back in
            // IoServices order, as each matching service's description.
            var serviceIds = SettingsLocator.Instance.GetSettings<HiddenSettings>()
                                                     .IoServiceOutputValuesStorage
                                                     .GetAssociatedServiceId(seriesName);

            foreach (var service in IoServices)
            {
                // Any() only tests membership, so each service is added at most once. Example: ids
                // {3, 3, 5} with services 3 and 7 give only service 3's description.
                if (serviceIds.Any(item => item == service.Id))
                {
                    serviceNames.Add(service.Description);
                }
            }

            // Returns an empty array when no service matches.
            return serviceNames.ToArray();
        }

        #region event handlers

        /// <summary>
        /// REF DATA event handler.
        /// </summary>
        private void RefDataPx_DataChanged(object sender, ReferenceTrackedDataChangedEventArgs e)
        {
            // Other kinds of reference change are ignored and leave the display as it is.
            if (e.IsPrimitiveDataChanged() || e.IsExistingDataChanged())
            {
                View.SetDisplayedData(_sceneStorage.GetReferenceGraphData());
            }
        }

        /// <summary>
        /// This method is called before each frame shown. Or every time application wants to draw data/or eye position for
        /// particular frame. We use this callback as trigger for to update UI.
        /// </summary>
        private void ShownFramesManager_ShownFrames(object sender, ShownFramesEventArgs e)
        {
            // Every other shown-frame event type is ignored, so only frames whose data has been
            // computed update the graph.
            if (e.EventType != ShownFramesEventType.FrameDataComputed)
            {
                return;
            }

            // The index is passed on as received, negative included. GetGraphData decides what a
            // negative index yields.
            View.SetDisplayedData(_sceneStorage.GetGraphData(e.FrameIndexOrNegative));
        }

        #endregion event handlers

        /// <summary>
        /// Set once in the constructor. The two fields below are non-null only between project open
        /// and close.
        /// </summary>
        private readonly IIoServiceStorage _ioServiceManager;
        private ReferenceTrackedData _refDataPx;
        private ISceneStorage _sceneStorage;
    }
}
