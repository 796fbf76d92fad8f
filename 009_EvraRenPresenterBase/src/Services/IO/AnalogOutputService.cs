using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using log4net;
using EvraRen.Domain.DataTypes.IO;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.Repository;
using EvraRen.Utilities.DomainTools;
using EvraRen.Domain.Testers;
using EvraRen.Domain.Workflow;
using EvraRen.Presenter.Base.Services.IO;
using EvraRen.Presenter.Base.Management;
using EvraRen.Presenter.Base.Properties;

namespace EvraRen.Presenter.Base.Services.IO
{
    /// <summary>
    /// Default implementation of a service providing analog output to an analog port
    /// </summary>
    public class AnalogOutputService : IoServiceBase<AnalogOutputServiceParameters>, IRunnableService, ICalibratableAnalogService
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private IAnalogOutput _analogOutput;

        #region Constructors

        /// <summary>
        /// Creates an instance of this service.
        /// </summary>
        /// <param name="serviceParams">Service parameters.</param>
        /// <param name="projectProvider">Project lifetime event provider.</param>
        internal AnalogOutputService(AnalogOutputServiceParameters serviceParams, IUiProjectLifetimeEventProvider projectProvider)
            : base(serviceParams, projectProvider)
        {
        }

        #endregion //Constructors

        #region IService implementation

        // Material description represents concrete service type and parameters
        public override string Description => Properties.PresenterBaseStrings.analogOutputServiceName + " (" + ServiceParameters.UniqueIdentifier + ")";

        // isRunning flag in this service indicates whether IAnalogOutput instance is created
        public override bool IsRunning => _analogOutput != null;

        /// <summary>
        /// Starts IO service. Is called when Mercury project is to be started.
        /// </summary>
        public override void Start()
        {
            try
            {
                Initialize();
                DataCounter = 0;
                ChangeServiceState(ServiceState.Running, "");
            }
            catch (Exception ex)
            {
                DisposeAnalogOutputIfAny();
                Log.Error("Analog output device initialization failed!", ex);
                ChangeServiceState(ServiceState.Error, ex.Message);
            }
        }

        /// <summary>
        /// Stops IO service. Is called when Mercury project is to be stopped.
        /// </summary>
        public override void Stop()
        {
            DisposeAnalogOutputIfAny();
            ChangeServiceState(ServiceState.Stopped, "");
        }

        #endregion //IService implementation

        protected override ServiceValuesBase CreateServiceOutputValues()
        {
            return new AnalogOutputServiceValues { ServiceId = Id };
        }

        protected override void MigrateLegacyServiceValues(ServiceValuesBase legacy, ServiceValuesBase fresh)
        {
            if (legacy is GenericServiceValues old && fresh is AnalogOutputServiceValues freshValues)
            {
                // Legacy generic values map slot for slot: A to A through H to H. Slots that are
                // null on either side are left unchanged.
                CopyIdentifier(old.A, freshValues.A);
                CopyIdentifier(old.B, freshValues.B);
                CopyIdentifier(old.C, freshValues.C);
                CopyIdentifier(old.D, freshValues.D);
                CopyIdentifier(old.E, freshValues.E);
                CopyIdentifier(old.F, freshValues.F);
                CopyIdentifier(old.G, freshValues.G);
                CopyIdentifier(old.H, freshValues.H);
            }
        }

        private static void CopyIdentifier(GraphDataSeriesIdentifier source, AnalogOutputValue destination)
        {
            if (source != null && destination != null)
            {
                destination.Value = source;
            }
        }

