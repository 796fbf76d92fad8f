/*
 * Connects the triggers panel to the trigger list kept in hidden settings. When a project opens,
 * it collects the series identifiers of the enabled reference graph data and the frame rates of
 * the property cameras. If both are present, it gives them to the view together with the stored
 * triggers and loop flag; otherwise it disables the panel. Edits reach storage only through
 * validation and commit.
 */
using System.Collections.Generic;
using System.Linq;
using EvraRen.Domain.Cameras.CameraTypes;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.DataTypes.Triggers;
using EvraRen.Domain.Repository;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Panels.Views;
using EvraRen.Presenter.Properties;
using EvraRen.Presenter.Services;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Presenter.Panels
{
    /// <summary>
    /// A presenter of the panel that contains the main user interface for the triggers.
    /// </summary>
    public class TriggersPresenter : MasterViewProjectLifetimeAwarePresenter<ITriggersView>
    {
        /// <summary>
        /// Taken once in the constructor, so every commit writes into this same settings instance
        /// for the presenter's lifetime.
        /// </summary>
        private readonly TriggerStorage _triggerStorage;

        protected TriggersPresenter(EvraRenApplicationUiServices appServices, ITriggersView masterView)
            : base(appServices, masterView)
        {
            var hiddenSettings = SettingsLocator.Instance.GetSettings<HiddenSettings>();
            _triggerStorage = hiddenSettings.TriggerStorage;
        }

        protected override void OnProjectOpened()
        {
            // Obtain all available graph data series identifiers.
            var availableDataSeries = ProjectStorageOrNull
                .GetReferenceGraphData(ExternalDataBackstopType.None)
                .GetAllEnabledGraphDataUnits()
                .Select(item => item.SeriesIdentifier)
                .ToArray();

            // Obtain the available frame rates for the cameras.
            var frameRateSetting = ProjectStorageOrNull.CameraSet?.PropertyCameras.Select(item => item.Fps).ToArray();
            // frameRateSetting is null only when CameraSet is null; an empty camera list still
            // gives an array and passes this check.
            if (availableDataSeries.Length > 0 && frameRateSetting != null)
            {
                MasterView.InitializeDomainValues(
                    availableDataSeries,
                    frameRateSetting,
                    _triggerStorage.Triggers,
                    _triggerStorage.LoopTriggers);
            }
            else
            {
                MasterView.EnableUi(false);
            }
        }

        protected override void OnProjectClosing()
        {
        }

        /// <summary>
        /// Returns false and leaves storage unchanged if any trigger is invalid; an empty array
        /// passes and empties the stored list.
        /// </summary>
        public bool ValidateAndCommitTriggers(TriggerParameters[] triggers, bool loopTriggers)
        {
            if (triggers.Any(item => !item.IsValid))
            {
                MessageReporter.ReportWarning(PresenterStrings.triggersInvalidWarning, string.Empty);
                return false;
            }
            else
            {
                // Clearing before AddRange replaces the stored triggers instead of appending to
                // them.
                _triggerStorage.Triggers.Clear();
                _triggerStorage.Triggers.AddRange(triggers);
                _triggerStorage.LoopTriggers = loopTriggers;
            }

            return true;
        }
    }
}
