/*
 * Steps through the configured triggers during a live test and applies each trigger's effect once
 * its conditions hold. TestStarting snapshots camera frame rates and the saving interval and arms
 * the first trigger; each computed frame is checked against the armed trigger only, and an applied
 * effect arms the next one. Reaching TestStopped disarms triggers and restores the values an
 * effect changed. Storage and test manager events are hooked while a project is open, through the
 * project lifetime callbacks.
 */
using System;
using System.Linq;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.DataTypes.Triggers;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Workflow;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Presenter.Base.Services
{
    /// <summary>
    /// Monitors the execution of the domain test and triggers a camera parameters change when necessary. 
    /// </summary>
    public class TriggerMonitor : SingleDisposeThreadInstanceObject, IUiProjectLifetimeEventListener
    {
        /// <summary>
        /// Built from the lifetime provider and this monitor, and disposed together with the
        /// monitor.
        /// </summary>
        private readonly ProjectRegistrationDisposableHelper _projectHelper;

        private ProjectUiServices _projectServices;

        private HiddenSettings _settings;

        /// <summary>
        /// Index into TriggerStorage.Triggers of the armed trigger; -1 means none is armed and
        /// computed frames are ignored.
        /// </summary>
        private int _currentTriggerIndex = -1;

        /// <summary>
        /// Frame rates before the test, in PropertyCameras order; null when no camera set was open
        /// at TestStarting.
        /// </summary>
        private Domain.Cameras.CameraTypes.DecimalValueAndRange[] _initialFps;

        /// <summary>
        /// Set when an effect changed a value, so TestStopped restores only what was changed.
        /// </summary>
        private bool _fpsChanged;

        private int _initialSavingInterval;

        private bool _savingIntervalChanged;

        public TriggerMonitor(IUiProjectLifetimeEventProvider projectProvider) : base(ThreadAccessCheckerMode.UiThread)
        {
            this._projectHelper = new(projectProvider, this);
        }

        private ProjectStorage? ProjectStorageOrNull => _projectServices?.ProjectStorage;

        private UiTestManager? TestManagerOrNull => _projectServices?.TestManager;

        private LiveTestParameters? LiveTestParametersOrNull => _settings?.LiveTestParameters;

        private TriggerStorage? TriggerStorageOrNull => this._settings?.TriggerStorage;

        /// <summary>
        /// Expects services with a project storage and a test manager; settings are fetched once
        /// per opened project.
        /// </summary>
        public void OnProjectOpened(ProjectUiServices services)
        {
            this._projectServices = services;
            this._settings = SettingsLocator.Instance.GetSettings<HiddenSettings>();
           
            this.ProjectStorageOrNull!.ComputedDataSet += ProjectStorageOrNull_ComputedDataSet;
            this.TestManagerOrNull!.TestStateChanging += TestManagerOrNull_TestStateChanging;
            this.TestManagerOrNull!.TestStateChanged += TestManagerOrNull_TestStateChanged;
        }

        public void OnProjectClosing()
        {
            this.ProjectStorageOrNull!.ComputedDataSet -= this.ProjectStorageOrNull_ComputedDataSet;
            this.TestManagerOrNull!.TestStateChanging -= this.TestManagerOrNull_TestStateChanging;
            this.TestManagerOrNull!.TestStateChanged -= this.TestManagerOrNull_TestStateChanged;

            this._projectServices = null;
            this._settings = null;
        }

        /// <summary>
        /// Triggers refreshing of properties which change per frames.
        /// </summary>
        private void ProjectStorageOrNull_ComputedDataSet(object sender, FramesEventArgs e)
        {
            if (_currentTriggerIndex < 0)
            {
                return;
            }

            TriggerParameters currentTrigger = this.TriggerStorageOrNull!.Triggers[_currentTriggerIndex];

            // Conditions are evaluated on the graph data of the frame just computed.
            var graphData = this.ProjectStorageOrNull!.GetGraphData(e.Index, ExternalDataBackstopType.None);
            if (!currentTrigger.EvaluateConditions(graphData))
            {
                return;
            }

            switch (currentTrigger.Effect.Target)
            {
                case TriggerTargetType.Fps:
                    {
                        // Only Value is set on the new object.
                        var fps = new Domain.Cameras.CameraTypes.DecimalValueAndRange() { Value = (decimal)currentTrigger.Effect.Value };
                        // Without a camera set the frame rate is not applied, but _fpsChanged is
                        // still set.
                        if (this.ProjectStorageOrNull.CameraSet != null)
                        {
                            this.ProjectStorageOrNull.CameraSet.PropertyCameras[currentTrigger.Effect.SceneIndex].Fps = fps;
                        }

                        _fpsChanged = true;
                        break;
                    }
                case TriggerTargetType.SavingInterval:
                    {
                        // The cast drops any fraction, so an effect value of 2.7 sets 2 frames.
                        this.LiveTestParametersOrNull!.SavingIntervalFrames = (int)currentTrigger.Effect.Value;
                        _savingIntervalChanged = true;
                        break;
                    }
                default:
                    throw new ArgumentOutOfRangeException(nameof(currentTrigger.Effect.Target));
            }

            // Only an applied effect advances: with 3 triggers, applying index 2 gives 3, which
            // wraps to 0 when LoopTriggers is set and otherwise disarms with -1.
            _currentTriggerIndex++;
            if (_currentTriggerIndex >= TriggerStorageOrNull!.Triggers.Count)
            {
                _currentTriggerIndex = TriggerStorageOrNull!.LoopTriggers ? 0 : -1;
            }
        }

        /// <summary>
        /// Restores all relevant settings when the test is stopped
        /// </summary>
        private void TestManagerOrNull_TestStateChanging(object sender, Domain.Workflow.TestStateEventArgs e)
        {
            // Restore runs only on a change to TestStopped; other transitions leave the changed
            // values in place.
            if (e.TestState != DomainTestState.TestStopped)
            {
                return;
            }

            // Disarmed first, so frames computed after the stop apply no further effect.
            this._currentTriggerIndex = -1;

            if (_fpsChanged)
            {
                // Restores each camera by position from the snapshot taken at TestStarting.
                this.ProjectStorageOrNull!.CameraSet?.PropertyCameras.ForEach((item, id) => item.Fps = this._initialFps[id]);
                _fpsChanged = false;
            }

            if (!_savingIntervalChanged)
            {
                return;
            }

            this.LiveTestParametersOrNull!.SavingIntervalFrames = this._initialSavingInterval;
            _savingIntervalChanged = false;
        }

        /// <summary>
        /// Saves relevant settings to be able to restore them later.
        /// </summary>
        private void TestManagerOrNull_TestStateChanged(object sender, Domain.Workflow.TestStateEventArgs e)
        {
            // The snapshot is taken on entering TestStarting, which is also when the first
            // trigger is armed.
            if (e.TestState != DomainTestState.TestStarting)
            {
                return;
            }

            // An empty trigger list leaves nothing armed.
            this._currentTriggerIndex = (this.TriggerStorageOrNull!.Triggers.Count > 0) ? 0 : -1;
            _initialFps = this.ProjectStorageOrNull!.CameraSet?.PropertyCameras.Select(item => item.Fps).ToArray();
            _initialSavingInterval = this.LiveTestParametersOrNull!.SavingIntervalFrames;
        }

        protected override void DisposeManagedResources()
        {
            _projectHelper.Dispose();
        }
    }
}