        protected override void OnProjectStorageComputedDataSet(Object sender, FramesEventArgs e)
        {
            // IsRunning is true only while a device object exists; a send failure disposes it, so
            // later frames are ignored until the next Start.
            if (!IsRunning) return;
            var analogValues = GetAnalogValues();
            if (analogValues == null) return;

            foreach (var analogOutputValue in analogValues)
            {
                var somethingToBeSent = analogOutputValue.Value.ToString();
                // A series identifier whose text is empty means the channel is not assigned, so it
                // is skipped.
                if (string.IsNullOrEmpty(somethingToBeSent)) continue;

                //we need index to be able to read graph data appropriately
                GraphDataUnitBase gdUnit = ProjectStorageOrNull.GetGraphData(e.Index).GetEnabledGraphDataUnit(somethingToBeSent);

                // Skips channels whose graph unit is disabled or has no value for this frame; the
                // next channel is still sent.
                if (gdUnit == null || !gdUnit.DataValue.HasValue) continue;

                //timestamp (to us)
                var timestampUs = (UInt64)(ProjectStorageOrNull.FrameStorage.GetMeasuredData(e.Index).FrameRelativeTimeSeconds * 1000000d);
                //check whether value to be sent actually has percentual value
                var isGraphDataPercentual = gdUnit.PhysicalUnit == GraphPhysicalUnit.Percentage;
                //send and break the loop if it fails
                if (!SendData(analogOutputValue, gdUnit.DataValue.Value, isGraphDataPercentual, timestampUs)) return;
            }
        }

        protected override void OnTestStateChanged(Object sender, TestStateEventArgs e)
        {
            switch (e.TestState)
            {
                case DomainTestState.TestInitialized:
                    // The device is prepared and finalized only if it implements
                    // IPreparableAndFinalizableOutput; otherwise the cast gives null and nothing
                    // happens.
                    PrepareOutput(_analogOutput as IPreparableAndFinalizableOutput);
                    break;
                case DomainTestState.TestStopped:
                    FinalizeOutput(_analogOutput as IPreparableAndFinalizableOutput);
                    break;
            }
        }

        protected override void OnWorkflowStateChanging(UiTestManager.WorkflowState state) { }

        #region functionality

        private void DisposeAnalogOutputIfAny()
        {
            if (_analogOutput != null) { _analogOutput.Dispose(); _analogOutput = null; }
        }

        protected override void DisposeManagedResources()
        {
            DisposeAnalogOutputIfAny();
            base.DisposeManagedResources();
        }

        private void Initialize()
        {
            switch (ConcreteServiceParameters.AnalogOutputDevice)
            {
                case AnalogOutputDevice.Mcc:
                    InitMccOutput(ConcreteServiceParameters); break;
                case AnalogOutputDevice.Advantech:
                    InitAdvantechOutput(ConcreteServiceParameters); break;
                case AnalogOutputDevice.DigiGauge:
                    InitializeDigiGauge(ConcreteServiceParameters.DigiGaugeConnectionParams); break;
                default:
                    // An unknown device type throws here; Start catches it, disposes any device
                    // and reports Error.
                    throw new NotSupportedException("AnalogOutputDevice");
            }
        }

        private void InitMccOutput(AnalogOutputServiceParameters pars)
        {
            _analogOutput = new MccAnalogOutput(pars.DeviceNumber);
            Log.Info("MCC device initialization succeeded.");
        }

        /// <summary>
        /// Initializes an Advantech analog output device.
        /// </summary>
        /// <param name="pars">Service parameters.</param>
        private void InitAdvantechOutput(AnalogOutputServiceParameters pars)
        {
            _analogOutput = new AdvantechAnalogOutput(pars.DeviceNumber);
            Log.Info("Advantech device initialization succeeded.");
        }

        /// <summary>
        /// Initializes DigiGauge analog output device.
        /// </summary>
        /// <param name="comDataParameters">COM port parameters</param>
        private void InitializeDigiGauge(InputOutputHelper.ComDataParameters comDataParameters)
        {
            _analogOutput = new DigiGaugeOutput(comDataParameters);
            Log.Info("DigiGauge device initialization succeeded.");
        }

