/*
 * Keeps a graphs panel and a scrollable results view in step with project data, test runs,
 * playback and graph settings. On project open it subscribes to storage, filtering and shown-frame
 * events and loads the graph parameters; on project close it detaches them again. Most refreshes
 * run three steps in a fixed order: UpdateResultsDisplay pushes one frame's data to the results
 * view, ShowGraphsForData resolves each preset's series definitions into data indices and shows
 * presets that have data, and ShowRecordedData replays every stored frame using those indices.
 * While a test or recomputation runs, computed frames are appended to the chart history, filtered
 * by visibility flags captured at run start and guarded by a lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Workflow;
using EvraRen.Presenter.Base.Services;
using EvraRen.Presenter.DataTypes;
using EvraRen.Presenter.Dialogs.Views;
using EvraRen.Presenter.Panels.Views;
using EvraRen.Presenter.Properties;
using EvraRen.Presenter.Services;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.HwDevices;
using EvraRen.Domain.Testers;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Domain.DataTypes.GraphPresets;
using EvraRen.Utilities.DomainTools;
using EvraRen.Utilities;

namespace EvraRen.Presenter.Panels
{
    /// <summary>
    /// Reacts to master-view window and project lifetime callbacks from the base class; many
    /// members use the OrNull services, which the code only reaches after IsProjectOpen checks or
    /// from project-lifetime handlers.
    /// </summary>
    public class GraphsPanelPresenter : MasterViewProjectLifetimeAwarePresenter<IGraphsPanelView>
    {
        /// <summary>
        /// Registered with the preset manager as a reserved name in the constructor; this graph's
        /// visibility is switched separately through SetAreaCrossSectionGraphVisibility.
        /// </summary>
        public const string AreaCrossSectionGraph = "Area Cross-Sections";

        private readonly IScrollableResultsDisplayView _resultsDisplayView;
        /// <summary>
        /// Shared singleton whose preset list drives graph creation, index resolution and point
        /// extraction, so every rebuild reads the same presets.
        /// </summary>
        private readonly GraphPresetManager _graphManager = GraphPresetManager.Instance;
        private readonly IViewFactory _viewFactory;
        /// <summary>
        /// Guards _chartHistoryVisibilityFlags, which test-state handlers write and frame-computed
        /// events read.
        /// </summary>
        private readonly object _chartHistoryLock = new object();
        /// <summary>
        /// Last applied ratio bounds; settings changes trigger a full rebuild only when one of
        /// these four values differs.
        /// </summary>
        private double _currentPoissonMin;
        private double _currentPoissonMax;
        private double _currentPlasticMin;
        private double _currentPlasticMax;
        /// <summary>
        /// Non-null only between a test or recompute start and its stop; while set, computed frames
        /// are appended to the chart history.
        /// </summary>
        private Dictionary<string, bool> _chartHistoryVisibilityFlags;
        /// <summary>
        /// Assigned in OnProjectOpened; while it is null the setters throw and GraphParameters
        /// returns defaults.
        /// </summary>
        private PresentationSettings _presentationSettings;

        protected GraphsPanelPresenter(
            EvraRenApplicationUiServices appServices,
            IGraphsPanelView view,
            IScrollableResultsDisplayView resultsDisplayView
        )
            : base(appServices, view)
        {
            _viewFactory = appServices.ViewFactory;
            _resultsDisplayView = resultsDisplayView;

            // Done at construction so the reserved name is registered before any preset is shown.
            _graphManager.SetReservedPresetName(AreaCrossSectionGraph);
        }

        protected override void OnWindowOpen()
        {
            base.OnWindowOpen();

            // Existing graphs are hidden before graphs are created again from the current presets.
            MasterView.HideAllGraphs();
            MasterView.CreatesGraphsForPresets(_graphManager.Presets);

            // Paired with the removals in OnWindowClose; adding a subscription here without
            // removing it there would keep this presenter attached after the window closes.
            AppUiServices.DeviceManager.FindDeviceOfType<DigitalSyncBox>().ConnectionChanged += SyncBox_ConnectionChanged;
            TestingProcedureManager.Instance.PresetsChanged += TestingMachinePresetManager_PresetsChanged;
        }

        protected override void OnWindowClose()
        {          
            AppUiServices.DeviceManager.FindDeviceOfType<DigitalSyncBox>().ConnectionChanged -= SyncBox_ConnectionChanged;
            TestingProcedureManager.Instance.PresetsChanged -= TestingMachinePresetManager_PresetsChanged;

            base.OnWindowClose();
        }

        /// <summary>
        /// Runs before the state change completes, so starting locks the view early and stopping
        /// refreshes the graphs before interactivity is restored in OnTestStateChanged.
        /// </summary>
        protected override void OnTestStateChanging(object sender, TestStateEventArgs e)
        {
            base.OnTestStateChanging(sender, e);

            switch (e.TestState)
            {
                case DomainTestState.TestStarting:
                case DomainTestState.RecomputeStarting:
                    MasterView.InteractivityEnabled = false;
                    break;

                case DomainTestState.TestStopped:
                case DomainTestState.RecomputeStopped:
                    // Clearing the flags first stops FrameDataComputed from appending further
                    // history points during and after the rebuild below.
                    lock (_chartHistoryLock)
                    {
                        _chartHistoryVisibilityFlags = null;
                    }

                    // Order matters: ShowGraphsForData fills the definitions' X and Y indices that
                    // ShowRecordedData reads through GetDataForGraphs.
                    UpdateResultsDisplay(false);
                    ShowGraphsForData();
                    ShowRecordedData();
                    break;
            }
        }

        protected override void OnTestStateChanged(object sender, TestStateEventArgs e)
        {
            base.OnTestStateChanged(sender, e);

            switch (e.TestState)
            {
                case DomainTestState.TestStarting:
                case DomainTestState.RecomputeStarting:
                    // Graphs are cleared for the new run before the flags are captured, so history
                    // appends start on empty graphs.
                    MasterView.PrepareGraphsForNewData(_graphManager.Presets);
                    // The results view's current visibility flags are captured at test or
                    // recomputation start, so series hidden then stay out of the chart history for
                    // the whole run.
                    lock (_chartHistoryLock) _chartHistoryVisibilityFlags = _resultsDisplayView.GetVisibilityFlags();
                    break;

                case DomainTestState.TestStopped:
                case DomainTestState.RecomputeStopped:
                    // Re-enabled only after OnTestStateChanging has rebuilt the graphs for the
                    // stopped run.
                    MasterView.InteractivityEnabled = true;
                    break;
            }
        }

        /// <summary>
        /// Playback and video saving lock the graphs for their whole duration; importing data
        /// refreshes them with the same three steps used after a test stops.
        /// </summary>
        protected override void OnApplicationStateChanging(UiTestManager.WorkflowState state)
        {
            base.OnApplicationStateChanging(state);

            switch (state)
            {
                case UiTestManager.WorkflowState.PlayerStarting:
                case UiTestManager.WorkflowState.SaveVideoStarting:
                    MasterView.InteractivityEnabled = false;
                    break;

                case UiTestManager.WorkflowState.PlayerStopped:
                case UiTestManager.WorkflowState.SaveVideoStopped:
                    MasterView.InteractivityEnabled = true;
                    break;

                case UiTestManager.WorkflowState.DataImported:
                    UpdateResultsDisplay(false);
                    ShowGraphsForData();
                    ShowRecordedData();
                    break;
            }
        }

        protected override void OnProjectOpened()
        {
            // Subscriptions made here must match the removals in OnProjectClosing.
            ShownFramesManagerOrNull.ShownFrames += ShownFramesManager_ShownFrames;
            ProjectStorageOrNull.DataCleared += ProjectStorage_DataCleared;
            ProjectStorageOrNull.DataReduced += ProjectStorage_DataReduced;
            // Only scene storages present when the project opens are subscribed.
            foreach (var item in ProjectStorageOrNull.SceneStorages)
            {
                item.GraphDataChanged += SceneStorage_GraphDataChanged;
                item.ReferenceDataChanged += SceneStorage_ReferenceDataChanged;
            }

            FilteringManagerOrNull.PresetsChanged += ValueFilteringManager_PresetsChanged;

            _presentationSettings = SettingsLocator.Instance.GetSettings<PresentationSettings>();
            _presentationSettings.PropertyChanged += PresentationSettings_PropertyChanged;

            // Baseline ratios that PresentationSettings_PropertyChanged compares against to decide
            // whether a full rebuild is needed.
            _currentPoissonMin = _presentationSettings.GraphParameters.PoissonRatioMin;
            _currentPoissonMax = _presentationSettings.GraphParameters.PoissonRatioMax;
            _currentPlasticMin = _presentationSettings.GraphParameters.PlasticStrainRatioMin;
            _currentPlasticMax = _presentationSettings.GraphParameters.PlasticStrainRatioMax;

            MasterView.SetGraphParameters(_presentationSettings.GraphParameters);
            // Initial full refresh of results, graph selection and recorded points for the opened
            // project.
            UpdateGraphsWithReporting();

            MasterView.InteractivityEnabled = true;
        }

        protected override void OnProjectClosing()
        {
            // Interactivity is switched off and graphs hidden before the handlers are detached.
            MasterView.InteractivityEnabled = false;
            MasterView.HideAllGraphs();

            ProjectStorageOrNull.DataCleared -= ProjectStorage_DataCleared;
            ProjectStorageOrNull.DataReduced -= ProjectStorage_DataReduced;
            foreach (var item in ProjectStorageOrNull.SceneStorages)
            {
                item.GraphDataChanged -= SceneStorage_GraphDataChanged;
                item.ReferenceDataChanged -= SceneStorage_ReferenceDataChanged;
            }

            FilteringManagerOrNull.PresetsChanged -= ValueFilteringManager_PresetsChanged;

            _presentationSettings.PropertyChanged -= PresentationSettings_PropertyChanged;

            ShownFramesManagerOrNull.ShownFrames -= ShownFramesManager_ShownFrames;
        }

        /// <summary>
        /// Adds points for every stored frame in index order; for example 3 frames and 2 presets
        /// give 6 AddPoints calls, one per preset per frame, using the indices set by
        /// ShowGraphsForData.
        /// </summary>
        private void AddRenderedData()
        {
            for (int i = 0; i < ProjectStorageOrNull.FrameStorage.Count; i++)
            {
                foreach (GraphSeriesData item in GetDataForGraphs(i, false))
                {
                    MasterView.AddPoints(item.GraphName, item.XValues, item.YValues);
                }
            }
        }

        private void ShowRecordedData()
        {
            // The view's current flags are read before the graphs are rebuilt and reapplied after
            // FinalizeGraphs, so the user's hidden series stay hidden.
            var visibilityFlags = _resultsDisplayView.GetVisibilityFlags();

            MasterView.InteractivityEnabled = false;
            MasterView.PrepareGraphsForNewData(_graphManager.Presets);
            AddRenderedData();
            MasterView.FinalizeGraphs(_graphManager.Presets);
            UpdateSeriesVisibility(visibilityFlags, false);
            // A negative frame index (nothing shown) makes HighlightGraphPoints fall back to the
            // reference frame.
            HighlightGraphPoints(ShownFramesManagerOrNull.FrameIndexOrNegative);
            // Rendering is requested once, after points, visibility and highlights are all set.
            MasterView.RenderGraphs();
            MasterView.InteractivityEnabled = true;
        }

        /// <summary>
        /// Resolves each series definition against the reference frame's data and stores the result
        /// on the definition; later per-frame extraction reuses these indices on each frame's data.
        /// </summary>
        private void ShowGraphsForData()
        {
            if (!IsProjectOpen)
            {
                return;
            }

            GraphFrameData referenceGraphData = ProjectStorageOrNull.GetReferenceGraphData(ExternalDataBackstopType.None);
            List<GraphPreset> graphsToEnable = new List<GraphPreset>();

            foreach (GraphPreset graphPreset in _graphManager.Presets)
            {
                // A preset is shown if at least one of its definitions resolves to both an X and a
                // Y index.
                bool dataForXandYExist = false;
                foreach (GraphSeriesDefinition definition in graphPreset.SeriesDefinitions)
                {
                    // A wildcard X takes every enabled data index that matches the preset's X axis
                    // unit and category, so it can resolve to zero, one or many indices.
                    if (definition.XValueIdentifier.IsWildcard)
                    {
                        definition.XValueIndices = referenceGraphData.GetEnabledGraphDataIndices(
                            graphPreset.AxisXUnit,
                            graphPreset.AxisXCategory
                        );
                    }
                    else
                    {
                        // The X value does not support filters, so always use the original name.
                        int graphDataIndex = referenceGraphData.GetGraphDataIndex(
                            false, definition.XValueIdentifier.ToString()
                        );
                        // A negative index means no data of that name exists, and gives an empty
                        // array, so the definition adds no pairs.
                        definition.XValueIndices = graphDataIndex >= 0
                            ? new int[] { graphDataIndex }
                            : new int[0];
                    }

                    if (definition.YValueIdentifier.IsWildcard)
                    {
                        definition.YValueIndices = referenceGraphData.GetEnabledGraphDataIndices(
                            graphPreset.AxisYUnit,
                            graphPreset.AxisYCategory
                        );
                    }
                    else
                    {
                        // Y is looked up by identifier text in the same way as X.
                        int graphDataIndex = referenceGraphData.GetGraphDataIndex(
                            false, definition.YValueIdentifier.ToString()
                        );
                        definition.YValueIndices = graphDataIndex >= 0
                            ? new int[] { graphDataIndex }
                            : new int[0];
                    }

                    // For example, an X that resolves to one index with a wildcard Y that matches
                    // none leaves this definition false, but another definition in the same preset
                    // can still enable it.
                    dataForXandYExist |= definition.XValueIndices.Length > 0 && definition.YValueIndices.Length > 0;
                }

                if (dataForXandYExist)
                {
                    graphsToEnable.Add(graphPreset);
                }
            }

            // Only the presets collected above are passed; the cross-section graph is handled
            // separately below.
            MasterView.ShowGraphs(graphsToEnable);

            ShowCrossSectionGraphIfDataAvailable();
        }

        /// <summary>
        /// Chooses the frame to show: the shown frame, or the reference frame when none is shown
        /// (-1); reference data is used only for the reference frame while it is unlocked,
        /// otherwise that frame's stored graph data.
        /// </summary>
        private void UpdateResultsDisplay(bool renamedOnly)
        {
            if (!IsProjectOpen)
            {
                return;
            }

            int frameIndex = ShownFramesManagerOrNull.FrameIndexOrNegative;
            if (frameIndex < 0)
            {
                frameIndex = ProjectStorageOrNull.ReferenceFrameIndexOrNegative;
            }

            // For example, with no shown frame and unlocked reference data this shows
            // GetReferenceGraphData; with frame 5 shown it shows GetGraphData(5).
            if (frameIndex == ProjectStorageOrNull.ReferenceFrameIndexOrNegative && !ProjectStorageOrNull.ReferenceDataLocked)
            {
                _resultsDisplayView.SetDisplayedData(
                    ProjectStorageOrNull.GetReferenceGraphData(ExternalDataBackstopType.None),
                    renamedOnly
                );
            }
            else
            {
                _resultsDisplayView.SetDisplayedData(
                    ProjectStorageOrNull.GetGraphData(frameIndex, ExternalDataBackstopType.None),
                    renamedOnly
                );
            }
        }

        /// <summary>
        /// Shows the cross-section graph if there are area cross-sections
        /// </summary>
        private void ShowCrossSectionGraphIfDataAvailable()
        {
            bool areAreaCrossSectionsPresent = AreAreaCrossSectionsPresent();
            MasterView.SetAreaCrossSectionGraphVisibility(areAreaCrossSectionsPresent);
        }

        /// <summary>
        /// Determines whether area cross-sections are present.
        /// </summary>
        private bool AreAreaCrossSectionsPresent()
        {
            if (!IsProjectOpen)
            {
                return false;
            }

            // Each scene is checked through its first camera storage only; a missing grid area
            // counts as no selected paths.
            return ProjectStorageOrNull.SceneStorages.Any(storage => storage.CameraStorages[0].ReferenceData.GetGridArea()?.SelectedPaths != null);
        }

        private void HighlightGraphPoints(int frameIndex)
        {
            // Old highlights are removed first, so an empty storage still ends with nothing
            // highlighted.
            MasterView.UnhighlightAllGraphPoints();

            if (ProjectStorageOrNull.IsEmpty)
            {
                return;
            }

            foreach (GraphSeriesData item in GetDataForGraphs((frameIndex >= 0) ? frameIndex : ProjectStorageOrNull.ReferenceFrameIndexOrNegative, false))
            {
                MasterView.HighlightGraphPoints(item.GraphName, item.XValues, item.YValues);
            }
        }

        /// <summary>
        /// Returns one series per preset, in preset order, even when the series stays empty. With
        /// forChartHistory, units are kept only if their ToString key is present and true in the
        /// captured flags; otherwise, while the project is not locked, only primitive units or
        /// filtered units over a primitive source are kept; a locked project keeps every unit.
        /// </summary>
        private List<GraphSeriesData> GetDataForGraphs(int index, bool forChartHistory)
        {
            bool fullVisibility = !ProjectStorageOrNull.ProjectLocked;
            GraphFrameData graphData = ProjectStorageOrNull.GetGraphData(index, ExternalDataBackstopType.None);

            List<GraphSeriesData> output = new List<GraphSeriesData>();
            foreach (GraphPreset graphPreset in _graphManager.Presets)
            {
                GraphSeriesData series = new GraphSeriesData(graphPreset.Name);

                foreach (GraphSeriesDefinition definition in graphPreset.SeriesDefinitions)
                {
                    var xValues = graphData.GetGraphDataUnitsByIndices(definition.XValueIndices);
                    var yValues = graphData.GetGraphDataUnitsByIndices(definition.YValueIndices);
                    if (forChartHistory)
                    {
                        xValues = xValues
                            .Where(item => _chartHistoryVisibilityFlags.ContainsKey(item.ToString()) && _chartHistoryVisibilityFlags[item.ToString()])
                            .ToArray();
                        yValues = yValues
                            .Where(item => _chartHistoryVisibilityFlags.ContainsKey(item.ToString()) && _chartHistoryVisibilityFlags[item.ToString()])
                            .ToArray();
                    }
                    else if (fullVisibility)
                    {
                        xValues = xValues
                            .Where(item => item is PrimitiveGraphDataUnit || ((item as FilteredGraphDataUnit)?.Source is PrimitiveGraphDataUnit))
                            .ToArray();
                        yValues = yValues
                            .Where(item => item is PrimitiveGraphDataUnit || ((item as FilteredGraphDataUnit)?.Source is PrimitiveGraphDataUnit))
                            .ToArray();
                    }

                    // Pairs every kept X unit with every kept Y unit; for example 2 X units and 3
                    // Y units give up to 6 pairs, skipping a unit paired with itself and any Y
                    // already present in the series' X values.
                    foreach (GraphDataUnitBase x in xValues)
                    {
                        foreach (GraphDataUnitBase y in yValues)
                        {
                            if ((x != y) && (!series.XValues.Contains(y)))
                            {
                                series.XValues.Add(x);
                                series.YValues.Add(y);
                            }
                        }
                    }
                }

                output.Add(series);
            }

            return output;
        }

        /// <summary>
        /// Seeking only moves the highlight and re-renders; FrameDataComputed appends the new
        /// frame's points to the chart history.
        /// </summary>
        private void ShownFramesManager_ShownFrames(object sender, ShownFramesEventArgs e)
        {
            switch (e.EventType)
            {
                case ShownFramesEventType.SeekPerformed:
                    HighlightGraphPoints(e.FrameIndexOrNegative);
                    MasterView.RenderGraphs();
                    break;
                case ShownFramesEventType.FrameDataComputed:
                    // The lock is held across the whole append so the stop handler cannot clear
                    // the flags in the middle of the loop; the break leaves the switch and
                    // releases the lock.
                    lock (_chartHistoryLock)
                    {
                        if (_chartHistoryVisibilityFlags == null)
                        {
                            break;
                        }

                        foreach (GraphSeriesData item in GetDataForGraphs(e.FrameIndexOrNegative, true))
                        {
                            MasterView.AddPointsToChartHistory(item.GraphName, item.XValues, item.YValues);
                        }
                    }

                    break;
            }
        }

        private void PresentationSettings_PropertyChanged(object sender, PresentationSettingPropertyName propertyName)
        {
            if (_presentationSettings == null)
            {
                throw new ArgumentNullException();
            }

            if (propertyName == PresentationSettingPropertyName.GraphParameters)
            {
                var graphParameters = _presentationSettings.GraphParameters;
                // Every graph-parameter change reaches the view, but a full rebuild follows only
                // if a ratio bound changed.
                MasterView.SetGraphParameters(graphParameters);

                bool shouldUpdateGraphs = false;

                // With a tolerance of double.Epsilon any real difference counts; for example a
                // Poisson minimum changing from 0.0 to 0.1 triggers the rebuild and becomes the
                // new baseline.
                if (Math.Abs(graphParameters.PoissonRatioMin - _currentPoissonMin) > double.Epsilon ||
                    Math.Abs(graphParameters.PoissonRatioMax - _currentPoissonMax) > double.Epsilon)
                {
                    _currentPoissonMin = graphParameters.PoissonRatioMin;
                    _currentPoissonMax = graphParameters.PoissonRatioMax;
                    shouldUpdateGraphs = true;
                }

                if (Math.Abs(graphParameters.PlasticStrainRatioMin - _currentPlasticMin) > double.Epsilon ||
                    Math.Abs(graphParameters.PlasticStrainRatioMax - _currentPlasticMax) > double.Epsilon)
                {
                    _currentPlasticMin = graphParameters.PlasticStrainRatioMin;
                    _currentPlasticMax = graphParameters.PlasticStrainRatioMax;
                    shouldUpdateGraphs = true;
                }

                if (shouldUpdateGraphs)
                {
                    UpdateGraphsWithReporting();
                }
            }
        }

        /// <summary>
        /// Connection changes of the sync box rebuild the graphs only while a project is open.
        /// </summary>
        private void SyncBox_ConnectionChanged(object sender, EventArgs e)
        {
            if (IsProjectOpen)
            {
                UpdateGraphsWithReporting();
            }
        }

        /// <summary>
        /// When idle the graphs are fully rebuilt; during a live test only results and graph
        /// selection refresh, since the run appends its own points; during a recomputation alone
        /// nothing is done here.
        /// </summary>
        private void ProjectStorage_DataCleared(object sender, EventArgs e)
        {
            if (!TestManagerOrNull.LiveTestRunning && !TestManagerOrNull.RecomputationRunning)
            {
                UpdateGraphsWithReporting();
            }
            else if (TestManagerOrNull.LiveTestRunning)
            {
                UpdateResultsDisplay(false);
                ShowGraphsForData();
            }
        }

        private void ProjectStorage_DataReduced(object sender, EventArgs e)
        {
            UpdateGraphsWithReporting();
        }

        private void SceneStorage_GraphDataChanged(object sender, EventArgs e)
        {
            UpdateResultsDisplay(false);
        }

        /// <summary>
        /// Renames first recompile the active expressions so later refreshes see the new names.
        /// </summary>
        private void SceneStorage_ReferenceDataChanged(object sender, ReferenceTrackedDataChangedEventArgs e)
        {
            if (e.Reason == DataChangeReason.Renamed)
            {
                ExpressionsManagerOrNull.CompileActiveExpressions();
            }

            if (e.IsPrimitiveDataChanged() || e.IsExistingDataChanged())
            {
                // The results display is refreshed here only when existing data changed without
                // primitive data changing, and passes whether the change was just a rename.
                if (!e.IsPrimitiveDataChanged())
                {
                    UpdateResultsDisplay(e.Reason == DataChangeReason.Renamed);
                }
                ShowGraphsForData();
                // With locked reference data the recorded points are replayed so the graphs match
                // the new selection.
                if (ProjectStorageOrNull.ReferenceDataLocked)
                {
                    ShowRecordedData();
                }
            }

            // Selected-path changes can add or remove area cross-sections, so the cross-section
            // graph visibility is checked again.
            if (e.Reason == DataChangeReason.SelectedPathsChanged)
            {
                ShowCrossSectionGraphIfDataAvailable();
            }
        }

        private void ValueFilteringManager_PresetsChanged(object sender, EventArgs e)
        {
            UpdateGraphsWithReporting(); // Filters are part of graph processing
        }

        /// <summary>
        /// Acts only for a TestingProcedureManager sender while a project is open, and invalidates
        /// measured data only if some preset computes testing-machine stress or strain.
        /// </summary>
        private void TestingMachinePresetManager_PresetsChanged(object sender, EventArgs e)
        {
            if (!IsProjectOpen)
            {
                return;
            }

            TestingProcedureManager testerPresetManager = sender as TestingProcedureManager;
            if (testerPresetManager == null)
            {
                return;
            }

            if (testerPresetManager.Presets.Any(
                p => p.SpecimenParameters.ComputeTestingMachineStress || p.SpecimenParameters.ComputeTestingMachineStrain
            ))
            {
                ProjectStorageOrNull.InvalidateMeasuredGraphData();
                UpdateGraphsWithReporting();
            }
        }

        /// <summary>
        /// Runs the three refresh steps in the fixed order as one blocking operation reported with
        /// a status message; renamedOnly reaches only the results display.
        /// </summary>
        private void UpdateGraphsWithReporting(bool renamedOnly = false)
        {
            MessageReporter.RunBlockingWithReporting(() =>
            {
                UpdateResultsDisplay(renamedOnly);
                ShowGraphsForData();
                ShowRecordedData();
            }, PresenterStrings.updatingGraphsInfo);
        }

        public void SeekToFrame(int frameId)
        {
            ShownFramesManagerOrNull.SeekToFrame(frameId, false);
        }

        /// <summary>
        /// After the modal dialog closes, expressions are recompiled and filter source indices
        /// updated before any refresh; with an empty storage there are no frames to replay, so only
        /// results and graph selection are refreshed.
        /// </summary>
        public void ConfigureCustomSeries()
        {
            using (ICustomSeriesView customSeriesView = _viewFactory.CreateWindow<ICustomSeriesView>(MasterView.Id))
            {
                customSeriesView.ShowModal();
                ExpressionsManagerOrNull.CompileActiveExpressions();
                FilteringManagerOrNull.UpdateSourceGraphDataIndices();
                if (!ProjectStorageOrNull.IsEmpty)
                {
                    ProjectStorageOrNull.InvalidateExternalGraphData();
                    UpdateGraphsWithReporting();
                }
                else
                {
                    UpdateResultsDisplay(false);
                    ShowGraphsForData();
                }
            }
        }

        public void ShowGraphConfigurator()
        {
            using (IGraphConfiguratorView configurator = _viewFactory.CreateWindow<IGraphConfiguratorView>(MasterView.Id))
            {
                configurator.ShowModal();
            }

            // Graphs are created again from the preset list after the dialog closes, then fully
            // refreshed.
            MasterView.CreatesGraphsForPresets(_graphManager.Presets);
            UpdateGraphsWithReporting();
        }

        /// <summary>
        /// Assigns an alias to the graph series
        /// </summary>
        public void UpdateSeriesAlias(GraphDataSeriesIdentifier seriesIdentifier, string requestedAlias)
        {
            HiddenSettings hiddenSettings = SettingsLocator.Instance.GetSettings<HiddenSettings>();
            Dictionary<GraphDataSeriesIdentifier, string> aliases = hiddenSettings.AliasStorage.GraphDataAliases;

            // Find an alias by matching the source identifier. When the preferred identifier is created, it contains
            // the current alias which destabilizes the match and when the requested identifier is straight from the
            // user context menu it contains a prefix of the filtered data, and also destabilizes the match. Also
            // when an existing alias is changed, the original name needs to preserved - otherwise the old alias would
            // stick with the data and the new alias would disappear with next reload.
            var foundPair = aliases.Where(item => item.Key == seriesIdentifier).ToArray();
            // A single stored match reuses its key, keeping the stored original name; otherwise a
            // clone is used so the caller's identifier object is not stored in the settings.
            seriesIdentifier = foundPair.Length == 1 ? foundPair[0].Key : (GraphDataSeriesIdentifier)seriesIdentifier.Clone();

            // A blank alias or one equal to the original name removes the alias; if there was none
            // to remove, nothing is recompiled or refreshed.
            if (string.IsNullOrWhiteSpace(requestedAlias) || requestedAlias == seriesIdentifier.OriginalName)
            {
                if (!aliases.Remove(seriesIdentifier))
                {
                    return; // nothing changed, keep current state
                }
            }
            else
            {
                // Keeps aliases unique: for example, if A is aliased "Load" and B now requests
                // "Load", A's alias is removed before B gets it.
                aliases.Where(item => item.Value == requestedAlias).ToArray().ForEach(item => aliases.Remove(item.Key));
                aliases[seriesIdentifier] = requestedAlias;
            }

            // Expressions are recompiled after any alias change; the refresh passes renamedOnly
            // true to the results display.
            ExpressionsManagerOrNull.CompileActiveExpressions();
            if (!ProjectStorageOrNull.IsEmpty)
            {
                ProjectStorageOrNull.InvalidateExternalGraphData();
                UpdateGraphsWithReporting(true);
            }
            else
            {
                UpdateResultsDisplay(true);
                ShowGraphsForData();
            }
        }

        /// <summary>
        /// Forwards the flags to the view; ShowRecordedData also calls this after rebuilding,
        /// without invalidating the charts.
        /// </summary>
        public void UpdateSeriesVisibility(Dictionary<string, bool> visibilityFlags, bool invalidateCharts)
        {
            MasterView.UpdateSeriesVisibility(visibilityFlags, invalidateCharts);
        }

        /// <summary>
        /// Throws if OnProjectOpened has not loaded the presentation settings; the new value is
        /// written into the settings and committed.
        /// </summary>
        public void SetSeriesType(SeriesType seriesType)
        {
            if (_presentationSettings == null)
            {
                throw new InvalidOperationException("SeriesType cannot be changed on closed project.");
            }

            _presentationSettings.GraphParameters.SeriesType = seriesType;
            SettingsLocator.Instance.CommitChangesInSettings<PresentationSettings>();
        }

        /// <summary>
        /// Same precondition and commit as SetSeriesType.
        /// </summary>
        public void ShowMarkers(bool show)
        {
            if (_presentationSettings == null)
            {
                throw new InvalidOperationException("ShowMarkers cannot be changed on closed project.");
            }

            _presentationSettings.GraphParameters.ShowMarkers = show;
            SettingsLocator.Instance.CommitChangesInSettings<PresentationSettings>();
        }

        /// <summary>
        /// Same precondition and commit as SetSeriesType, for the axis range adjustment flag.
        /// </summary>
        public void EnabledAxisRangesAdjustment(bool enabled)
        {
            if (_presentationSettings == null)
            {
                throw new InvalidOperationException("AdjustAxisRanges cannot be changed on closed project.");
            }

            _presentationSettings.GraphParameters.AdjustAxisRanges = enabled;
            SettingsLocator.Instance.CommitChangesInSettings<PresentationSettings>();
        }

        /// <summary>
        /// Returns a new default GraphParameters while no presentation settings are loaded, so
        /// callers always get a non-null value.
        /// </summary>
        public IReadOnlyGraphParameters GraphParameters
        {
            get
            {
                if (_presentationSettings == null)
                {
                    return new GraphParameters();
                }

                return _presentationSettings.GraphParameters;
            }
        }
    }
}
