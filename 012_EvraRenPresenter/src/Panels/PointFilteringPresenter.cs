/*
 * Keeps the point-filtering panel in line with the shared computation settings and writes the
 * user's choices back to them. The view is editable only while the project is unlocked and no test
 * or recomputation is running. It is disabled when a test or recomputation starts, and enabled
 * again after the stop or when data is cleared. Settings and data-cleared handlers are attached
 * when the project opens and detached when it closes.
 */
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.Workflow;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Panels.Views;
using EvraRen.Presenter.Services;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Presenter.Panels
{
	public class PointFilteringPresenter : MasterViewProjectLifetimeAwarePresenter<IPointFilteringView>
	{
		/// <summary>
		/// Assigned only when a project opens, so the two setters below need a project to have been
		/// opened first.
		/// </summary>
		private ComputationSettings _computationSettings;

		protected PointFilteringPresenter(EvraRenApplicationUiServices appServices, IPointFilteringView view) : base(appServices, view)
		{
		}

		protected override void OnProjectOpened()
		{
			_computationSettings = SettingsLocator.Instance.GetSettings<ComputationSettings>();
			_computationSettings.PropertyChanged += ComputationSettings_PropertyChanged;

			ProjectStorageOrNull.DataCleared += ProjectStorage_DataCleared;

			// The initial editability follows the project lock; a locked project starts with the
			// controls disabled.
			MasterView.EnableUi(!ProjectStorageOrNull.ProjectLocked);

			MasterView.SetPointFilteringParams(_computationSettings.PointFilteringParameters);
		}

		protected override void OnProjectClosing()
		{
			MasterView.EnableUi(enableNotDisable: false);

			_computationSettings.PropertyChanged -= ComputationSettings_PropertyChanged;

			ProjectStorageOrNull.DataCleared -= ProjectStorage_DataCleared;
		}

		protected override void OnTestStateChanging(object sender, TestStateEventArgs e)
		{
			base.OnTestStateChanging(sender, e);

			switch (e.TestState)
			{
				case DomainTestState.TestStarting:
				case DomainTestState.RecomputeStarting:
					MasterView.EnableUi(enableNotDisable: false);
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
					// After a stop the controls come back only when the project is not locked.
					if (ProjectStorageOrNull.ProjectLocked == false)
						MasterView.EnableUi(enableNotDisable: true);
					break;
			}
		}

		// events


		private void ComputationSettings_PropertyChanged(object sender, ComputationSettingPropertyName args)
		{
			MasterView.SetPointFilteringParams(_computationSettings.PointFilteringParameters);
		}

		private void ProjectStorage_DataCleared(object sender, System.EventArgs e)
		{
			// Clearing data re-enables the controls unless a live test or recomputation is still
			// running, so a clear during a run leaves them disabled.
			if (!TestManagerOrNull.LiveTestRunning && !TestManagerOrNull.RecomputationRunning)
				MasterView.EnableUi(enableNotDisable: true);
		}

		//
		// Methods
		//
		public void SetPointFilterType(FilterType filterType)
		{
			// The shared parameters object is changed in place, then the settings are committed so
			// the change is kept.
			_computationSettings.PointFilteringParameters.FilterType = filterType;
			SettingsLocator.Instance.CommitChangesInSettings<ComputationSettings>();
		}

		public void SetFilteredTimeWindowSize(double windowSize)
		{
			_computationSettings.PointFilteringParameters.FilteredTimeWindowSize = windowSize;
			SettingsLocator.Instance.CommitChangesInSettings<ComputationSettings>();
		}
	}
}
