/*
 * Connects the graph configurator dialog to the graph preset manager and to the open project's
 * graph data. When a project opens, the view initialises its combo boxes and lists the presets.
 * The preset list is read directly from the manager on each access. For a given physical unit and
 * category, it offers the series identifiers of the enabled data. Adding, importing, deleting and
 * updating presets are passed on to the manager. Deletion asks the user first and reports a
 * failure as an error.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.GraphPresets;
using EvraRen.Domain.Repository;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Dialogs.Views;
using EvraRen.Presenter.Services;
using EvraRen.Presenter.Windows;

namespace EvraRen.Presenter.Dialogs
{
    public class GraphConfiguratorPresenter : MasterViewProjectLifetimeAwarePresenter<IGraphConfiguratorView>
    {
        /// <summary>
        /// Taken from GraphPresetManager.Instance once, when the presenter is constructed.
        /// </summary>
        private readonly GraphPresetManager _presetManager = GraphPresetManager.Instance;

        protected GraphConfiguratorPresenter(EvraRenApplicationUiServices appServices,
            IGraphConfiguratorView view)
            : base(appServices, view)
        {
        }

        public IReadOnlyList<GraphPreset> GraphPresets => _presetManager.Presets;

        protected override void OnProjectOpened()
        {
            // Combo boxes are initialised before the preset list is populated.
            MasterView.InitializeComboboxes();
            MasterView.PopulateGraphPresetList(GraphPresets);
        }

        protected override void OnProjectClosing()
        {
            return;
        }

        public List<GraphDataSeriesIdentifier> GetAvailableValues(GraphPhysicalUnit unit,
            GraphDataCategoryType category)
        {
            // With no open project, the null-conditional makes the whole chain return null rather
            // than an empty list, so callers must handle null.
            return ProjectStorageOrNull?
                .GetReferenceGraphData(ExternalDataBackstopType.None)
                .GetEnabledGraphDataUnits(unit, category)
                .Select(item => item.SeriesIdentifier)
                .ToList();
        }
        public void AddNewGraphPreset(GraphPreset preset)
        {
            _presetManager.AddGraphPreset(preset);
        }

        public GraphPreset ImportGraphPreset(string fileName)
        {
            // A null result from LoadFromFile is returned as is, and nothing is added.
            GraphPreset loadedGraphPreset = _presetManager.LoadFromFile(fileName);
            if (loadedGraphPreset != null)
            {
                AddNewGraphPreset(loadedGraphPreset);
            }
            return loadedGraphPreset;
        }

        public void DeletePresetWithConfirmation(GraphPreset preset)
        {
            // Only an explicit Yes deletes; No or any other result does nothing.
            if (MessageReporter.AskYesNoQuestion(
                    Properties.PresenterStrings.graphPresetRemovalConfirmation, false).Result == EnhancedDialogResult.Yes)
            {
                try
                {
                    _presetManager.DeleteGraphPreset(preset);
                }
                catch (Exception e)
                {
                    string problemMessage =
                        Properties.PresenterStrings.ResourceManager.GetString("cannotRemoveGraphPreset",
                            CultureInfo.InvariantCulture);
                    MessageReporter.ReportError(
                        Properties.PresenterStrings.cannotRemoveGraphPreset,
                        problemMessage, e);
                }
            }
        }

        public void UpdateAndSaveChangesIfEditable(GraphPreset originalPreset, GraphPreset updatedPreset)
        {
            // The manager decides whether the original is editable and whether anything is saved.
            _presetManager.UpdateAndSaveChangesIfEditable(originalPreset, updatedPreset);
        }

    }
}
