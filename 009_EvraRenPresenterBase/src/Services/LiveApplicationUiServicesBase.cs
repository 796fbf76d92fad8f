/*
 * Base for the application-level UI services: the constructor builds and wires the heartbeat
 * provider, UI command queue, domain services, UI state manager, project manager, IO service
 * manager, heartbeat rate changer and, if licensed, a trigger monitor. Construction order follows
 * dependencies: the project manager needs the domain project manager and the UI state manager, and
 * the IO service manager needs the project manager. Errors raised during domain setup are
 * collected in ErrLogger and shown later by ReportInitializationErrorsIfAny.
 * DisposeManagedResources releases the owned members, with the domain services last.
 */
using System;
using System.Collections.Generic;
using EvraRen.Domain.Cameras.CameraTypes;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.Workflow;
using EvraRen.LicenseManager;
using EvraRen.Presenter.Base.Properties;
using EvraRen.Presenter.Base.Services.IO;
using EvraRen.Presenter.Base.Services.UiStates;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Presenter.Base.Services
{
	/// <summary>
	/// This class manages general Io resources, recources for the one open project and all the UI services
	/// that are needed by domain layer as interface implementations.
	/// It creates Io Manager, Domain manager and Project manager that hides Domain manager, with
	/// separation of open/close project phases.
	/// It can also handle logging initialization, Ui State changing...
	/// It implements domain layer interface that is accessed with closed project interface,
	/// so that Domain manager object is hidden at this level.
	/// </summary>
	public abstract class LiveApplicationUiServicesBase : SingleDisposeThreadInstanceObject, IApplicationIoServices, IApplicationUiServices
	{
		private readonly HeartBeatProvider _heartBeatProvider;
		private readonly HeartBeatRateChanger _heartBeatRateChanger;
		private readonly IoServiceManager _ioServiceManager;
		private readonly TriggerMonitor _triggerMonitor;
		private readonly IMessageReporter _messageReporter;
		private readonly CommandQueue _uiCommandQueue;
		private readonly UiStateManager _uiStateManager;
		private readonly IViewFactory _viewFactory;
		private readonly UiProjectLifetimeManagerBase _projectManager;

		/// <summary>
		/// Created by the property initializer before the constructor body runs, so it is ready to
		/// pass to ApplicationDomainServices.
		/// </summary>
		protected DeferredErrorLogger ErrLogger { get; } = new DeferredErrorLogger();

		protected LiveApplicationUiServicesBase(IViewFactory viewFactory, IMessageReporter messageReporter, string testers32BExe, IOServiceParameters ioServiceParams, IUiProjectManagerFactory projectManagerFactory, IApiServerFactory apiServerFactory, ChronosShowDialogMethod showDialogMethod)
			: base(ThreadAccessCheckerMode.UseDispatcherThreadAbstraction)
		{
			// Checked up front, before any member is created.
			if (apiServerFactory is null)
			{
				throw new ArgumentNullException("apiServerFactory");
			}

			var systemSettings = SettingsLocator.Instance.GetSettings<SystemSettings>();

			_viewFactory = viewFactory;
			_messageReporter = messageReporter;
			// One provider is shared by the command queue, the project UI services factory and the
			// rate changer; the lambda gives it UiHeartBeatTimer instances.
			_heartBeatProvider = new HeartBeatProvider(() => new UiHeartBeatTimer());
			_uiCommandQueue = new CommandQueue(_heartBeatProvider, ThreadAccessCheckerMode.UseDispatcherThreadAbstraction);
			AppDomainServices = new ApplicationDomainServices(testers32BExe, ErrLogger, systemSettings, showDialogMethod);

			_uiStateManager = new UiStateManager();
			var projectUiServicesFactory = new ProjectUiServices.Factory(messageReporter, _heartBeatProvider, _uiStateManager);
			_projectManager = projectManagerFactory.Create(messageReporter, viewFactory, AppDomainServices.ProjectManager, _uiStateManager, projectUiServicesFactory);
			// Registers the UI project manager with the domain project manager so that it receives
			// project lifetime notifications.
			AppDomainServices.ProjectManager.RegisterListener(_projectManager);

			_ioServiceManager = new IoServiceManager(messageReporter, _uiStateManager, ioServiceParams, AppDomainServices.TestingMachineManager, _projectManager, apiServerFactory);

			// Built after the UI state manager exists, because its constructor reads the current
			// state and applies the settings immediately.
			_heartBeatRateChanger = new HeartBeatRateChanger(_heartBeatProvider, _uiStateManager, systemSettings);

			// Without the licensed feature no trigger monitor is created and the field stays null,
			// which is why Dispose uses a null-conditional call.
			if (RegistrationManager.Instance.CurrentMapper.GetFeatureBool(LicensedFeature.TriggerIOConfigurationModes))
				_triggerMonitor = new TriggerMonitor(_projectManager);
		}

		protected ApplicationDomainServices AppDomainServices { get; }

		public IHeartBeatProvider HeartBeatProvider => _heartBeatProvider;

		public IViewFactory ViewFactory => _viewFactory;

		public IMessageReporter MessageReporter => _messageReporter;

		UiProjectLifetimeManagerBase IApplicationUiServices.ProjectManager => _projectManager;

		public IIoServiceManager IoServiceManager => _ioServiceManager;

		public UiStateManager UiStateManager => _uiStateManager;

		public void ReportInitializationErrorsIfAny()
		{
			IReadOnlyCollection<string> errors = ErrLogger.GetErrors();
			// The message reporter is only called when at least one error was collected.
			if (errors.Count > 0)
			{
				MessageReporter.ReportErrors(PresenterBaseStrings.initErrorsStr, errors);
			}
		}

		protected override void DisposeManagedResources()
		{
			// The queue goes before the heartbeat provider it was built on, and the rate changer
			// unsubscribes before that provider is disposed.
			_uiCommandQueue.Dispose();
			_heartBeatRateChanger.Dispose();
			_heartBeatProvider.Dispose();

			_projectManager.Dispose();
			_ioServiceManager.Dispose();

			_triggerMonitor?.Dispose();
			// Disposed last, because the project and IO service managers were built on its
			// members.
			AppDomainServices.Dispose();
		}
	}
}
