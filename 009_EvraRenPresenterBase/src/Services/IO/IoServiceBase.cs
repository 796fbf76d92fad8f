/*
 * Supplies the shared lifetime for input/output services. It holds the typed parameters and the
 * current project's services. When a project opens, it subscribes the derived handlers and makes
 * sure a stored service values entry of the right type exists. When the project closes, it
 * unsubscribes them. `ChangeServiceState` raises `StateChanged` only on a real change, and
 * `DataCounter` counts sends between polls of `GetAndResetDataCounter`.
 */
using System;
using EvraRen.Domain.DataTypes.IO;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Workflow;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Presenter.Base.Services.IO {
	/// <summary>Represents the base for all DCM io services.</summary>
	/// <remarks>For any live data a DCM IO service implementation must override
	/// <see cref="Start"/> and <see cref="Stop"/> (but perform <see
	/// cref="ChangeServiceState"/> thereby).</remarks>
	public abstract class IoServiceBase<TParams> : SingleDisposeObject, IService, IUiProjectLifetimeEventListener
		where TParams : ServiceParametersBase {
		/// <summary>
		/// Registers this instance as a project lifetime listener with the provider. It is released
		/// in `DisposeManagedResources`.
		/// </summary>
		readonly ProjectRegistrationDisposableHelper _projectHelper;
		/// <summary>
		/// Incremented by derived services per successful send, zeroed by `Start` in derived
		/// services, and read and zeroed by `GetAndResetDataCounter`.
		/// </summary>
		protected int DataCounter;
		ProjectUiServices _projectServicesOrNull;

		protected IoServiceBase(TParams concreteServiceParameters, IUiProjectLifetimeEventProvider projectProvider) {
			ConcreteServiceParameters = concreteServiceParameters ?? throw new ArgumentNullException(nameof(concreteServiceParameters));
			_projectHelper = new ProjectRegistrationDisposableHelper(projectProvider, this);
		}

		#region Service properties
		/// <summary>
		/// These three properties are null while no project is open, that is, before
		/// `OnProjectOpened` or after `OnProjectClosing`.
		/// </summary>
		protected ProjectStorage ProjectStorageOrNull => _projectServicesOrNull?.ProjectStorage;

		protected ShownFramesManager ShownFramesManagerOrNull => _projectServicesOrNull?.ShownFramesManager;

		protected UiTestManager TestManagerOrNull => _projectServicesOrNull?.TestManager;

		protected TParams ConcreteServiceParameters { get; private set; }
		#endregion

		#region IService properties

		public ServiceState ServiceState { get; private set; }

		public string ErrorMessage { get; private set; }

		public ServiceParametersBase ServiceParameters => ConcreteServiceParameters;

		public int Id => ServiceParameters.ServiceId;
		#endregion

		public abstract string Description { get; }

		public abstract bool IsRunning { get; }

		public event EventHandler StateChanged;

		void IUiProjectLifetimeEventListener.OnProjectOpened(ProjectUiServices services) {
			_projectServicesOrNull = services;

			// Dereferenced without null checks, so the given services must carry both a project
			// storage and a test manager.
			ProjectStorageOrNull.ComputedDataSet += OnProjectStorageComputedDataSet;
			TestManagerOrNull.TestStateChanged += OnTestStateChanged;
			TestManagerOrNull.WorkflowStateChanging += OnWorkflowStateChanging;

			AddServiceValuesToStorageIfMissing();
		}

		void IUiProjectLifetimeEventListener.OnProjectClosing() {
			// Unsubscribes before `_projectServicesOrNull` is cleared, because the getters read
			// through it.
			TestManagerOrNull.WorkflowStateChanging -= OnWorkflowStateChanging;
			TestManagerOrNull.TestStateChanged -= OnTestStateChanged;
			ProjectStorageOrNull.ComputedDataSet -= OnProjectStorageComputedDataSet;
			_projectServicesOrNull = null;
		}

		public void ChangeServiceParameters(ServiceParametersBase pars) {
			// A parameter object of another type throws here, before `Stop`, so the service is
			// left unchanged.
			ChangeServiceParameters((TParams) pars);
		}

		void ChangeServiceParameters(TParams pars) {
			Stop();
			// A null argument throws after `Stop`, so the service stays stopped and keeps its old
			// parameters.
			ConcreteServiceParameters = pars ?? throw new ArgumentNullException(nameof(pars));
			Start();
		}

		public abstract void Start();

		public abstract void Stop();

		public override string ToString() {
			return Description;
		}

		public int GetAndResetDataCounter() {
			int dataCounter = DataCounter;
			DataCounter = 0;
			return dataCounter;
		}

		protected abstract void OnProjectStorageComputedDataSet(object sender, FramesEventArgs e);

		protected abstract void OnTestStateChanged(object sender, TestStateEventArgs e);

		protected abstract void OnWorkflowStateChanging(UiTestManager.WorkflowState state);

		/// <summary>
		/// When the state is unchanged, nothing is raised and `ErrorMessage` is not replaced. For
		/// example, a second Error keeps the first message.
		/// </summary>
		protected void ChangeServiceState(ServiceState state, string errorMessage = "") {
			if (ServiceState != state) {
				ServiceState = state;
				ErrorMessage = errorMessage;
				StateChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		protected abstract ServiceValuesBase CreateServiceOutputValues();

		void AddServiceValuesToStorageIfMissing() {
			if (_projectServicesOrNull == null) {
				return;
			}

			IoServiceOutputValuesStorage storage = SettingsLocator.Instance.GetSettings<Domain.DataTypes.Settings.HiddenSettings>()
				.IoServiceOutputValuesStorage;
			ServiceValuesBase storedProjectData = storage.GetOutputValues(ServiceParameters.ServiceId);
			ServiceValuesBase requestedFreshProjectData = CreateServiceOutputValues();
			if (requestedFreshProjectData == null) {
				return;
			}
			// There are three cases. If no entry is stored, the fresh one is added. If the stored
			// entry has a different type, it is migrated and then replaced. If it has the same
			// type, the method returns without committing settings.
			if (storedProjectData == null) {
				storage.ServiceValues.Add(requestedFreshProjectData);
			} else if (storedProjectData.GetType() != requestedFreshProjectData.GetType()) {
				MigrateLegacyServiceValues(storedProjectData, requestedFreshProjectData);
				storage.ServiceValues.Remove(storedProjectData);
				storage.ServiceValues.Add(requestedFreshProjectData);
			} else {
				return;
			}
			SettingsLocator.Instance.CommitChangesInSettings<Domain.DataTypes.Settings.ComputationSettings>();
		}

		/// <summary>
		/// Called before the old entry is removed, so a derived service can copy values from it
		/// into the fresh one. By default it does nothing.
		/// </summary>
		protected virtual void MigrateLegacyServiceValues(ServiceValuesBase legacy, ServiceValuesBase fresh) {
		}

		#region Disposable pattern
		/// <summary>
		/// Releases only the project registration. Derived services dispose their own connections
		/// before calling this.
		/// </summary>
		protected override void DisposeManagedResources() {
			_projectHelper.Dispose();
		}
		#endregion
	}
}
