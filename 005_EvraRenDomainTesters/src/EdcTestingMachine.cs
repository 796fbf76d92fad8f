using System;
using System.Linq;
using System.ServiceModel;
using Doli.DoPE;
using EvraRen.Domain.Testers.Properties;
using EvraRen.Utilities;

namespace EvraRen.Domain.Testers
{
    /// <summary>
    ///     Doli EDC testing machine. Works like a WCF service: http://msdn.microsoft.com/en-us/library/ms730294.aspx
    ///     Inherits from <see cref="TestingMachineBase" />.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class EdcTestingMachine : TestingMachineBase, IControllableTestingMachine
    {
        /// <summary>
        /// Armed first when an additional condition is enabled; its check message is what arms the
        /// termination check, so OnCheckMsg treats this id differently from every other id.
        /// </summary>
        private const DoPE.CHK_ID InitialCheckId = DoPE.CHK_ID.CHK_PROGRSTART;

        // This check is used to signal the change to the supervision pars TerminationCondition.
        // The final supervision check is a continuing check, so the device will continue moving until the
        // TerminationCondition is triggered.
        // This is done because the EDC device only triggers end happens only if another check is already set when the
        // final check passes.
        private const DoPE.CHK_ID TerminationCheckId = DoPE.CHK_ID.CHK_USER;
        /// <summary>
        /// Stays null if the constructor throws; DisposeManagedResources tolerates that and
        /// GetIsConnected reports false.
        /// </summary>
        private Edc _edc;
        /// <summary>
        /// Written by the DoPE data callback and read by the display timer and GetLastSensorData;
        /// its values are null until the first data message arrives.
        /// </summary>
        private SensorData _lastSensorData;
        private PeriodicThreadTimer _refreshDisplayTimer;
        /// <summary>
        /// Holds the termination condition while the additional check is pending; OnCheckMsg arms
        /// it and then clears it once a later check fires.
        /// </summary>
        private TestingMachineChannelSupervisionParams _terminationCondition;
        /// <summary>
        /// Shared out variable for every DoPE call that takes a transaction number; SelSetup passes
        /// it twice, and nothing reads the value back.
        /// </summary>
        private short _tan = -1;

        public EdcTestingMachine(DoliEdcParameters pars, string productName)
        {
            Initialize(pars, productName);
        }

        private void Initialize(DoliEdcParameters pars, string productName)
        {
            try
            {
                // Throws DoPEException on an API version mismatch, which the catch below turns
                // into a fault before any device handle exists.
                DoPE.CheckApi(pars.Version);
                _edc = new Edc(DoPE.OpenBy.OPENBY_USB, pars.DeviceId);
                // Scale factors per sensor channel: position and extension use 1000, and the other
                // channels use 1.
                var userScale = new DoPE.UserScale
                {
                    [DoPE.SENSOR.SENSOR_FORCE] = 1,
                    [DoPE.SENSOR.SENSOR_POS] = 1000,
                    [DoPE.SENSOR.SENSOR_EXT] = 1000,
                    [DoPE.SENSOR.SENSOR_4] = 1,
                    [DoPE.SENSOR.SENSOR_5] = 1,
                    [DoPE.SENSOR.SENSOR_6] = 1,
                    [DoPE.SENSOR.SENSOR_7] = 1,
                    [DoPE.SENSOR.SENSOR_8] = 1
                };

                // Handlers, the remote display and the refresh timer are attached only if the
                // setup selection succeeds; on failure the object stays built and only a user
                // message is raised.
                if (IsEdcOk(_edc.Setup.SelSetup((DoPE.SETUP_NUMBER)(short)pars.SetupNumber, userScale, ref _tan, ref _tan)))
                {
                    _edc.Eh.OnDataHdlr += OnData;
                    _edc.Eh.OnCommandErrorHdlr += OnCommandError;
                    _edc.Eh.OnPosMsgHdlr += OnPosMsg;
                    _edc.Eh.OnCheckMsgHdlr += OnCheckMsg;
                    _edc.Eh.OnRuntimeErrorHdlr += OnRuntimeErrorMsg;
                    _edc.Eh.OnShieldMsgHdlr += OnShieldMsgHdlr;
                    _edc.Eh.OnKeyMsgHdlr += OnKeyMsgHdlr;
                    _edc.Display.Clear();
                    _edc.Display.HeadLine(productName);
                    // Unlocking also enables the remote keys, so OnKeyMsgHdlr can see the stop
                    // key.
                    UnlockRmc();
                    SetMotorState(true);
                    // The display refreshes every 1000 ticks of the interval; it only reads the
                    // last sample and does not poll the device.
                    _refreshDisplayTimer = TimerFactory.CreateTimerWithTickInterval(1000);
                    _refreshDisplayTimer.NextTick += RefreshDisplayTimer_NextTick;
                    _refreshDisplayTimer.Start();
                }
            }
            catch (DoPEException ex)
            {
                var faultMessage = TesterTypes.doliEdc + " " + TesterTypes.initFailed;
                // The fault reason uses invariant-culture strings while the message uses the UI
                // culture, so callers get both a localized and a neutral text.
                var faultReason = TesterTypes.ResourceManager.GetString("doliEdc", System.Globalization.CultureInfo.InvariantCulture) + " " +
                                  TesterTypes.ResourceManager.GetString("initFailed", System.Globalization.CultureInfo.InvariantCulture);
                throw new FaultException<TestingMachineFault>(new TestingMachineFault(faultMessage, faultReason), ex.ToString());
            }
        }

        /// <summary>
        /// With an additional condition, that condition is armed first and ends at its limit, and
        /// the termination condition is deferred until its check message arrives. Without one, the
        /// termination condition is armed directly and the movement continues.
        /// </summary>
        private void SetCheck(TestingMachineChannelSupervision pars)
        {
            if (pars.AdditionalCondEnabled)
            {
                SetCheck(pars.AdditionalCondition, InitialCheckId, DoPE.ACTION.ACTION_END_AT_LIMIT);
                _terminationCondition = pars.TerminationCondition;
            }
            else
            {
                SetCheck(pars.TerminationCondition, TerminationCheckId, DoPE.ACTION.ACTION_CONTINUE);
            }
        }

        private void SetCheck(TestingMachineChannelSupervisionParams pars, DoPE.CHK_ID id, DoPE.ACTION action)
        {
            var initialOffset = 0.0;
            var limitValue = pars.Limit;
            var sensor = (DoPE.SENSOR)(short)pars.SensorType;
            var mode = (DoPE.CHK_MODE)pars.Mode;
            // The basic tare of the sensor is passed as the check offset, and absolute modes
            // subtract it from the limit. Example: a limit of 50 with a tare of 2 gives a limit of
            // 48.
            _edc.Tare.GetBasicTare(sensor, ref initialOffset);

            if (mode == DoPE.CHK_MODE.CHK_BELOW_ABS || mode == DoPE.CHK_MODE.CHK_ABOVE_ABS)
            {
                // when setting an absolute check for distance or extension, do not include the zero offset
                limitValue -= initialOffset;
            }

            IsEdcOk(_edc.Check.SetCheckX(id, sensor, limitValue, initialOffset, mode, action, DoPE.CTRL.CTRL_POSITION, 0, 0, 0, 0,
                ref _tan));
        }

        /// <summary>
        /// Each key maps to one bit of a 64-bit mask, so a key enum value at or above 64 would wrap
        /// the shift.
        /// </summary>
        private long GetKeyCode(DoPE.KEY key)
        {
            return 1L << (int)key;
        }

        /// <summary>
        /// A failed DoPE return code is reported as a user message and never thrown, so callers
        /// continue after any failure.
        /// </summary>
        private bool IsEdcOk(DoPE.ERR rc)
        {
            if (rc == DoPE.ERR.ERR_NONE)
            {
                return true;
            }

            var message = "EDC Error: " + rc.ToString();
            OnLocalizedUserMessage(message);
            return false;
        }

        /// <summary>
        /// The shield and key handlers are not unsubscribed here; only the device handle disposal
        /// ends them.
        /// </summary>
        protected override void DisposeManagedResources()
        {
            if (_edc != null)
            {
                _edc.Eh.OnDataHdlr -= OnData;
                _edc.Eh.OnCommandErrorHdlr -= OnCommandError;
                _edc.Eh.OnPosMsgHdlr -= OnPosMsg;
                _edc.Eh.OnCheckMsgHdlr -= OnCheckMsg;
                _edc.Eh.OnRuntimeErrorHdlr -= OnRuntimeErrorMsg;
                _edc.Dispose();
                _edc = null;
            }
            if (_refreshDisplayTimer != null)
            {
                _refreshDisplayTimer.Dispose();
                _refreshDisplayTimer = null;
            }
        }

        /// <summary>
        ///     Gets a value indicating whether the testing machine is connected.
        /// </summary>
        /// <returns><c>true</c> if the machine is connected, otherwise <c>false</c>.</returns>
        public bool GetIsConnected()
        {
            return _edc != null && _edc.IsConnected();
        }

        /// <summary>
        ///     Sets the motor state.
        /// </summary>
        /// <param name="onNotOff">
        ///     if set to <c>true</c> the motor is turned on; otherwise <c>false</c> to turn the motor off.
        /// </param>
        public void SetMotorState(bool onNotOff)
        {
            IsEdcOk(onNotOff ? _edc.Move.On() : _edc.Move.Off());
        }

        /// <summary>
        ///     Sets all sensors to zero.
        /// </summary>
        public void TareAll()
        {
            TareSensor(SensorType.ForceN);
            TareSensor(SensorType.PositionMm);
            TareSensor(SensorType.ExtensionMm);
            TareSensor(SensorType.Sensor3);
            TareSensor(SensorType.Sensor4);
            TareSensor(SensorType.Sensor5);
            TareSensor(SensorType.Sensor6);
            TareSensor(SensorType.Sensor7);
        }

        /// <summary>
        ///     Sets a sensor to zero.
        /// </summary>
        /// <param name="sensorType">Type of the sensor.</param>
        public void TareSensor(SensorType sensorType)
        {
            IsEdcOk(_edc.Tare.SetBasicTare((DoPE.SENSOR)(short)sensorType, DoPE.BASICTARE.SUBTRACT, 0));
        }

        /// <summary>
        ///     Starts a movement at a the current position
        ///     continuously upwards or downwards with a defined speed (in mm/sec).
        /// </summary>
        /// <param name="moveUpNotDown">if set to <c>true</c> the movement is upwards; otherwise <c>false</c>.</param>
        /// <param name="speedMmPerSec">The speed in mm per second.</param>
        /// <param name="pars">Optional: The pars for supervision, e.g. stop criterion.</param>
        public void MoveContinuously(bool moveUpNotDown, double speedMmPerSec, TestingMachineChannelSupervision pars = null)
        {
            // A target of plus or minus 10000 mm acts as an unreachable end point, so the move
            // runs until it is halted or a check fires.
            double position = moveUpNotDown ? 10000 : -10000;
            MoveToPos(position, speedMmPerSec);
            if (pars != null && pars.Enabled)
            {
                // The check is set after the move starts, so it supervises the move that is
                // already running.
                SetCheck(pars);
            }
        }

        /// <summary>
        ///     Moves the machine to the specified position.
        /// </summary>
        /// <param name="position">The position to reach in [mm].</param>
        /// <param name="speedMmPerSec"></param>
        public void MoveToPos(double position, double speedMmPerSec)
        {
            IsEdcOk(_edc.Move.Pos(DoPE.CTRL.CTRL_POSITION, speedMmPerSec, position, ref _tan));
        }

        /// <summary>
        ///     Starts the cycle.
        /// </summary>
        /// <param name="pars">The pars.</param>
        /// <param name="supervisionPars">Optional: The supervision pars.</param>
        public void StartCycle(TestingMachineCycleParams pars, TestingMachineChannelSupervision supervisionPars = null)
        {
            var sweepFrequency = pars.SweepFrequency;
            var sweepAmplitude = pars.SweepAmplitude;
            var sweepOffset = pars.SweepOffset;
            var superposition = pars.Superposition;
            // An undefined waveform falls back to sinusoidal.
            WaveForm waveForm = !Enum.IsDefined(typeof(WaveForm), pars.WaveForm) ? WaveForm.Sine : pars.WaveForm;

            // Each up and each down count as a cycle on the device, so 5 full cycles are sent as
            // 10.
            IsEdcOk(_edc.Move.DynCycles(
                (DoPE.WAVEFORM)waveForm,
                false,
                DoPE.DYN_PEAKCTRL.DYN_PEAKRATE,
                (DoPE.CTRL)(short)pars.SensorType,
                pars.Relative,
                pars.SpeedToStart,
                pars.Offset,    // wave offset
                pars.Amplitude, // wave amplitude
                pars.HaltAtPlusAmplitude,
                pars.HaltAtMinusAmplitude,
                pars.Frequency, // wave frequency
                pars.CycleCount * 2, // wave cycles for Doli are counting an UP and down as 2 cycles
                pars.SpeedToStart,
                pars.Amplitude,
                (DoPE.SWEEP_MODE)sweepFrequency.Mode,
                sweepFrequency.End,
                sweepFrequency.Time,
                sweepFrequency.Count,
                (DoPE.SWEEP_MODE)sweepOffset.Mode,
                sweepOffset.End,
                sweepOffset.Time,
                sweepOffset.Count,
                (DoPE.SWEEP_MODE)sweepAmplitude.Mode,
                sweepAmplitude.End,
                sweepAmplitude.Time,
                sweepAmplitude.Count,
                (DoPE.SUPERPOS_MODE)superposition.Mode,
                superposition.Frequency,
                superposition.Amplitude,
                (DoPE.SOFTLOOP_MODE)pars.SoftLoopPars.Mode,
                (DoPE.SENSOR)(short)pars.SoftLoopPars.SensorType,
                pars.SoftLoopPars.Value1,
                pars.SoftLoopPars.Value2,
                pars.SoftLoopPars.Scale,
                ref _tan));

            // add the termination check after the start of the movement, because this switches the device into wave mode
            if (supervisionPars != null && supervisionPars.Enabled)
            {
                SetCheck(supervisionPars);
            }
        }

        /// <summary>
        ///     Stops the machine.
        /// </summary>
        public void Stop()
        {
            IsEdcOk(_edc.Move.SHalt(ref _tan));
        }

        /// <summary>
        ///     Preloads the machine up to a defined load or position
        /// </summary>
        /// <param name="pars">The parameters for the preload operation.</param>
        public void Preload(TestingMachinePreloadParams pars)
        {
            var edcLimitmode = (DoPE.LIMITMODE)pars.LimitMode;
            // Moves under position control at the given speed until the destination load is
            // passed, bounded by the limit position in the given limit mode.
            IsEdcOk(_edc.Move.PosExt(DoPE.CTRL.CTRL_POSITION, pars.Speed, edcLimitmode, pars.LimitPosition,
                DoPE.CTRL.CTRL_LOAD, pars.DestinationLoad, DoPE.DESTMODE.DEST_OVER, ref _tan));
        }

        /// <summary>
        ///     Gets the last data read by the testing machine, i.e. load and displacement.
        /// </summary>
        /// <returns>The last received data of the intitial testing system.</returns>
        public SensorData GetLastSensorData()
        {
            return _lastSensorData;
        }

        /// <summary>
        /// Locks the remote control, i.e. prevents the machine from doing any action.
        /// </summary>
        public void LockRmc()
        {
            // Keys of the mask (second argument) that the first argument leaves out are disabled.
            long keyCode = GetKeyCode(DoPE.KEY.KEY_UP) |
                           GetKeyCode(DoPE.KEY.KEY_DOWN) |
                           GetKeyCode(DoPE.KEY.KEY_RIGHT) |
                           GetKeyCode(DoPE.KEY.KEY_LEFT) |
                           GetKeyCode(DoPE.KEY.KEY_F2) |
                           GetKeyCode(DoPE.KEY.KEY_FUNK) |
                           GetKeyCode(DoPE.KEY.KEY_V) |
                           GetKeyCode(DoPE.KEY.KEY_T);

            // - disable the specified keys
            IsEdcOk(_edc.Rmc.Enable(0, keyCode));
        }

        /// <summary>
        ///     Unlocks the remote control (RMC), so manual operations are possible again as with the original remote control.
        /// </summary>
        public void UnlockRmc()
        {
            // ordinary keys of the remote control (RCM)
            long keyCode = GetKeyCode(DoPE.KEY.KEY_ESC) |
                           GetKeyCode(DoPE.KEY.KEY_ESC_2) |
                           GetKeyCode(DoPE.KEY.KEY_ENTER) |
                           GetKeyCode(DoPE.KEY.KEY_ENTER_2) |
                           GetKeyCode(DoPE.KEY.KEY_UP) |
                           GetKeyCode(DoPE.KEY.KEY_DOWN) |
                           GetKeyCode(DoPE.KEY.KEY_RIGHT) |
                           GetKeyCode(DoPE.KEY.KEY_1) |
                           GetKeyCode(DoPE.KEY.KEY_4) |
                           GetKeyCode(DoPE.KEY.KEY_CLEAR) |
                           GetKeyCode(DoPE.KEY.KEY_LEFT) |
                           GetKeyCode(DoPE.KEY.KEY_F2) |
                           GetKeyCode(DoPE.KEY.KEY_f_1) |
                           GetKeyCode(DoPE.KEY.KEY_f_2) |
                           GetKeyCode(DoPE.KEY.KEY_f_3) |
                           GetKeyCode(DoPE.KEY.KEY_f_4) |
                           GetKeyCode(DoPE.KEY.KEY_FUNK) |
                           GetKeyCode(DoPE.KEY.KEY_V) |
                           GetKeyCode(DoPE.KEY.KEY_T);

            // - enable the specified keys
            IsEdcOk(_edc.Rmc.Enable(keyCode, keyCode));
        }

        /// <summary>
        ///     Sets a specified sensor to a specified value
        /// </summary>
        public void SetValue(double value, DInSensorType sensorType)
        {
            // Always throws a fault, because this device does not support setting a sensor value.
            string udReason = TestersStrings.ResourceManager.GetString("doliSetValueError", System.Globalization.CultureInfo.InvariantCulture);

            throw new FaultException<TestingMachineFault>(new TestingMachineFault(TestersStrings.doliSetValueError,
                udReason), "SetValue is not supported by EDC device.");
        }
        #region DoPE callback handlers
        /// <summary>
        /// Runs on the DoPE callback thread and replaces the whole sample, so readers always see a
        /// complete sample.
        /// </summary>
        private int OnData(ref DoPE.OnData data, object parameter)
        {
            if (!IsEdcOk(data.DoPError))
            {
                return -1;
            }

            var edcData = data.Data;
            _lastSensorData = new SensorData
            {
                ForceN = edcData.Sensor[(int)DoPE.SENSOR.SENSOR_FORCE],
                PositionMm = edcData.Sensor[(int)DoPE.SENSOR.SENSOR_POS],
                ExtensionMm = edcData.Sensor[(int)DoPE.SENSOR.SENSOR_EXT],
                Sensor3 = edcData.Sensor[(int)DoPE.SENSOR.SENSOR_4],
                Sensor4 = edcData.Sensor[(int)DoPE.SENSOR.SENSOR_5],
                Sensor5 = edcData.Sensor[(int)DoPE.SENSOR.SENSOR_6],
                Sensor6 = edcData.Sensor[(int)DoPE.SENSOR.SENSOR_7],
                Sensor7 = edcData.Sensor[(int)DoPE.SENSOR.SENSOR_8],
            };

            return 0;
        }

        private int OnCommandError(ref DoPE.OnCommandError commandError, object parameter)
        {
            var exceptionMessage = string.Format(
                "CommandNumber={0} ErrorNumber={1} usTAN={2}",
                commandError.CommandNumber,
                commandError.ErrorNumber,
                commandError.usTAN);

            OnLocalizedUserMessage(TestersStrings.doliCmdError + " " + exceptionMessage);
            return 0;
        }

        private int OnCheckMsg(ref DoPE.OnCheckMsg checkMsg, object parameter)
        {
            // The initial check has passed, so the deferred termination check is armed and the
            // test has not yet finished.
            if (checkMsg.CheckId == InitialCheckId)
            {
                // If no additional condition was set, _terminationCondition is null here.
                SetCheck(_terminationCondition, TerminationCheckId, DoPE.ACTION.ACTION_CONTINUE);
                return 0;
            }

            _terminationCondition = null;
            OnTestFinished();
            OnLocalizedUserMessage(TestersStrings.supervisionCndHit);
            return 0;
        }

        /// <summary>
        /// Any position message, including reaching a MoveToPos target, is reported as a finished
        /// test.
        /// </summary>
        private int OnPosMsg(ref DoPE.OnPosMsg posMsg, object parameter)
        {
            OnTestFinished();
            return 0;
        }

        private int OnRuntimeErrorMsg(ref DoPE.OnRuntimeError errorMsg, object parameter)
        {
            // Only a lost device bus connection is reported; other runtime errors are ignored.
            if (errorMsg.ErrorNumber == DoPE.ERR.ERR_DEV_BUS_CONNECTION)
            {
                OnLocalizedUserMessage(TestersStrings.doliDriveOff + " " + errorMsg.ErrorNumber.ToString());
            }
            return 0;
        }

        private int OnShieldMsgHdlr(ref DoPE.OnShieldMsg onShieldMsg, object parameter)
        {
            var exceptionMessage = string.Format("DoPError={0}, SensorNo={1}", onShieldMsg.DoPError, onShieldMsg.SensorNo);
            OnTestFinished();
            OnLocalizedUserMessage(exceptionMessage);
            return 0;
        }

        private int OnKeyMsgHdlr(ref DoPE.OnKeyMsg onKeyMsg, object parameter)
        {
            if (_edc.Key.KeyPressed(DoPE.KEY.KEY_STOP, onKeyMsg.Keys, onKeyMsg.OemKeys))
            {
                OnTestButtonPressed();
            }
            return 0;
        }

        private void RefreshDisplayTimer_NextTick(object sender, EventArgs e)
        {
            UpdateRmcDisplay();
        }
        #endregion

        /// <summary>
        ///     Updates the value in the display of the remote control.
        /// </summary>
        private void UpdateRmcDisplay()
        {
            // Before the first data message the sample holds no values, and zeros are shown.
            var dataToDisplay = _lastSensorData;

            // trim digits for the distance for 1/100th of a [mm]
            if (dataToDisplay.ForceN.HasValue)
            {
                // The limits keep the value within the fixed width of the display format: 99999.9
                // N above and -9999.9 N below.
                if (dataToDisplay.ForceN.Value > 99999.9)
                {
                    dataToDisplay.ForceN = 99999.9;
                }

                if (dataToDisplay.ForceN.Value < -9999.9)
                {
                    dataToDisplay.ForceN = -9999.9;
                }
            }

            if (dataToDisplay.PositionMm.HasValue)
            {
                // The limits keep the value within its fixed width: 9999.99 mm above and -999.99
                // mm below.
                if (dataToDisplay.PositionMm.Value > 9999.99)
                {
                    dataToDisplay.PositionMm = 9999.99;
                }

                if (dataToDisplay.PositionMm.Value < -999.99)
                {
                    dataToDisplay.PositionMm = -999.99;
                }
            }

            if (!dataToDisplay.ForceN.HasValue)
            {
                dataToDisplay.ForceN = 0;
            }

            if (!dataToDisplay.PositionMm.HasValue)
            {
                dataToDisplay.PositionMm = 0;
            }

            // Example: a force of 123.4 shows as "F 00123.4", and a position of -1.5 shows as "s
            // -001.50".
            string line1 = string.Format("F {0:00000.0;-0000.0}", dataToDisplay.ForceN);
            string line2 = string.Format("s {0:0000.00;-000.00}", dataToDisplay.PositionMm);
            _edc.Display.MValue(line1, line2, "N", "mm");
        }
    }
}
