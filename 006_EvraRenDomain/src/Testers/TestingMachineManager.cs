using System;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.ServiceModel;
using System.Threading.Tasks;
using log4net;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.LicenseManager;
using EvraRen.Utilities;

namespace EvraRen.Domain.Testers
{
    /// <summary>
    /// The client side of the testing-machine program (EvraRen.Domain.Testers.exe): starts that program, asks its
    /// factory service for the machine that the settings name and talks to the machine's service over named pipes.
    /// When no machine is set, or the program or its services cannot be reached, <see cref="TestingMachine"/> is a
    /// <see cref="NullTestingMachine"/> and the reason is added to the encountered errors.
    /// </summary>
    public sealed class TestingMachineManager : SingleDisposeObject, ITestingMachineCallback
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private const int ProgramStartTimeoutMs = 30000;

        private Process _testersProcess;
        private ChannelFactory<ITestingMachineFactory> _factoryChannelFactory;
        private ITestingMachineFactory _factory;
        private ChannelFactory _machineChannelFactory;
        private double? _originPositionMm;

        public TestingMachineManager(string testers32BExe, TestingMachineParameters testingMachineParameters,
            TensoampChannelConfigs tensoampChannelConfigs, DeferredErrorLogger encounteredErrors)
        {
            if (testingMachineParameters == null)
                throw new ArgumentNullException(nameof(testingMachineParameters));
            if (encounteredErrors == null)
                throw new ArgumentNullException(nameof(encounteredErrors));

            // TestingMachine is set before any early return or failure, so it is never null. With
            // no machine selected it stays a NullTestingMachine.
            TestingMachine = new NullTestingMachine();
            if (testingMachineParameters.ActiveTestingMachine == TestingMachineType.None)
            {
                return;
            }

            try
            {
                // The program must be started first: StartTestersProgram returns only once the
                // factory service is open, so the channel created next has a service to reach.
                StartTestersProgram(testers32BExe);
                // Security is off on this binding, and the same binding is reused for the
                // machine's channel.
                var binding = new NetNamedPipeBinding(NetNamedPipeSecurityMode.None);
                _factoryChannelFactory = new ChannelFactory<ITestingMachineFactory>(binding, ServiceAddresses.TestingMachineFactoryServiceAddress);
                _factory = _factoryChannelFactory.CreateChannel();
                // Subscribe is the first call over the machine channel, so it is where an
                // unreachable machine service shows up.
                TestingMachine = CreateTestingMachine(testingMachineParameters, tensoampChannelConfigs, binding);
                TestingMachine.Subscribe();
            }
            catch (Exception ex)
            {
                Log.Error($"Failed to connect the testing machine {testingMachineParameters.ActiveTestingMachine}!", ex);
                encounteredErrors.Add($"The testing machine ({testingMachineParameters.ActiveTestingMachine}) could not be connected: {ex.Message}");
                // The program may already be running and channels may be half open, so they are
                // closed before falling back to the null machine.
                CloseConnection();
                TestingMachine = new NullTestingMachine();
            }
        }

        /// <summary>
        /// Raised when the machine reports that its test has finished, successfully or with an error.
        /// </summary>
        public event EventHandler TestingMachineTestFinished;

        /// <summary>
        /// Raised when the start/stop button of the machine is pressed.
        /// </summary>
        public event EventHandler TestingMachineStartOrStopButtonPressed;

        public ITestingMachine TestingMachine { get; private set; }

        /// <summary>
        /// Null when the machine is not controllable; starting and stopping then do nothing.
        /// </summary>
        public IControllableTestingMachine ControlableTestingMachineOrNull => TestingMachine as IControllableTestingMachine;

