using System.Linq;
using EvraRen.Domain.Computation.Filtering;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Workflow;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Panels.Views;
using EvraRen.Presenter.Services;

namespace EvraRen.Presenter.Panels
{
    /// <summary>
    /// A presenter of the panel that contains the main user interface for value filtering.
    /// </summary>
    public class ValueFilteringPresenter : MasterViewProjectLifetimeAwarePresenter<IValueFilteringView>
    {        
        protected ValueFilteringPresenter(EvraRenApplicationUiServices appServices, IValueFilteringView view)
            : base(appServices, view)
        {
        }

        protected override void OnProjectOpened()
        {
            UpdateFilterList();
        }

        protected override void OnProjectClosing()
        {
        }

        protected override void OnTestStateChanging(object sender, TestStateEventArgs e)
        {
            base.OnTestStateChanging(sender, e);

            switch (e.TestState)
            {
                case DomainTestState.TestStarting:
                case DomainTestState.RecomputeStarting:
                    // Filter editing is locked while the test starts up and unlocked again at
                    // when the test or recomputation has stopped.
                    MasterView.EnableUi(false);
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
                    MasterView.EnableUi(true);
                    break;
            }
        }

        /// <summary>
        /// Gets a list of the names of existing value filters.
        /// </summary>
        /// <returns>Existing value filter names.</returns>
        public string[] GetExistingFilterNames()
        {
            return FilteringManagerOrNull.Presets.Select(item => item.Name).ToArray();
        }

        /// <summary>
        /// Gets a list of data series that can be filtered on.
        /// </summary>
        /// <returns>Data series</returns>
        public GraphDataSeriesIdentifier[] GetAvailableDataSeries()
        {
            // This uses the ValueFilters backstop rather than ExternalDataOrEmpty, so the series
            // listed are the ones valid for filtering.
            return ProjectStorageOrNull
                .GetReferenceGraphData(ExternalDataBackstopType.ValueFilters)
                .GetAllEnabledGraphDataUnits()
                .Select(item => item.SeriesIdentifier)
                .ToArray();
        }

        /// <summary>
        /// Adds a new value filter with the given settings.
        /// </summary>
        /// <param name="filter">The filter settings.</param>
        public void AddValueFilter(ValueFilter filter)
        {
            FilteringManagerOrNull.AddFilter(filter);
            // The view gets the full preset list again after each add, update or delete, so it
            // never keeps a stale copy.
            UpdateFilterList();
        }

        /// <summary>
        /// Updates the given value filter.
        /// </summary>
        /// <param name="oldFilter">The filter previous state to update.</param>
        /// <param name="newFilter">The new settings.</param>
        public void UpdateValueFilter(ValueFilter oldFilter, ValueFilter newFilter)
        {
            FilteringManagerOrNull.UpdateFilter(oldFilter, newFilter);
            UpdateFilterList();
        }

        /// <summary>
        /// Deletes the given value filter.
        /// </summary>
        /// <param name="filter">The filter to delete.</param>
        public void DeleteValueFilter(ValueFilter filter)
        {
            FilteringManagerOrNull.DeleteFilter(filter);
            UpdateFilterList();
        }

        /// <summary>
        /// Switches between calculating with range check or item limiting filters as specified by the given bool.
        /// </summary>
        /// <param name="filterName">The filter to switch.</param>
        /// <param name="activeNotInactive">A value indicating whether to set as active (range check).</param>
        public void SetValueFilterActive(string filterName, bool activeNotInactive)
        {
            // This changes the active state without refreshing the list; the manager's
            // notification is left to report the change.
            FilteringManagerOrNull.SetPresetNameAsActiveWithNotification(filterName, activeNotInactive);
        }

        private void UpdateFilterList()
        {
            MasterView.UpdateFilterList(FilteringManagerOrNull.Presets);
        }
    }
}
