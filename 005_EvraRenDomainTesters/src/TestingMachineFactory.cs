/*
 * Exposes a WCF service that, on request, builds one testing machine of a chosen kind and
 * publishes it over a named pipe at a fixed address. Each Create method refuses to run while a
 * host exists, then constructs its machine and passes it to CreateTestingMachineServiceHost. That
 * method disposes any earlier machine, stores the new one and opens a ServiceHost around that
 * instance. Shutdown disposes the machine, closes the host and raises ShutdownRequested, after
 * which a new machine can be created again.
 */
using System;
using System.ServiceModel;

namespace EvraRen.Domain.Testers
{
    /// <summary>
    /// The single instance context means one factory object serves every call, so the machine and
    /// host fields are shared across calls; exception details are returned to clients in faults.
    /// </summary>
    [ServiceBehavior(IncludeExceptionDetailInFaults = true, InstanceContextMode = InstanceContextMode.Single)]
    public class TestingMachineFactory : ITestingMachineFactory
    {
        #region Fields

        /// <summary>
        /// The current machine, kept so it can be disposed before it is replaced or at shutdown.
        /// </summary>
        private ITestingMachine _testingMachine;
        /// <summary>
        /// Non-null while a machine is published; every Create method checks it so that only one
        /// host exists.
        /// </summary>
        private ServiceHost _testingMachineServiceHost;

        #endregion

        #region Constructors

        public TestingMachineFactory()
        {
            Console.WriteLine("Creating testing machine factory.");
        }

        #endregion

        #region Properties

        /// <summary>
        /// Set only by Shutdown and never reset here.
        /// </summary>
        public bool ShutdownRequested { get; private set; }

        #endregion

        #region Methods: creation

        public void CreateEdcTestingMachine(DoliEdcParameters pars, string productName)
        {
            // Guards against a second host. The guard clears after Shutdown or after a failed host
            // open, since both set the field to null.
            if (_testingMachineServiceHost != null)
            {
                throw new InvalidOperationException("Currently, only one service host may be active at a time!");
            }

            Console.WriteLine("Creating EDC testing machine.");

            var edcTestingMachine = new EdcTestingMachine(pars, productName);
            // The generic argument picks the endpoint's service contract, here
            // IControllableTestingMachine rather than plain ITestingMachine.
            CreateTestingMachineServiceHost<IControllableTestingMachine>(ServiceAddresses.DoliEdcServiceAddress, edcTestingMachine);
        }

        public void CreateSobriEcuTestingMachine(InputOutputHelper.ComDataParameters pars, int samplingRateHz)
        {
            if (_testingMachineServiceHost != null)
            {
                throw new InvalidOperationException("Currently, only one service host may be active at a time!");
            }

            Console.WriteLine("Creating SobriECU testing machine.");

            var ecuTestingMachine = new SobriEcuTestRig(pars, samplingRateHz);
            CreateTestingMachineServiceHost<IControllableTestingMachine>(ServiceAddresses.TalraraEcuServiceAddress, ecuTestingMachine);
        }

        public void CreateDigitalInput(InputOutputHelper.ComDataParameters pars, DigitalInputFormat format)
        {
            if (_testingMachineServiceHost != null)
            {
                throw new InvalidOperationException("Currently, only one service host may be active at a time!");
            }

            Console.WriteLine("Creating digital input testing machine.");

            var digitalInput = new DigitalInput(pars, format);
            CreateTestingMachineServiceHost<ITestingMachine>(ServiceAddresses.DigitalInputServiceAddress, digitalInput);
        }

        public void CreateMccAnalogInput(AnalogInputParameters pars)
        {
            if (_testingMachineServiceHost != null)
            {
                throw new InvalidOperationException("Currently, only one service host may be active at a time!");
            }

            Console.WriteLine("Creating MCC analog input testing machine.");

            var mccAnalogInput = new MccAnalogInput(pars);
            CreateTestingMachineServiceHost<ITestingMachine>(ServiceAddresses.MccAnalogInputServiceAddress, mccAnalogInput);
        }