        /// <summary>
        /// Starts the active testing procedure on a controllable machine: its cycles when they are enabled, else a
        /// continuous move at the test speed. The position at the start is kept as the origin to return to.
        /// </summary>
        public void StartTestingMachine()
        {
            IControllableTestingMachine machine = ControlableTestingMachineOrNull;
            if (machine == null)
            {
                return;
            }

            TestingProcedure procedure = TestingProcedureManager.Instance.ActiveProcedure;
            // The position is read before the move starts, so a later return goes to where the
            // machine stood. It stays until the next start.
            _originPositionMm = machine.GetLastSensorData().PositionMm;
            if (procedure.CycleParameters.Enabled)
            {
                machine.StartCycle(procedure.CycleParameters, procedure.ChannelSupervision);
            }
            else
            {
                // Any direction other than Up moves down.
                machine.MoveContinuously(procedure.GeneralParameters.MoveDirection == MoveDirection.Up,
                    procedure.GeneralParameters.TestMovementSpeedMmPerSec, procedure.ChannelSupervision);
            }
        }

        /// <summary>
        /// Stops a controllable machine and, where the active procedure asks for it, moves it back to where the
        /// test started.
        /// </summary>
        public void StopTestingMachineAndReturnToOrigin()
        {
            IControllableTestingMachine machine = ControlableTestingMachineOrNull;
            if (machine == null)
            {
                return;
            }

            // The machine is stopped before any move back to the origin.
            machine.Stop();
            TestingProcedure procedure = TestingProcedureManager.Instance.ActiveProcedure;
            // No origin is known until a test was started here, so a stop without a start never
            // moves the machine.
            if (procedure.GeneralParameters.ReturnToOriginAfterTest && _originPositionMm.HasValue)
            {
                machine.MoveToPos(_originPositionMm.Value, procedure.GeneralParameters.TestMovementSpeedMmPerSec);
            }
        }

        #region ITestingMachineCallback

        void ITestingMachineCallback.OnTestFinished()
        {
            TestingMachineTestFinished?.Invoke(this, EventArgs.Empty);
        }

        void ITestingMachineCallback.OnTestStartButtonPressed()
        {
            TestingMachineStartOrStopButtonPressed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Messages from the machine are only logged.
        /// </summary>
        void ITestingMachineCallback.OnLocalizedUserMessage(string msg)
        {
            Log.Info(msg);
        }

        #endregion

        /// <summary>
        /// Disposing shuts the program down and closes the channels.
        /// </summary>
        protected override void DisposeManagedResources()
        {
            CloseConnection();
        }

        private void StartTestersProgram(string testers32BExe)
        {
            // The program gets the current UI culture name as its language. Shell execute must be
            // off for standard output to be redirected.
            var startInfo = new ProcessStartInfo(testers32BExe, $"/L:{CultureInfo.CurrentUICulture.Name}")
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardOutput = true,
            };
            _testersProcess = Process.Start(startInfo);

            // The program prints its token once the factory service is open.
            Task<string> firstLine = _testersProcess.StandardOutput.ReadLineAsync();
            // Each line is waited for up to 30 s. A timeout, or a null line when the program's
            // output ends, stops the loop and throws. Lines other than the token are skipped, so
            // the total wait can go past 30 s.
            while (firstLine.Wait(ProgramStartTimeoutMs) && firstLine.Result != null)
            {
                if (firstLine.Result == ServiceAddresses.ServiceInitializationConfirmationToken)
                {
                    return;
                }
                firstLine = _testersProcess.StandardOutput.ReadLineAsync();
            }
            throw new TimeoutException($"{testers32BExe} did not open its testing machine factory service.");
        }

