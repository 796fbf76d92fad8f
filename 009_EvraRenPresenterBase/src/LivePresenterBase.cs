/*
 * Base for presenters whose views open and close: it holds the application UI services, tracks an
 * initialized flag, and guards the message reporter and project manager so they can be read only
 * while initialized. The interface methods drive the lifecycle. On first show it runs the derived
 * OnWindowOpen and then subscribes to the reporter's blocking-operation events. On closing it
 * unsubscribes before running OnWindowClose. Derived classes must call SetInitialized inside
 * OnWindowOpen and SetReleased inside OnWindowClose, because the reporter getter throws outside
 * that window.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using log4net;
using EvraRen.Presenter.Base.Services;
using EvraRen.Utilities;

namespace EvraRen.Presenter.Base
{
    public abstract class LivePresenterBase<T> : IInitializablePresenter
        where T : UiProjectLifetimeManagerBase
    {
        /// <summary>
        /// The logger.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private bool _initialized;

        protected LivePresenterBase(IApplicationUiServices applicationUiServices)
        {
            AppUiServices = applicationUiServices ?? throw new ArgumentNullException(nameof(applicationUiServices));
        }

        internal IApplicationUiServices AppUiServices { get; }

        public IMessageReporter MessageReporter
        {
            get
            {
                CheckInitialized();
                return AppUiServices.MessageReporter;
            }
        }

        protected T ProjectManager
        {
            get
            {
                CheckInitialized();
                // This is a direct cast, so if the registered project manager is not a T it throws
                // InvalidCastException.
                return (T)AppUiServices.ProjectManager;
            }
        }

        #region IInitializablePresenter members

        bool IInitializablePresenter.Initialized => _initialized;

        /// <summary>
        /// Called when the first view this logic is presenting becomes visible.
        /// Setup any datasource binding in this method.
        /// </summary>
        void IInitializablePresenter.InitializeOnFirstShow()
        {
            // This must come before the subscriptions below, since MessageReporter throws until
            // the derived open step has called SetInitialized.
            OnWindowOpen();

            MessageReporter.BlockingOperationStarting += MessageReporterOnBlockingOperationStarting;
            MessageReporter.BlockingOperationFinished += MessageReporterOnBlockingOperationFinished;
        }

        /// <summary>
        /// Called when all the attached views are being released.
        /// </summary>
        void IInitializablePresenter.ReleaseOnClosing()
        {
            // Unsubscribing has to happen before OnWindowClose, whose SetReleased would make
            // MessageReporter throw.
            MessageReporter.BlockingOperationStarting -= MessageReporterOnBlockingOperationStarting;
            MessageReporter.BlockingOperationFinished -= MessageReporterOnBlockingOperationFinished;

            OnWindowClose();
        }

        #endregion IInitializablePresenter members

        /// <summary>
        /// Marks presenter as initialized and registers itself with the instance checker
        /// </summary>
        protected void SetInitialized()
        {
            // Calling this twice without SetReleased in between throws, and so does calling
            // SetReleased without a prior SetInitialized.
            if (_initialized)
                throw new InvalidOperationException("Object has already been initialized.");
            _initialized = true;
            InstanceChecker.Instance.Add(GetType());
        }

        /// <summary>
        /// Marks presenter as not initialized and unregisters itself from the instance checker
        /// </summary>
        protected void SetReleased()
        {
            if (!_initialized)
                throw new InvalidOperationException("Object has not been initialized.");
            _initialized = false;
            InstanceChecker.Instance.Remove(GetType());
        }

        protected abstract void OnWindowOpen();

        protected abstract void OnWindowClose();

        /// <summary>
        /// The compiler fills in the calling member and line, so the fatal log names the getter
        /// that was used too early.
        /// </summary>
        protected void CheckInitialized([CallerMemberName] string methodName = null, [CallerLineNumber] int lineNumber = 0)
        {
            if (!_initialized)
            {
                Log.Fatal($"_initialized is set to false! [{methodName}:{lineNumber}]");
                throw new InvalidOperationException("Operation cannot be performed because the object is not initialized.");
            }
        }

        protected abstract void MessageReporterOnBlockingOperationStarting(object sender, EventArgs e);

        protected abstract void MessageReporterOnBlockingOperationFinished(object sender, EventArgs e);
    }
}