        public void CreateAdvantechAnalogInput(AnalogInputParameters pars)
        {
            if (_testingMachineServiceHost != null)
            {
                throw new InvalidOperationException("Currently, only one service host may be active at a time!");
            }

            Console.WriteLine("Creating Advantech analog input testing machine.");

            // The Advantech input is given an AiCtrlFactory, which creates either the instant or
            // the waveform control depending on its flag.
            var advantechAnalogInput = new AdvantechAnalogInput(pars, new Advantech.AiCtrlFactory());
            CreateTestingMachineServiceHost<ITestingMachine>(ServiceAddresses.AdvantechAnalogInputServiceAddress, advantechAnalogInput);
        }

        public void CreateTensoampAnalogInput(InputOutputHelper.ComDataParameters connectionPars, AnalogInputParameters inputPars, int samplingRateHz)
        {
            if (_testingMachineServiceHost != null)
            {
                throw new InvalidOperationException("Currently, only one service host may be active at a time!");
            }

            Console.WriteLine("Creating Tensoamp analog input testing machine.");

            var tensoampAnalog = new TensoampAnalogInput(connectionPars, inputPars, samplingRateHz);
            CreateTestingMachineServiceHost<ITestingMachine>(ServiceAddresses.TensoampAnalogInputServiceAddress, tensoampAnalog);
        }

        public void CreateTensoampAnalogBridge(InputOutputHelper.ComDataParameters connectionPars, AnalogInputParameters inputPars, int samplingRateHz, TensoampChannelConfigs configs)
        {
            if (_testingMachineServiceHost != null)
            {
                throw new InvalidOperationException("Currently, only one service host may be active at a time!");
            }

            Console.WriteLine("Creating Tensoamp analog bridge input testing machine.");

            var tensoampAnalogBridge = new TensoampAnalogBridgeInput(connectionPars, inputPars, samplingRateHz, configs);
            // The bridge machine is published under IAnalogBridgeTestingMachine.
            CreateTestingMachineServiceHost<IAnalogBridgeTestingMachine>(ServiceAddresses.TensoampAnalogBridgeInputServiceAddress, tensoampAnalogBridge);
        }
        #endregion

        public void Shutdown()
        {
            // A machine that is not IDisposable stays referenced here; only disposable machines
            // are released and cleared.
            var disposable = _testingMachine as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
                _testingMachine = null;
            }

            // The host is closed after the machine is disposed, then set to null so the Create
            // guards pass again.
            if (_testingMachineServiceHost != null)
            {
                _testingMachineServiceHost.Close();
                _testingMachineServiceHost = null;
            }

            ShutdownRequested = true;
        }

        #region Methods: private

        private void CreateTestingMachineServiceHost<T>(string addressStr, T testingMachine)
            where T : ITestingMachine
        {
            // A machine can remain here without a host when a previous host open failed, so it is
            // disposed before being replaced.
            var previousTestingMachine = _testingMachine as IDisposable;
            if (previousTestingMachine != null)
            {
                previousTestingMachine.Dispose();
            }
            _testingMachine = testingMachine;

            var address = new Uri(addressStr);
            // Named pipes limit the endpoint to the local machine, and transport security is
            // switched off.
            var binding = new NetNamedPipeBinding(NetNamedPipeSecurityMode.None);
            // The host wraps the given instance, so every client call reaches this one machine
            // object.
            _testingMachineServiceHost = new ServiceHost(testingMachine, address);

            try
            {
                _testingMachineServiceHost.AddServiceEndpoint(typeof(T), binding, address);
                _testingMachineServiceHost.Open();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("Failed to create the testing machine service host! {0}", e);
                // Abort discards the failed host, and the field is cleared so later Create calls
                // are not blocked. The exception is rethrown to the caller, while _testingMachine
                // keeps the new machine.
                _testingMachineServiceHost.Abort();
                _testingMachineServiceHost = null;
                throw;
            }
        }

        #endregion
    }
}
