using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using log4net;
using EvraRen.Domain.DataTypes.IO;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Workflow;
using EvraRen.Utilities;
using EvraRen.Presenter.Base.Management;
using EvraRen.Presenter.Base.Properties;

namespace EvraRen.Presenter.Base.Services.IO
{
    /// <summary>
    /// Default implementation of a service running the Mercury API Adapter
    /// </summary>
    public class ApiAdapterService : IoServiceBase<ApiAdapterServiceParameters>, IRunnableService
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private bool _isRunning;
        /// <summary>
        /// The process handle is added to this Job right after start, and the job is disposed in
        /// ReleaseProcess before the process object.
        /// </summary>
        private Process exeProcess;
        private Job exeProcessJob;
        private int localPort, remotePort;
        private readonly Stopwatch _watch = new Stopwatch();
        private PeriodicThreadTimer _timer;
        /// <summary>
        /// Health-check period in milliseconds: the adapter is pinged every 10 s while the service
        /// runs.
        /// </summary>
        private const int TIMER_INTERVAL_MS = 10000;
        private const string SERVER_ADDRESS = "127.0.0.1";
        /// <summary>
        /// Fixed port passed to the adapter as --server.port; CheckAppHealth polls this same port,
        /// so the two must match.
        /// </summary>
        private const int HEALTH_CHECK_PORT = 11338;

        #region Constructors

        public ApiAdapterService(ApiAdapterServiceParameters serviceParams,
            IUiProjectLifetimeEventProvider projectProvider)
            : base(serviceParams, projectProvider)
        {
            // These values are read again in Start, so parameter changes made after construction
            // are picked up on the next start.
            localPort = serviceParams.LocalPortNumber;
            remotePort = serviceParams.RemotePortNumber;
        }

        #endregion //Constructors

        #region IService implementation

        public override string Description => Properties.PresenterBaseStrings.apiAdapterServiceName + " (" + ServiceParameters.UniqueIdentifier + ")";

        // flag indicates whether the Adapter application is running
        public override bool IsRunning => _isRunning;

        public override void Start()
        {
            // A new timer is created on every Start; ReleaseProcess unsubscribes and disposes it
            // and sets the field back to null.
            _timer = TimerFactory.CreateTimerWithTickInterval(TIMER_INTERVAL_MS);
            _timer.NextTick += CheckAppHealth;

            // StartApplication catches its own exceptions, so this block still marks the service
            // running and starts the timer if the launch fails; the first health check then
            // reports Error.
            try
            {
                remotePort = ConcreteServiceParameters.RemotePortNumber;
                localPort = ConcreteServiceParameters.LocalPortNumber;
                StartApplication();
                _isRunning = true;
                _watch.Start();
                _timer.Start();
                DataCounter = 0;
                // State stays Idle until the first successful health check, about 10 s later,
                // switches it to Running.
                ChangeServiceState(ServiceState.Stopped, "");
            }
            catch (Exception ex)
            {
                Log.Warn("Starting API Adapter service failed.");
                ChangeServiceState(ServiceState.Error, ex.Message);
            }
        }

        public override void Stop()
        {
            try
            {
                _timer?.Stop();
                _isRunning = false;
                _watch.Stop();
                Log.Info("API Adapter service stopped.");
                DataCounter = 0;
                ChangeServiceState(ServiceState.Stopped, "");
                // This runs last, so the timer is already stopped when its handler is detached and
                // it is disposed.
                ReleaseProcess();
            }
            catch (Exception ex)
            {
                ChangeServiceState(ServiceState.Error, ex.Message);
                Log.Warn("Stopping API Adapter service failed.", ex);
            }
        }
        #endregion //IService implementation

        #region Overriden methods

        protected override void OnTestStateChanged(Object sender, TestStateEventArgs e) { }

        protected override void OnWorkflowStateChanging(UiTestManager.WorkflowState state) { }

        protected override void OnProjectStorageComputedDataSet(Object sender, FramesEventArgs e) { }

        protected override ServiceValuesBase CreateServiceOutputValues() => null;

        #endregion //Overriden methods

        #region Private methods

        private void StartApplication()
        {
            try
            {
                exeProcess = new Process();
                exeProcessJob = new Job();

                // Searches only the top level of the 64-bit Program Files folder for a directory
                // whose name contains "API-Adapter".
                string findingPath = Environment.ExpandEnvironmentVariables("%ProgramW6432%") + @"\";
                string path = Directory.EnumerateDirectories(findingPath)
                    .Where(s => s.Contains("API-Adapter"))
                    .SingleOrDefault();
                exeProcess.StartInfo.FileName = path + "/api-adapter.exe";
                // The adapter connects back to this application on localPort at the loopback
                // address, listens on remotePort for its remote side, and serves health checks on
                // HEALTH_CHECK_PORT.
                exeProcess.StartInfo.Arguments = "--evraren.server.address=" + SERVER_ADDRESS + 
                    " --evraren.server.port=" + localPort + 
                    " --alpha.server.port=" + remotePort +
                    " --server.port=" + HEALTH_CHECK_PORT + 
                    " --hide.tray.icon=true";

                exeProcess.Start();
                // Assigning the process to the job happens after Start, so the process briefly
                // runs outside the job.
                exeProcessJob.AddProcess(exeProcess.Handle);
            }
            catch (Exception ex)
            {
                ChangeServiceState(ServiceState.Error, ex.Message);
                Log.Warn("Starting API Adapter service from " + exeProcess.StartInfo.FileName + " failed.", ex);
            }

        }

        private void ReleaseProcess()
        {
            exeProcessJob?.Dispose();
            exeProcess?.Dispose();
            if (_timer != null)
            {
                _timer.NextTick -= CheckAppHealth;
                _timer.DisposeIfValid();
                _timer = null;
            }
        }

        /// <summary>
        /// Runs on the timer tick and sets the running flag and state from the adapter's reply, not
        /// from the process object.
        /// </summary>
        private void CheckAppHealth(Object sender, EventArgs e)
        {
            var uri = $"http://{ SERVER_ADDRESS }:{ HEALTH_CHECK_PORT }/actuator/health/ping";
            try
            {
                var output = WebHelper.GetResponse(new Uri(uri));

                // Any reply containing "UP" counts as healthy; every other reply, and every
                // exception, sets Error.
                if (output.Contains("UP")) { _isRunning = true; ChangeServiceState(ServiceState.Running, ""); }
                else { _isRunning = false; ChangeServiceState(ServiceState.Error, ""); }
            }
            catch (Exception ex)
            {
                // Unable to perform a health check, adapter aplication is probably not running
                Log.Error("Unable to perform a health check! API Adapter is probably not running!", ex);
                _isRunning = false;
                ChangeServiceState(ServiceState.Error, "");
            }
        }

        #endregion
    }
}