        private bool SendData(AnalogOutputValue pars, Double value, Boolean isPercentual, UInt64 timestampUs)
        {
            var min = isPercentual ? pars.MinOutputValueRelative : pars.MinOutputValueAbsolute;
            var max = isPercentual ? pars.MaxOutputValueRelative : pars.MaxOutputValueAbsolute;
            // Maps the value to the 0..1 range of its channel; for example value 7 with min 2 and
            // max 12 gives 0.5.
            var valueToBeSent = ClipAndNormalize(value, min, max);
            try
            {
                _analogOutput.SendValue(pars.ChannelNumber, valueToBeSent, timestampUs);
                DataCounter++;
                ChangeServiceState(ServiceState.Running, "");
                return true;
            }
            catch (Exception e)
            {
                // Any send error drops the device, so output stays off until the service is
                // started again.
                DisposeAnalogOutputIfAny();
                Log.Error(PresenterBaseStrings.analogOutputFailedToSendError, e);
                ChangeServiceState(ServiceState.Error, e.Message);
                return false;
            }
        }

        /// <summary>
        /// Out-of-range input is clamped first. If min equals max, the division by zero gives NaN.
        /// </summary>
        private Double ClipAndNormalize(Double value, Double min, Double max)
        {
            value = Math.Min(Math.Max(value, min), max);
            return (value - min) / (max - min);
        }

        private void FinalizeOutput(IPreparableAndFinalizableOutput output)
        {
            if (output == null) return;
            try
            {
                output.FinalizeOutput();
            }
            catch (Exception e)
            {
                DisposeAnalogOutputIfAny();
                Log.Error(PresenterBaseStrings.analogOutputFailedToSendError, e);
                ChangeServiceState(ServiceState.Error, e.Message);
            }
        }

        private void PrepareOutput(IPreparableAndFinalizableOutput output)
        {
            if (output == null) return;
            try
            {
                var analogOutputValues = GetAnalogValues();
                if (analogOutputValues != null)
                {
                    // The buffer length is a time converted to frames; for example 500 ms at 60
                    // fps gives 30. The fraction is truncated by the cast.
                    var outputBufferSize = (UInt32)(ConcreteServiceParameters.DigiGaugeBufferSizeMs / 1000.0 * ProjectStorageOrNull.CameraSet.RealFps);
                    // The same empty-identifier rule as in sending decides which channels are
                    // declared active.
                    var outputChannels = analogOutputValues.Where(val => !string.IsNullOrEmpty(val.Value.ToString())).Select(val => val.ChannelNumber).ToArray();
                    output.PrepareOutput(outputBufferSize, outputChannels);
                }
            }
            catch (Exception e)
            {
                DisposeAnalogOutputIfAny();
                Log.Error(PresenterBaseStrings.analogOutputFailedToSendError, e);
                ChangeServiceState(ServiceState.Error, e.Message);
            }
        }

        private IReadOnlyList<AnalogOutputValue> GetAnalogValues()
        {
            // Output values come from the shared hidden settings store keyed by this service Id;
            // null means none are stored or they are of another type.
            var outputValues = SettingsLocator.Instance.GetSettings<HiddenSettings>().IoServiceOutputValuesStorage.GetOutputValues(Id) as AnalogOutputServiceValues;
            return outputValues?.GetAllAnalogValues();
        }

        #endregion //functionality

        #region ICalibratableAnalogOutput implementation

        public void CalibrateChannel(Int32 channelIndex, AnalogCalibrationValue value)
        {
            // Calibration needs a running device that implements ICalibratableAnalogOutput;
            // otherwise, including when no device exists, this throws.
            if (!CalibrationSupported)
                throw new NotSupportedException("Analog output does not support channel calibration.");

            var calibratableOutput = (ICalibratableAnalogOutput)_analogOutput;
            try
            {
                calibratableOutput.CalibrateChannel(channelIndex, value);
                ChangeServiceState(ServiceState.Running, "");
            }
            catch (Exception e)
            {
                Log.Error(PresenterBaseStrings.analogOutputFailedToSendError, e);
                ChangeServiceState(ServiceState.Error, e.Message);
            }
        }

        public void FinalizeCalibration()
        {
            // finalize the calibration the same way we do on test stop (but without a raised event)
            FinalizeOutput(_analogOutput as IPreparableAndFinalizableOutput);
        }

        /// <summary>
        /// False whenever no device exists, because the type test on null fails.
        /// </summary>
        public Boolean CalibrationSupported => _analogOutput is ICalibratableAnalogOutput;

        #endregion //ICalibratableAnalogOutput implementation
    }
}