        private ITestingMachine CreateTestingMachine(TestingMachineParameters pars, TensoampChannelConfigs tensoampChannelConfigs, NetNamedPipeBinding binding)
        {
            // In each case the factory creates the machine in the program first, so a service
            // exists at the address by the time the channel is used.
            switch (pars.ActiveTestingMachine)
            {
                case TestingMachineType.DoliEdc:
                    _factory.CreateEdcTestingMachine(pars.DoliEdcParameters, RegistrationManager.Instance.CurrentMapper.ProductName);
                    return OpenMachineChannel<IControllableTestingMachine>(ServiceAddresses.DoliEdcServiceAddress, binding);
                case TestingMachineType.SobriEcu:
                    _factory.CreateSobriEcuTestingMachine(pars.DigitalInputComPortParameters, pars.SamplingRateHz);
                    return OpenMachineChannel<IControllableTestingMachine>(ServiceAddresses.TalraraEcuServiceAddress, binding);
                case TestingMachineType.MccAnalogInput:
                    _factory.CreateMccAnalogInput(pars.AnalogInputParameters);
                    return OpenMachineChannel<ITestingMachine>(ServiceAddresses.MccAnalogInputServiceAddress, binding);
                case TestingMachineType.AdvantechAnalogInput:
                    _factory.CreateAdvantechAnalogInput(pars.AnalogInputParameters);
                    return OpenMachineChannel<ITestingMachine>(ServiceAddresses.AdvantechAnalogInputServiceAddress, binding);
                case TestingMachineType.TensoampAnalogInput:
                    _factory.CreateTensoampAnalogInput(pars.DigitalInputComPortParameters, pars.AnalogInputParameters, pars.SamplingRateHz);
                    return OpenMachineChannel<ITestingMachine>(ServiceAddresses.TensoampAnalogInputServiceAddress, binding);
                case TestingMachineType.TensoampAnalogBridgeInput:
                    _factory.CreateTensoampAnalogBridge(pars.DigitalInputComPortParameters, pars.AnalogInputParameters, pars.SamplingRateHz, tensoampChannelConfigs);
                    return OpenMachineChannel<IAnalogBridgeTestingMachine>(ServiceAddresses.TensoampAnalogBridgeInputServiceAddress, binding);
                case TestingMachineType.DigitalInput:
                    _factory.CreateDigitalInput(pars.DigitalInputComPortParameters, pars.DigitalInputFormat);
                    return OpenMachineChannel<ITestingMachine>(ServiceAddresses.DigitalInputServiceAddress, binding);
                default:
                    // An unknown type ends in the constructor's catch, which leaves the null
                    // machine.
                    throw new NotSupportedException(pars.ActiveTestingMachine.ToString());
            }
        }

        private T OpenMachineChannel<T>(string address, NetNamedPipeBinding binding)
            where T : ITestingMachine
        {
            // The instance context routes the machine's callbacks to this object. Only the latest
            // channel factory is kept, since one manager holds one machine.
            var channelFactory = new DuplexChannelFactory<T>(new InstanceContext(this), binding, address);
            _machineChannelFactory = channelFactory;
            return channelFactory.CreateChannel();
        }

        /// <summary>
        /// Asks the program to shut down where its factory can be reached, closes the channels and makes sure the
        /// program ends.
        /// </summary>
        private void CloseConnection()
        {
            // The program is asked to shut down while the factory channel is still open. A failure
            // is only logged so that closing carries on. Clearing the field keeps a second call
            // from asking again.
            if (_factory != null)
            {
                try
                {
                    _factory.Shutdown();
                }
                catch (Exception ex)
                {
                    Log.Warn("The testing machine program could not be asked to shut down.", ex);
                }
                _factory = null;
            }

            AbortOrClose(_machineChannelFactory);
            _machineChannelFactory = null;
            AbortOrClose(_factoryChannelFactory);
            _factoryChannelFactory = null;

            if (_testersProcess != null)
            {
                // The program gets 2 s to end by itself. After it is killed, the wait has no
                // limit.
                if (!_testersProcess.WaitForExit(2000))
                {
                    _testersProcess.Kill();
                    _testersProcess.WaitForExit();
                }
                _testersProcess.Dispose();
                _testersProcess = null;
            }
        }

        private static void AbortOrClose(ChannelFactory channelFactory)
        {
            if (channelFactory == null)
            {
                return;
            }
            // Close is tried only from the Opened state. From any other state, or when Close
            // throws, Abort ends the factory.
            if (channelFactory.State == CommunicationState.Opened)
            {
                try
                {
                    channelFactory.Close();
                    return;
                }
                catch (Exception)
                {
                }
            }
            channelFactory.Abort();
        }
    }
}
