using System;
using EvraRen.Utilities;

namespace EvraRen.Presenter.Base.Services
{
	/// <summary>
	/// Use this for your widget if you want it to auto-open a concrete <see cref="ProjectUiServices"/>
	/// acording to <see cref="ProjectLifetimeEventArgs"/>. This is a frequent case.
	/// Note this is not usable in non-disposable items since we need detach our events from
	/// those managed by.
	/// </summary>
	public class ProjectRegistrationHelper
	{
		/// <summary>
		/// The _initialized flag allows one Initialize per Release. A second Initialize without a
		/// Release, or a Release without an Initialize, throws InvalidOperationException.
		/// </summary>
		private bool _initialized;

		private IUiProjectLifetimeEventListener _projectEventListener;
		private IUiProjectLifetimeEventProvider _projectManager;
		private ProjectUiServices _projectServicesOrNull;

		private void SetAndCheckInjectedObjects(
			IUiProjectLifetimeEventProvider projectManager, IUiProjectLifetimeEventListener projectEventListener)
		{
			_projectManager = projectManager ?? throw new ArgumentNullException(nameof(projectManager));
			_projectEventListener = projectEventListener ?? throw new ArgumentNullException(nameof(projectEventListener));
		}

		public void Initialize(IUiProjectLifetimeEventProvider projectManager,
			IUiProjectLifetimeEventListener projectEventListener)
		{
			if (_initialized)
			{
				throw new InvalidOperationException("Already initialized.");
			}

			SetAndCheckInjectedObjects(projectManager, projectEventListener);
			_projectManager.ProjectOpened += ProjectManager_ProjectOpened;
			_projectManager.ProjectClosing += ProjectManager_ProjectClosing;

			// If a project is already open, the listener gets OnProjectOpened right away. Without
			// this it would only hear about projects opened later.
			if (!(_projectManager.ProjectUiServices is null))
			{
				RegisterProjectServices(_projectManager.ProjectUiServices); // This is the same as calling ProjectOpened.
			}

			_initialized = true;
		}

		public void Release()
		{
			if (!_initialized)
			{
				throw new InvalidOperationException("Not initialized.");
			}

			// Any open registration is closed before unsubscribing, so the listener always gets
			// OnProjectClosing for each OnProjectOpened it received.
			UnregisterProjectServices(); // This is the same as calling ProjectClosing before unsubscribe.
			_projectManager.ProjectOpened -= ProjectManager_ProjectOpened;
			_projectManager.ProjectClosing -= ProjectManager_ProjectClosing;

			_initialized = false;
		}

		/// <summary>
		/// At most one project's services can be registered. A second open without a close in
		/// between throws.
		/// </summary>
		private void RegisterProjectServices(ProjectUiServices services)
		{
			if (!(_projectServicesOrNull is null))
			{
				throw new InvalidOperationException($"{nameof(UnregisterProjectServices)}() must be called first.");
			}

			_projectServicesOrNull = services ?? throw new ArgumentNullException(nameof(services));
			_projectEventListener.OnProjectOpened(services);
		}

		private void UnregisterProjectServices()
		{
			// Closing with nothing registered does nothing, so Release and repeated closing events
			// are harmless.
			if (_projectServicesOrNull is null)
			{
				return;
			}

			_projectEventListener.OnProjectClosing();
			_projectServicesOrNull = null;
		}

		private void ProjectManager_ProjectOpened(object sender, ProjectLifetimeEventArgs e)
		{
			RegisterProjectServices(e.ProjectUiServices);
		}

		private void ProjectManager_ProjectClosing(object sender, ProjectLifetimeEventArgs e)
		{
			UnregisterProjectServices();
		}
	}

	/// <summary>
	/// The direct derived that supports auto-init and auto-release in constructor and Dispose.
	/// </summary>
	public sealed class ProjectRegistrationDisposableHelper : ProjectRegistrationHelper, IDisposable
	{
		/// <summary>
		/// Initialize runs in the constructor and Release in Dispose. Disposing twice throws,
		/// because Release requires the helper to be initialized.
		/// </summary>
		public ProjectRegistrationDisposableHelper(
			IUiProjectLifetimeEventProvider projectManager, IUiProjectLifetimeEventListener projectEventListener)
		{
			Initialize(projectManager, projectEventListener);
		}

		public void Dispose()
		{
			Release();
		}
	}
}
