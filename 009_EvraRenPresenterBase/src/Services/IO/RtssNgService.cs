/*
 * Connects an RtssNg serial link to the live test. Opening the COM port from the service
 * parameters is what makes the service count as running. Start and stop requests from the device
 * start or stop the live test through the test manager. While the service runs, each computed
 * frame's values for the series selected as L, Q, A and B in the stored output settings are handed
 * to the device as its last values. Each message received from the device increments DataCounter.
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
using System.Reflection;
using InputOutputHelper;

namespace EvraRen.Presenter.Base.Services.IO
{

    public class RtssNgService : IoServiceBase<RtssNgServiceParameters>, IRunnableService
    {
        /// <summary>
        /// Created and owned by this service. Its handlers are detached before it is disposed in
        /// DisposeManagedResources.
        /// </summary>
        private readonly RtssNg _rtssNg;

        public RtssNgService(RtssNgServiceParameters serviceParams, IUiProjectLifetimeEventProvider projectProvider) : base(serviceParams, projectProvider)
        {
            _rtssNg = new RtssNg();
            _rtssNg.StartRequested += RtssNg_StartRequested;
            _rtssNg.StopRequested += RtssNg_StopRequested;
            _rtssNg.MessageReceived += RtssNg_RequestReceived;
        }

        /// <summary>
        /// The values carry this service's Id, the same key used by GetOutputValues when frames are
        /// processed.
        /// </summary>
        protected override ServiceValuesBase CreateServiceOutputValues()
        {
            return new HpVideoServiceValues
            {
                ServiceId = Id
            };
        }

        /// <summary>
        /// Left empty, like the workflow override below: this service reacts to neither event.
        /// </summary>
        protected override void OnTestStateChanged(object sender, TestStateEventArgs e)
        {

        }

        protected override void OnWorkflowStateChanging(UiTestManager.WorkflowState state)
        {

        }

        /// <summary>
        /// Nothing is sent while the port is closed. If the stored values are missing or of another
        /// type, the frame is ignored.
        /// </summary>
        protected override void OnProjectStorageComputedDataSet(object sender, FramesEventArgs e)
        {
            if (!IsRunning)
            {
                return;
            }

            if (SettingsLocator.Instance.GetSettings<HiddenSettings>().IoServiceOutputValuesStorage.GetOutputValues(Id) is HpVideoServiceValues serviceValues)
            {
                // A project storage is assumed to be present whenever frames are computed.
                GraphFrameData data = ProjectStorageOrNull.GetGraphData(e.Index, ExternalDataBackstopType.None);
                ProcessValue(data, serviceValues.L, RtssNgValueType.L);
                ProcessValue(data, serviceValues.Q, RtssNgValueType.Q);
                ProcessValue(data, serviceValues.A, RtssNgValueType.A);
                ProcessValue(data, serviceValues.B, RtssNgValueType.B);
            }
        }

        protected override void DisposeManagedResources()
        {
            _rtssNg.StartRequested -= RtssNg_StartRequested;
            _rtssNg.StopRequested -= RtssNg_StopRequested;
            _rtssNg.MessageReceived -= RtssNg_RequestReceived;
            _rtssNg.Dispose();
            base.DisposeManagedResources();
        }

        public override void Start()
        {
            try
            {
                // If Open throws, the state becomes Error with the exception message, and
                // DataCounter keeps its previous value.
                _rtssNg.Open(ConcreteServiceParameters.ComPortParameters);
                DataCounter = 0;
                ChangeServiceState(ServiceState.Running, "");
            }
            catch (Exception e)
            {
                ChangeServiceState(ServiceState.Error, e.Message);
            }
        }

        public override void Stop()
        {
            // The state becomes Stopped even when no port was open.
            _rtssNg.CloseIfAny();
            ChangeServiceState(ServiceState.Stopped, "");
        }
        public override string Description => PresenterBaseStrings.rtssNgServiceName + " (" + ServiceParameters.UniqueIdentifier + ")";

        /// <summary>
        /// Reads the port's open state directly; there is no separate running flag.
        /// </summary>
        public override bool IsRunning => _rtssNg.IsOpen;


        /// <summary>
        /// An empty identifier string, or a series that is not enabled in this frame, leaves the
        /// device's last value unchanged. An enabled unit with a null DataValue is passed on as
        /// null.
        /// </summary>
        private void ProcessValue(GraphFrameData graphDataMm, GraphDataSeriesIdentifier value, RtssNgValueType type)
        {
            string identifier = value.ToString();
            if (string.IsNullOrEmpty(identifier))
            {
                return;
            }
            GraphDataUnitBase unit = graphDataMm.GetEnabledGraphDataUnit(identifier);
            if (unit != null)
            {
                UpdateLastValue(type, unit.DataValue);
            }
        }


        /// <summary>
        /// Any value type outside these four cases is ignored.
        /// </summary>
        private void UpdateLastValue(RtssNgValueType valueType, double? value)
        {
            switch (valueType)
            {
                case RtssNgValueType.L:
                    _rtssNg.SetLastValueL(value);
                    break;
                case RtssNgValueType.Q:
                    _rtssNg.SetLastValueQ(value);
                    break;
                case RtssNgValueType.A:
                    _rtssNg.SetLastValueA(value);
                    break;
                case RtssNgValueType.B:
                    _rtssNg.SetLastValueB(value);
                    break;
            }
        }

        /// <summary>
        /// The test manager's result is only logged. This handler and the stop handler below call
        /// TestManagerOrNull without checking it for null.
        /// </summary>
        private void RtssNg_StartRequested(object sender, EventArgs e)
        {
            Log.Info("HP Video Service: Start requested.");

            if (!TestManagerOrNull.StartLiveTest(true, true))
            {
                Log.Warn("HP Video Service: Start test failed!");
            }
        }

        private void RtssNg_StopRequested(object sender, EventArgs e)
        {
            Log.Info("HP Video Service: Stop requested.");

            if (!TestManagerOrNull.StopLiveTest(true, true))
            {
                Log.Warn("HP Video Service: Stop test failed!");
            }
        }

        /// <summary>
        /// Counts received messages; Start resets the count to 0.
        /// </summary>
        private void RtssNg_RequestReceived(object sender, EventArgs e)
        {
            DataCounter++;
        }

        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
