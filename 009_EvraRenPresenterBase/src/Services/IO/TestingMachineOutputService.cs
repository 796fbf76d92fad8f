/*
 * Sends selected graph values from computed frames to the controllable testing machine, at most
 * one batch per configured interval. Start checks that a controllable machine exists, sets the
 * running flag, starts the stopwatch and resets DataCounter. Stop clears the flag and pauses the
 * stopwatch. Once the interval has elapsed, each user value whose series is enabled and has a
 * value is sent with its sensor type, and each successful send increments DataCounter. A missing
 * machine or a testing machine fault switches the service to Error and clears the running flag.
 */
using log4net;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.IO;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Testers;
using EvraRen.Domain.Workflow;
using EvraRen.Presenter.Base.Properties;
using EvraRen.Utilities.DomainTools;
using System;
using System.Diagnostics;
using System.Reflection;
using System.ServiceModel;
using InputOutputHelper;

namespace EvraRen.Presenter.Base.Services.IO
{
    public class TestingMachineOutputService : IoServiceBase<TestingMachineOutputServiceParameters>, IRunnableService
    {
        private readonly TestingMachineManager _testingMachineManager;
        /// <summary>
        /// Set by Start and cleared by Stop and by send failures; IsRunning returns only this flag.
        /// </summary>
        private bool _isRunning;
        /// <summary>
        /// Measures time since the last batch. Stop pauses it without resetting, so after a restart
        /// the elapsed time continues and the first batch may go out at once.
        /// </summary>
        private readonly Stopwatch _watch = new Stopwatch();

        public TestingMachineOutputService(TestingMachineOutputServiceParameters serviceParams, TestingMachineManager testingMachineManager, IUiProjectLifetimeEventProvider projectProvider) : base(serviceParams, projectProvider)
        {
            _testingMachineManager = testingMachineManager ?? throw new ArgumentNullException(nameof(testingMachineManager));
        }

        public override string Description => PresenterBaseStrings.testingMachineOutputServiceName;

        public override bool IsRunning => _isRunning;

        public override void Start()
        {
            if (_testingMachineManager.ControlableTestingMachineOrNull != null)
            {
                _isRunning = true;
                _watch.Start();
                DataCounter = 0;
                Log.Info("Starting Testing Machine output service.");
                ChangeServiceState(ServiceState.Running, "");
            }
            else
            {
                Log.Warn("Starting Testing Machine output service failed. Testing Machine is not connected.");
                ChangeServiceState(ServiceState.Error, PresenterBaseStrings.testingMachineOutputServiceStartError);
            }
        }

        public override void Stop()
        {
            _isRunning = false;
            _watch.Stop();
            Log.Info("Testing Machine output service stopped.");
            ChangeServiceState(ServiceState.Stopped, "");
        }

        protected override void OnTestStateChanged(object sender, TestStateEventArgs e)
        {

        }

        protected override void OnWorkflowStateChanging(UiTestManager.WorkflowState state)
        {

        }

        protected override void OnProjectStorageComputedDataSet(object sender, FramesEventArgs e)
        {
            // Example: with SendingIntervalMs at 500 and a frame every 100 ms, values go out on
            // about every fifth frame; frames in between are dropped, not queued. The timer
            // restarts even if no values end up being sent.
            if (!IsRunning || _watch.ElapsedMilliseconds < ConcreteServiceParameters.SendingIntervalMs)
            {
                return;
            }
            _watch.Restart();

            if (SettingsLocator.Instance.GetSettings<HiddenSettings>().IoServiceOutputValuesStorage.GetOutputValues(Id) is TestingMachineOutputServiceValues serviceValues)
            {
                GraphFrameData data = ProjectStorageOrNull.GetGraphData(e.Index, ExternalDataBackstopType.None);
                foreach (TestingMachineUserValue testingMachineUserValue in serviceValues.GetAllTestingMachineUserValues())
                {
                    string identifierString = testingMachineUserValue.Value.ToString();
                    if (string.IsNullOrEmpty(identifierString))
                    {
                        continue;
                    }
                    GraphDataUnitBase unit = data.GetEnabledGraphDataUnit(identifierString);
                    // Missing units, disabled units and units without a value are skipped, so no
                    // null is ever sent.
                    if (unit?.DataValue == null)
                    {
                        continue;
                    }

                    try
                    {
                        // The machine is re-read for each value. If it is gone, the rest of the
                        // batch is abandoned and the service goes to Error.
                        var testingMachine = _testingMachineManager.ControlableTestingMachineOrNull;
                        if (testingMachine == null)
                        {
                            Log.Warn("Testing Machine output service stopped sending. Testing Machine is not connected.");
                            ChangeServiceState(ServiceState.Error, PresenterBaseStrings.testingMachineOutputServiceStartError);
                            _isRunning = false;
                            return;
                        }
                        testingMachine.SetValue(unit.DataValue.Value, testingMachineUserValue.SensorType);
                        DataCounter++;
                    }
                    catch (FaultException<TestingMachineFault> e1)
                    {
                        ChangeServiceState(ServiceState.Error, e1.Detail.LocalizedMessage);
                        _isRunning = false;
                    }
                }
            }
        }

        /// <summary>
        /// The values carry Id, the key used by GetOutputValues when frames are processed.
        /// </summary>
        protected override ServiceValuesBase CreateServiceOutputValues()
        {
            return new TestingMachineOutputServiceValues
            { ServiceId = Id };
        }

        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
