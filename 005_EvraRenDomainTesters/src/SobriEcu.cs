/*
 * Drives a serial-port test controller through a line-based ASCII protocol, and in a second class
 * sets up and tares bridge channels on an analog input device. SobriEcuTestRig opens the port in
 * its constructor, registers sensor reports and switches the motor on. Its public commands build
 * space-separated text that starts with the fixed command id and send it with a CR LF terminator.
 * Replies and events come back through ComPort_MessageReceived, which strips the angle brackets,
 * splits the tokens and dispatches on the first one. Sensor reports refresh _lastSensorData, which
 * Preload, taring and direction choice read, and blocking queries wait for a reply with a given
 * prefix, retrying up to three times.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using InputOutputHelper;
using EvraRen.Domain.Testers.Properties;
using EvraRen.Utilities;

namespace EvraRen.Domain.Testers
{
    /// <summary>
    /// Single instance mode means one rig object, and with it one open port and one
    /// _lastSensorData, serves every service call, and exception details travel back to clients
    /// inside faults.
    /// </summary>
    [ServiceBehavior(IncludeExceptionDetailInFaults = true, InstanceContextMode = InstanceContextMode.Single)]
    public class SobriEcuTestRig : TestingMachineBase, IControllableTestingMachine
    {
        #region Private const fields

        /// <summary>
        /// Sent as the identifier argument of every outgoing command, including the
        /// reporting-period command, which uses it in place of a report id.
        /// </summary>
        private const int CmdId = 123;
        /// <summary>
        /// Number of attempts SendBlockingCommand makes before reporting that the device does not
        /// answer.
        /// </summary>
        private const int NumberOfSendCmdRepetition = 3;
        /// <summary>
        /// Appended to every outgoing command and also passed to the port as the incoming message
        /// separator, so both directions split lines on CR LF.
        /// </summary>
        private const string MessageDelimiter = "\r\n";
        private const string MotorName = "m1";
        private const string LoadSensorName = "l1";
        private const string PosSensorName = "e1";
        private const string DIn1 = "x1";
        private const string DIn2 = "x2";
        private const string AIn1 = "a1";
        private const string AIn2 = "a2";
        /// <summary>
        /// Report ids 1 to 6 are paired with sensor names in Initialize; incoming "gre" reports
        /// carry the six values that OnData stores.
        /// </summary>
        private const int LoadSensorReportId = 1;
        private const int PosSensorReportId = 2;
        private const int DIn1ReportId = 3;
        private const int DIn2ReportId = 4;
        private const int AIn1ReportId = 5;
        private const int AIn2ReportId = 6;
        private const int CycleId = 1;
        private const int LimitId = 1;

        #endregion

        #region Private fields

        private ComPortAsciiWrapper _comPort = null;
        /// <summary>
        /// Replaced as a whole by each "gre" report; Preload, TareSensor and GetMotorDirection
        /// compare against it, so their decisions use the most recent report received.
        /// </summary>
        private SensorData _lastSensorData;
        /// <summary>
        /// Incoming tokens are split on both spaces and tabs, so "gre" reports separated by tabs
        /// and other replies separated by spaces parse the same way.
        /// </summary>
        private readonly char[] _tokenDelimiters = new char[] { ' ', '\t' };

        #endregion

        #region Public methods

        /// <summary>
        /// All the device setup happens here, so a constructed rig already has an open port, active
        /// sensor reports and the motor switched on, or construction fails with a fault.
        /// </summary>
        public SobriEcuTestRig(ComDataParameters pars, int samplingRateHz)
        {
            Initialize(pars, samplingRateHz);
        }

        public void SetMotorState(bool onNotOff)
        {
            // The mapping is inverted relative to the flag: true sends state id 0 and false sends
            // 1.
            int stateId = onNotOff ? 0 : 1;
            string msg = GetFormatedMessage("me {0} {1} {2}", CmdId, MotorName, stateId);
            SendCommand(msg);
        }

        /// <summary>
        /// Sends an optional limit-supervision command first, then a move command toward a fixed
        /// far target at a signed speed, so the motion runs until supervision or a stop ends it.
        /// </summary>
        public void MoveContinuously(bool moveUpNotDown, double speedMmPerSec, TestingMachineChannelSupervision supervisionParams = null)
        {
            try
            {
                // Direction is encoded in the speed sign: moving down at 5 mm/s sends -5.
                speedMmPerSec *= GetMotorDirection(moveUpNotDown);
                if (supervisionParams != null && supervisionParams.Enabled)
                {
                    int supervisionModeId = 0;
                    // These four strings all start as "0"; without an additional condition the
                    // secondary sensor, mode, limit and tolerance slots are still filled with
                    // zeros.
                    string secondaryLimitSensorName = "0"; // There is the need to fill in this parameter even if the AdditionalCond is disabled
                    string secondaryLimit = secondaryLimitSensorName;
                    string secondaryValue = secondaryLimit;
                    string secondaryTolerance = secondaryValue;
                    TestingMachineChannelSupervisionParams mainConditionParams = supervisionParams.TerminationCondition;
                    string primaryLimitSensorName = GetSensorName(mainConditionParams.SensorType);
                    int modeId = GetMode(mainConditionParams.Mode);
                    string primaryLimit = StringConversions.ToStringWithPoint(mainConditionParams.Limit);

                    // With an additional condition its sensor, mode and limit fill the secondary
                    // slots and the tolerance slot is set to "1".
                    if (supervisionParams.AdditionalCondEnabled)
                    {
                        TestingMachineChannelSupervisionParams additionalCondition = supervisionParams.AdditionalCondition;
                        secondaryLimitSensorName = GetSensorName(additionalCondition.SensorType);
                        supervisionModeId = GetMode(additionalCondition.Mode);
                        secondaryLimit = StringConversions.ToStringWithPoint(additionalCondition.Limit);
                        secondaryTolerance = "1";
                    };
                    // Thirteen fields: command id, limit id, primary sensor, mode, limit, a zero,
                    // the same four secondary fields, the tolerance, the limit id again and the
                    // motor.
                    string supervisionOnMsg = GetFormatedMessage("lsp {0} {1} {2} {3} {4} {5} {6} {7} {8} {9} {10} {11} {12}",
                        CmdId, LimitId, primaryLimitSensorName, modeId, primaryLimit, 0, secondaryLimitSensorName,
                        supervisionModeId, secondaryLimit, 0, secondaryTolerance, LimitId, MotorName);

                    // Sent before the move command so the limit is already in place when motion
                    // starts.
                    SendCommand(supervisionOnMsg);
                }

                // Max distance allowed by oject type.
                double maxDistance = 10000F;
                var msg = GetFormatedMessage("mm {0} {1} {2} {3} {4}", CmdId, MotorName, PosSensorName, maxDistance, speedMmPerSec);
                SendCommand(msg);
            }
            catch (FaultException<TestingMachineFault> ex)
            {
                // Faults from unsupported sensor types are turned into a user message instead of
                // propagating; other exceptions, such as NotSupportedException from GetMode, still
                // propagate.
                OnLocalizedUserMessage(ex.Detail.LocalizedMessage);
            }
        }

        /// <summary>
        /// The move command carries the target position and speed as given, with no direction sign
        /// applied.
        /// </summary>
        public void MoveToPos(double position, double speedMmPerSec)
        {
            var msg = GetFormatedMessage("mm {0} {1} {2} {3} {4}", CmdId, MotorName, PosSensorName, position, speedMmPerSec, 0);
            SendCommand(msg);
        }

        /// <summary>
        /// Builds the cycle setup, optional soft-loop setup and cycle run messages first, then
        /// sends them in the order setup, soft loop, run. Any lookup that throws therefore stops
        /// the method before anything is sent.
        /// </summary>
        public void StartCycle(TestingMachineCycleParams cycleParams, TestingMachineChannelSupervision supervisionParams = null)
        {
            try
            {
                string sensorName = GetSensorName(cycleParams.SensorType);
                int soWeMoveOn = GetWaveForm(cycleParams.WaveForm);

                // Without this the firmware blocks itself. Scale is 1000.
                var period = Math.Abs(cycleParams.Frequency) < double.Epsilon ? 1000.0D : 1000.0D / cycleParams.Frequency;
                var sendOffsetToParent = cycleParams.Relative ? 1 : 0;
                // Halt values are placed at the wave phases that match the chosen waveform; see
                // GetCycleHalt.
                GetCycleHalt(cycleParams, out var halftPi, out var Pi, out var threeHalftPi, out var twoPi);
                // The start speed gets a positive sign when the current reading of the cycle's
                // sensor is below the offset, and a negative sign otherwise.
                double cycleSpeed = cycleParams.SpeedToStart * GetMotorDirection(cycleParams.SensorType, cycleParams.Offset);
                string cycleSetup = GetFormatedMessage("cs {0} {1} {2} {3} {4} {5} {6} {7} {8} {9} {10} {11} {12} {13} {14}",
                        CmdId, CycleId, MotorName, sensorName, cycleParams.Offset, cycleParams.Offset,
                        StringConversions.ToStringWithPoint(cycleSpeed), sendOffsetToParent, soWeMoveOn, cycleParams.Amplitude,
                        StringConversions.ToStringWithPoint(period), StringConversions.ToStringWithPoint(halftPi),
                        StringConversions.ToStringWithPoint(Pi), StringConversions.ToStringWithPoint(threeHalftPi),
                        StringConversions.ToStringWithPoint(twoPi));

                // A cycle count of 0 is sent as int.MaxValue, which lets the cycle run with no
                // practical end.
                int cycleCountMax = cycleParams.CycleCount == 0 ? int.MaxValue : cycleParams.CycleCount;
                string cycleRun = GetFormatedMessage("cr {0} {1} {2}", CmdId, CycleId, cycleCountMax);
                TestingMachineCycleSoftLoopCmds softLoopParams = cycleParams.SoftLoopPars;
                // The soft loop can supervise a different sensor from the cycle, so sensorName is
                // looked up again here.
                sensorName = GetSensorName(softLoopParams.SensorType);
                int softLoopMode = GetSoftLoopMode(softLoopParams.Mode);

                string softLoopSetup = GetFormatedMessage("cssl {0} {1} {2} {3} {4} {5} {6} {7}", CmdId, CycleId, sensorName, softLoopMode,
                            StringConversions.ToStringWithPoint(softLoopParams.Scale), StringConversions.ToStringWithPoint(softLoopParams.Scale),
                            StringConversions.ToStringWithPoint(softLoopParams.Value1), StringConversions.ToStringWithPoint(softLoopParams.Value2));

                SendCommand(cycleSetup);
                // The soft-loop message is still built for mode Off, but it is only sent for an
                // active mode.
                if (softLoopParams.Mode != SoftLoopMode.Off)
                {
                    SendCommand(softLoopSetup);
                }
                SendCommand(cycleRun);
            }
            catch (FaultException<TestingMachineFault> ex)
            {
                OnLocalizedUserMessage(ex.Detail.LocalizedMessage);
            }
        }

        /// <summary>
        /// Sends a single "msa" command with only the command id. TareSensor calls this first, so
        /// taring also halts any motion.
        /// </summary>
        public void Stop()
        {
            var msg = GetFormatedMessage("msa {0}", CmdId);
            SendCommand(msg);
        }

        /// <summary>
        /// Moves toward a target load. The direction comes from comparing the last force reading
        /// with DestinationLoad: a reading of 20 N with a target of 50 N moves up and supervises
        /// for Above.
        /// </summary>
        public void Preload(TestingMachinePreloadParams preloadParams)
        {
            // Determine the direction
            bool upNotDown = (_lastSensorData.ForceN < preloadParams.DestinationLoad);
            int mode = upNotDown ? GetMode(SupervisionMode.Above) : GetMode(SupervisionMode.Below);

            double speed = preloadParams.Speed * GetMotorDirection(upNotDown);
            // "-" fills the unused secondary sensor and limit slots when no position limit is
            // active.
            string primaryLimitSensorName = "-";
            string primaryLimit = primaryLimitSensorName;
            string secondaryLimitSensorName = primaryLimitSensorName;
            string secondaryLimit = primaryLimitSensorName;

            // With a position limit active, the position sensor and LimitPosition fill the
            // secondary sensor and limit slots, and the later slot gets "0".
            if (preloadParams.LimitMode != PreloadLimitMode.NotActive)
            {
                secondaryLimit = "0";
                secondaryLimitSensorName = PosSensorName;
                primaryLimit = StringConversions.ToStringWithPoint(preloadParams.LimitPosition);
            }

            // Max distance let by the object type
            double maxDistance = 10000F;

            // Velocity in default unit (mm/s)
            string moveMsg = GetFormatedMessage("mm {0} {1} {2} {3} {4}", CmdId, MotorName, PosSensorName, maxDistance, StringConversions.ToStringWithPoint(speed));
            string supMsg = GetFormatedMessage("lsp {0} {1} {2} {3} {4} {5} {6} {7} {8} {9} {10} {11} {12}", CmdId, LimitId, LoadSensorName, mode, preloadParams.DestinationLoad, 0,
                secondaryLimitSensorName, mode, primaryLimit, 0, secondaryLimit, LimitId, MotorName);

            // Because of turning off all previous supervision functionality, this needs to be set every time.
            SendCommand(supMsg);
            // The move is sent after its supervision so the load limit already applies when the
            // motor starts.
            SendCommand(moveMsg);
        }

        public bool GetIsConnected()
        {
            // Reports only whether the port object exists and says it is open; it does not check
            // whether the device answers.
            return _comPort != null && _comPort.IsOpen;
        }

        public SensorData GetLastSensorData()
        {
            return _lastSensorData;
        }

        /// <summary>
        /// Each TareSensor call sends its own stop and offset query, so two stops and two blocking
        /// queries go out in sequence.
        /// </summary>
        public void TareAll()
        {
            // Sensors offset must be equal to zero!
            TareSensor(SensorType.ForceN);
            TareSensor(SensorType.PositionMm);
        }

        /// <summary>
        /// The new offset is the device's current offset minus the current reading: offset 2.0 with
        /// a reading of 0.5 sends 1.5. The command is sent only when a force value has been
        /// received, whichever sensor is being tared.
        /// </summary>
        public void TareSensor(SensorType sensorType)
        {
            Stop();
            try
            {
                var sensorName = GetSensorName(sensorType);
                // Blocks until the device answers or all retries fail, in which case
                // GetSensorOffset throws NullReferenceException, which the catch below does not
                // handle.
                var offset = GetSensorOffset(sensorName);
                if (_lastSensorData.ForceN.HasValue)
                {
                    var val = _lastSensorData.GetValue(sensorType);
                    var setOffsetCmd
                    = GetFormatedMessage("iso {0} {1} {2}",
                        CmdId, sensorName, offset - val);
                    SendCommand(setOffsetCmd);
                }
            }
            catch (FaultException<TestingMachineFault> ex)
            {
                OnLocalizedUserMessage(ex.Detail.LocalizedMessage);
            }
        }

        public void LockRmc()
        {
            // Argument 1 for LockRmc and 0 for UnlockRmc; the two methods differ only in this
            // value.
            var cmd = GetFormatedMessage("bsl {0} {1}", CmdId, 1);
            SendCommand(cmd);
        }

        public void UnlockRmc()
        {
            var cmd = GetFormatedMessage("bsl {0} {1}", CmdId, 0);
            SendCommand(cmd);
        }

        /// <summary>
        /// Accepts only the two digital-input sensors; other types raise a fault from
        /// GetDInSensorName that is not caught here.
        /// </summary>
        public void SetValue(double value, DInSensorType sensorType)
        {
            var dinSensorName = GetDInSensorName(sensorType);
            var cmd = GetFormatedMessage("ssv {0} {1} {2}", CmdId, dinSensorName, value);
            SendCommand(cmd);
        }

        #endregion

        #region Private methods Communication

        /// <summary>
        /// Fire-and-forget: no acknowledgement is awaited. A "nack" reply later surfaces as a user
        /// message through OnAcknowledgeMsg.
        /// </summary>
        private void SendCommand(string cmd)
        {
            if (!GetIsConnected())
            {
                // A disconnected port only produces a user message here; execution still goes on
                // to the send call below.
                OnLocalizedUserMessage(TestersStrings.sobriECUSendFailed);
            }

            _comPort.SendMessage(cmd + MessageDelimiter);
        }

        /// <summary>
        /// Commands are sent in a fixed order: reporting period, then the six sensor reports, then
        /// the motor-on command. Any exception along the way becomes a TestingMachineFault carrying
        /// a current-culture text, an invariant-culture text and the full exception as its reason.
        /// </summary>
        private void Initialize(ComDataParameters pars, int samplingRateHz)
        {
            _comPort = new ComPortAsciiWrapper(false);
            // The handler is attached before Open, so messages arriving as soon as the port opens
            // are not missed.
            _comPort.MessageReceived += ComPort_MessageReceived;
            try
            {
                _comPort.Open(pars, new string[] { MessageDelimiter });

                // The sampling rate is converted to a period in milliseconds: 100 Hz gives 10 and
                // 3 Hz gives about 333.33. A rate of 0 makes the float division produce infinity
                // rather than throw.
                SetReportingPeriod((1000F / samplingRateHz));
                SetReportingInfo(LoadSensorReportId, LoadSensorName);
                SetReportingInfo(PosSensorReportId, PosSensorName);

                // Initialize Digital input sensors
                SetReportingInfo(DIn1ReportId, DIn1);
                SetReportingInfo(DIn2ReportId, DIn2);

                // Initialize Analog input sensors
                SetReportingInfo(AIn1ReportId, AIn1);
                SetReportingInfo(AIn2ReportId, AIn2);

                SetMotorState(true);
            }
            catch (Exception ex)
            {
                throw new FaultException<TestingMachineFault>(new TestingMachineFault(Properties.TesterTypes.SobriEcu + " " + Properties.TesterTypes.initFailed,
                    Properties.TesterTypes.ResourceManager.GetString("SobriEcu", System.Globalization.CultureInfo.InvariantCulture) + " " +
                    Properties.TesterTypes.ResourceManager.GetString("initFailed", System.Globalization.CultureInfo.InvariantCulture)),
                    ex.ToString());
            }
        }

        /// <summary>
        /// Sends the command and waits for a line that starts with answerPrefix, passing 1000 to
        /// each wait, for at most NumberOfSendCmdRepetition attempts. It returns the first reply,
        /// or null after a user message when every attempt fails.
        /// </summary>
        private string SendBlockingCommand(string cmd, string answerPrefix)
        {
            if (!GetIsConnected())
            {
                OnLocalizedUserMessage(TestersStrings.sobriECUSendFailed);
            }

            string response = null;
            for (int triesCounter = 0; triesCounter < NumberOfSendCmdRepetition; ++triesCounter)
            {
                response = _comPort.GetResponseForMessage(cmd + MessageDelimiter, answerPrefix, 1000);
                if (response != null)
                {
                    break;
                }
            }

            if (response == null)
            {
                OnLocalizedUserMessage(TestersStrings.sobriECUDoesNotResponse);
            }

            return response;
        }

        protected override void DisposeManagedResources()
        {
            // The motor-off command is sent while the port is still open, which is why it comes
            // before the port is disposed.
            SetMotorState(false);

            if (_comPort != null)
            {
                _comPort.Dispose();
                // Nulling the field makes GetIsConnected report false after disposal.
                _comPort = null;
            }
        }
        #endregion

        #region Private methods EventHandlers

        /// <summary>
        /// Only lines wrapped in angle brackets are handled; anything else is dropped. Unknown
        /// first tokens are ignored, and any exception thrown by a handler becomes a user message
        /// instead of escaping the port's event.
        /// </summary>
        private void ComPort_MessageReceived(object sender, MsgReceivedEventArgs<String> e)
        {
            if (!e.Message.StartsWith("<") || !e.Message.EndsWith(">"))
                return;

            // Tokenizing happens outside the try block, so exceptions from it are not turned into
            // a user message.
            string[] tokens = TokenizeReceivedMessage(e.Message);

            if (tokens.Length == 0)
            {
                return;
            }

            try
            {
                switch (tokens[0])
                {
                    case "ack":
                    case "nack":
                        OnAcknowledgeMsg(tokens);
                        break;
                    case "gre":
                        OnData(tokens);
                        break;
                    case "mte":
                        OnPositionMsg(tokens);
                        break;
                    case "cee":
                        OnCycleEnded(tokens);
                        break;
                    case "lbe":
                        OnLimitBreached(tokens);
                        break;
                    case "bpe":
                        OnButtonPressed(tokens);
                        break;
                    case "bre":
                        OnButtonRelease(tokens);
                        break;
                }
            }
            catch (Exception ex)
            {
                OnLocalizedUserMessage("Parsing of massage failed! " + ex.Message);
            }
        }

        /// <summary>
        /// Drops the first and last characters and splits the rest, so "&lt;ack 1234 mm 123 0&gt;"
        /// gives ack, 1234, mm, 123, 0. Adjacent delimiters produce empty tokens, which shift the
        /// positions that handlers index.
        /// </summary>
        private string[] TokenizeReceivedMessage(string message)
        {
            return  message.Substring(1, message.Length - 2).Split(_tokenDelimiters);
        }

        /// <summary>
        /// Requires exactly five tokens. An "ack" causes no action; a "nack" reports the command
        /// name from token 2 and the error code from token 4.
        /// </summary>
        private void OnAcknowledgeMsg(string[] tokens)
        {
            if (tokens == null)
            {
                throw new ArgumentNullException();
            }

            if (tokens.Length != 5)
            {
                throw new FormatException("Bad format. <ack [DeviceTimestamp] [CommandName] [CmdId] [ErrorCode]> expected.");
            }

            if (tokens[0] != "ack" && tokens[0] != "nack")
            {
                throw new ArgumentException("Bad command name. 'ack' or 'nack' command expected.");
            }

            if (tokens[0] == "nack")
            {
                var cmdName = tokens[2];
                var errorCode = tokens[4];
                var msg = Properties.TestersStrings.sobriECUNackWarning + " " + Properties.TestersStrings.commandName + " " + cmdName + Properties.TestersStrings.errorCode + " " + errorCode;
                OnLocalizedUserMessage(msg);
            }
        }

        /// <summary>
        /// Token 1 is the device timestamp and is not kept; tokens 2 to 7 are parsed into ForceN,
        /// PositionMm and Sensor3 to Sensor6 in that order. A report with fewer tokens fails on
        /// indexing, and the dispatcher turns that into a user message.
        /// </summary>
        private void OnData(string[] tokens)
        {
            if (tokens == null)
            {
                throw new ArgumentNullException();
            }

            if (tokens.Length < 2)
            {
                throw new FormatException("Bad format. <gre\t[DeviceTimestamp]" + "\t[SensorVal_FLOAT]" +
                                                                    "\t[SensorVal_FLOAT]" + "" +
                                                                    "\t.....[SensorVal_FLOAT]\t> expected.");
            }

            if (tokens[0] != "gre")
            {
                throw new ArgumentException("Bad command name. 'gre' expected.");
            }

            _lastSensorData = new SensorData()
            {
                ForceN = StringConversions.ConvertTo<double>(tokens[2]),
                PositionMm = StringConversions.ConvertTo<double>(tokens[3]),
                Sensor3 = StringConversions.ConvertTo<double>(tokens[4]),
                Sensor4 = StringConversions.ConvertTo<double>(tokens[5]),
                Sensor5 = StringConversions.ConvertTo<double>(tokens[6]),
                Sensor6 = StringConversions.ConvertTo<double>(tokens[7])
            };
        }

        /// <summary>
        /// A finished motion event with exactly three tokens ends the test through OnTestFinished;
        /// the motor name is not checked.
        /// </summary>
        private void OnPositionMsg(string[] tokens)
        {
            if (tokens == null)
            {
                throw new ArgumentNullException();
            }

            if (tokens.Length != 3)
            {
                throw new FormatException("Bad format. <mte [DeviceTimestamp] [MotorName_STR]> expected.");
            }

            if (tokens[0] != "mte")
            {
                throw new ArgumentException("Bad command name. 'mte' expected.");
            }

            OnTestFinished();
        }

        /// <summary>
        /// A cycle end raises OnTestFinished first and only then posts the cycle-finished user
        /// message.
        /// </summary>
        private void OnCycleEnded(string[] tokens)
        {
            if (tokens == null)
            {
                throw new ArgumentNullException();
            }

            if (tokens.Length != 3)
            {
                throw new FormatException("Bad format. <cee [DeviceTimestamp] [LimId]> expected.");
            }

            if (tokens[0] != "cee")
            {
                throw new ArgumentException("Bad command name. 'cee' command expected.");
            }

            OnTestFinished();
            OnLocalizedUserMessage(Properties.TestersStrings.cycleFinished);
        }

        /// <summary>
        /// The breached limit id in token 2 is added to the user message shown after the test is
        /// ended.
        /// </summary>
        private void OnLimitBreached(string[] tokens)
        {
            if (tokens == null)
            {
                throw new ArgumentNullException();
            }

            if (tokens.Length != 3)
            {
                throw new FormatException("Bad format. <lbe [DeviceTimestamp] [LimId]> expected.");
            }

            if (tokens[0] != "lbe")
            {
                throw new ArgumentException("Bad command name. 'lbe' command expected.");
            }

            string limitID = "LimitId=" + tokens[2];
            OnTestFinished();
            OnLocalizedUserMessage(Properties.TestersStrings.limitBreached + " " + limitID);
        }

        /// <summary>
        /// Asks the device for a sensor's offset and expects the reply "&lt;igo id sensor
        /// value&gt;" with exactly four tokens, returning the value token. A missing reply is
        /// turned into a NullReferenceException.
        /// </summary>
        private double GetSensorOffset(string sensorName)
        {
            var cmd = GetFormatedMessage("igo {0} {1}", CmdId, sensorName);
            var response = SendBlockingCommand(cmd, "<igo");
            if (response == null)
                throw new NullReferenceException("SobriECU did not response to GetSensorOffset().");

            string[] tokens = TokenizeReceivedMessage(response);
            if (tokens == null)
            {
                throw new ArgumentNullException();
            }

            if (tokens.Length != 4)
            {
                throw new FormatException("Bad format. <igo [CmdId] [SensorName_STR] [SensorValue]> expected.");
            }

            if (tokens[0] != "igo")
            {
                throw new ArgumentException("Bad command name. 'igo' command expected.");
            }

            return StringConversions.ConvertTo<double>(tokens[3]);

        }

        /// <summary>
        /// Only button id 1 is acted on. The press is checked again by querying the Emergency
        /// button state, and OnTestButtonPressed is raised only if that query says it is pressed.
        /// Ids at or above the number of SobriEcuButton values are rejected.
        /// </summary>
        private void OnButtonPressed(string[] tokens)
        {
            if (tokens == null)
            {
                throw new ArgumentNullException();
            }

            if (tokens.Length != 3)
            {
                throw new FormatException("Bad format. <bpe [DeviceTimestamp] [btns_BtnIdTd]> expected.");
            }

            if (tokens[0] != "bpe")
            {
                throw new ArgumentException("Bad command name. 'bpe' command expected.");
            }

            int btnId = StringConversions.ConvertTo<int>(tokens[2]);
            if (btnId >= Enum.GetValues(typeof(SobriEcuButton)).Length)
            {
                throw new NotSupportedException("Button is not supported. Button id: " + btnId);
            }

            if (btnId == 1)
            {
                // The blocking status query runs on a pool task, so the receive handler returns
                // without waiting through up to three reply timeouts. Exceptions inside the task
                // are not caught by the handler's try block.
                Task.Run(() => { if (IsButtonPressed(SobriEcuButton.Emergency)) OnTestButtonPressed(); });
            }
        }

        /// <summary>
        /// Only a release of button id 2 counts as the emergency case. It posts the emergency
        /// message and then ends the test; other ids in range are ignored.
        /// </summary>
        private void OnButtonRelease(string[] tokens)
        {
            if (tokens == null)
            {
                throw new ArgumentNullException();
            }

            if (tokens.Length != 3)
            {
                throw new FormatException("Bad format. <bre [DeviceTimestamp] [btns_BtnIdTd]> expected.");
            }

            if (tokens[0] != "bre")
            {
                throw new ArgumentException("Bad command name. 'bre' command expected.");
            }

            int btnId = StringConversions.ConvertTo<int>(tokens[2]);
            if (btnId >= Enum.GetValues(typeof(SobriEcuButton)).Length)
            {
                throw new NotSupportedException("Button is not supported. Button id: " + btnId);
            }

            if (btnId == 2)
            {
                OnLocalizedUserMessage(Properties.TestersStrings.emergencyButtonPressed);

                // Now we need to stop all activities on the machine.
                OnTestFinished();
            }
        }

        /// <summary>
        /// Queries one button's state and checks that the reply echoes the same button id. Status
        /// value 3 counts as pressed; every other value returns false.
        /// </summary>
        private bool IsButtonPressed(SobriEcuButton button)
        {
            var cmd = GetFormatedMessage("bgs {0} {1}", CmdId, (int)button);
            var response = SendBlockingCommand(cmd, "<bgs");
            if (response == null)
                throw new NullReferenceException("SobriECU did not response to IsButtonPressed().");

            string[] tokens = TokenizeReceivedMessage(response);
            if (tokens == null)
            {
                throw new ArgumentNullException();
            }

            if (tokens.Length != 4)
            {
                throw new FormatException("Bad format. <bgs [CmdId] [btns_BtnIdTd_INT] [Status_BOOL]> expected.");
            }

            if (tokens[0] != "bgs")
            {
                throw new ArgumentException("Bad command name. 'bgs' command expected.");
            }

            // If the received BtnIdTd is different from the requested one...
            if (StringConversions.ConvertTo<int>(tokens[2]) != (int)button)
            {
                throw new ArgumentException("Bad button id received.");
            }

            return StringConversions.ConvertTo<int>(tokens[3]) == 3;
        }

        #endregion

        #region Private methods Utilities

        /// <summary>
        /// Sent with CmdId in the id slot; the period value is formatted through
        /// GetFormatedMessage.
        /// </summary>
        private void SetReportingPeriod(float periodMs)
        {
            var reportId = CmdId;
            var msg = GetFormatedMessage("rsp {0} {1}", reportId, periodMs);
            SendCommand(msg);
        }

        /// <summary>
        /// Pairs a report id with a sensor name so that sensor is included in the periodic reports.
        /// </summary>
        private void SetReportingInfo(int reportId, string sensorName)
        {
            var msg = GetFormatedMessage("rs {0} {1} {2} {3}", CmdId, reportId, sensorName, 4);
            SendCommand(msg);
        }

        /// <summary>
        /// Returns +1 when the last reading of the given sensor is below the destination value and
        /// -1 otherwise. A reading of 3 with a destination of 5 gives +1.
        /// </summary>
        private int GetMotorDirection(SensorType sensorType, double destValue)
        {
            return GetMotorDirection(_lastSensorData.GetValue(sensorType) < destValue);
            // needs + direction for positive forces, the same as the spring tester positive means tensile
        }

        private int GetMotorDirection(bool upNotDown)
        {
            return upNotDown ? 1 : -1;
        }

        /// <summary>
        /// All four halt values start at zero, and only two are set. Cosine uses pi for the minus
        /// halt and twoPi for the plus halt; every other waveform uses halfPi for plus and
        /// threeHalvesPi for minus. Each is scaled by 1000, so a halt of 0.25 becomes 250.
        /// </summary>
        private void GetCycleHalt(TestingMachineCycleParams cycleParams, out double halfPi, out double pi, out double threeHalvesPi, out double twoPi)
        {
            halfPi = pi = threeHalvesPi = twoPi = 0;
            if (cycleParams.WaveForm == WaveForm.Cosine)
            {
                pi = cycleParams.HaltAtMinusAmplitude * 1000;
                twoPi = cycleParams.HaltAtPlusAmplitude * 1000;
                return;
            }
            halfPi = cycleParams.HaltAtPlusAmplitude * 1000;
            threeHalvesPi = cycleParams.HaltAtMinusAmplitude * 1000;
        }

        /// <summary>
        /// Maps a sensor type to the device's sensor name. Sensor3 and Sensor4 map to the digital
        /// inputs, and any other type raises a TestingMachineFault with current-culture and
        /// invariant-culture texts.
        /// </summary>
        private string GetSensorName(SensorType senType)
        {
            switch (senType)
            {
                case SensorType.ForceN:
                    return LoadSensorName;
                case SensorType.PositionMm:
                    return PosSensorName;
                case SensorType.Sensor3:
                    return DIn1;
                case SensorType.Sensor4:
                    return DIn2;
                default:
                    string msg = Properties.TestersStrings.sobriECU + " " + Properties.TestersStrings.notSupportedSensorType;
                    string localizedMsg = Properties.TestersStrings.ResourceManager.GetString("sobriECU", System.Globalization.CultureInfo.InvariantCulture) + " " +
                        Properties.TestersStrings.ResourceManager.GetString("notSupportedSensorType", System.Globalization.CultureInfo.InvariantCulture);
                    throw new FaultException<TestingMachineFault>(new TestingMachineFault(msg, localizedMsg));
            }
        }

        private string GetDInSensorName(DInSensorType senType)
        {
            switch (senType)
            {
                case DInSensorType.In1:
                    return DIn1;
                case DInSensorType.In2:
                    return DIn2;
                default:
                    string msg = Properties.TestersStrings.sobriECU + " " + Properties.TestersStrings.notSupportedDInSenType;
                    string localizedMsg = Properties.TestersStrings.ResourceManager.GetString("sobriECU", System.Globalization.CultureInfo.InvariantCulture) + " " +
                        Properties.TestersStrings.ResourceManager.GetString("notSupportedDInSenType", System.Globalization.CultureInfo.InvariantCulture);
                    throw new FaultException<TestingMachineFault>(new TestingMachineFault(msg, localizedMsg));
            }
        }

        /// <summary>
        /// Only Off is mapped. Any other mode raises a fault, so StartCycle stops with a user
        /// message before any of its commands are sent.
        /// </summary>
        private int GetSoftLoopMode(SoftLoopMode softLoopMode)
        {
            switch (softLoopMode)
            {
                case SoftLoopMode.Off:
                    {
                        return 0;
                    }

                default:
                    {
                        string msg = Properties.TestersStrings.sobriECU + " " + Properties.TestersStrings.notSupportedSoftLoopMode;
                        string localizedMsg = Properties.TestersStrings.ResourceManager.GetString("sobriECU", System.Globalization.CultureInfo.InvariantCulture) + " " +
                        Properties.TestersStrings.ResourceManager.GetString("notSupportedSoftLoopMode", System.Globalization.CultureInfo.InvariantCulture);
                        throw new FaultException<TestingMachineFault>(new TestingMachineFault(msg, localizedMsg));
                    }
            }
        }

        /// <summary>
        /// Maps supervision modes to device mode numbers. Unsupported modes post a user message and
        /// then throw NotSupportedException, which is not a FaultException, so the callers' catch
        /// blocks do not handle it.
        /// </summary>
        private int GetMode(SupervisionMode mode)
        {
            switch (mode)
            {
                case SupervisionMode.Above:
                    {
                        return 3;
                    }

                case SupervisionMode.Below:
                    {
                        return 4;
                    }

                case SupervisionMode.PercentMax:
                    {
                        return 6;
                    }

                case SupervisionMode.PercentMin:
                    {
                        return 5;
                    }

                default:
                    {
                        OnLocalizedUserMessage(Properties.TestersStrings.sobriECU + " " + Properties.TestersStrings.notSupportedSupervisionMode);
                        throw new NotSupportedException();
                    }
            }
        }

        /// <summary>
        /// Unrecognized waveforms fall back to the same code as Sine.
        /// </summary>
        private int GetWaveForm(WaveForm waveForm)
        {
            switch (waveForm)
            {
                case WaveForm.Sine:
                    {
                        return 1;
                    }

                case WaveForm.Cosine:
                    {
                        return 0;
                    }

                case WaveForm.Triangle:
                    {
                        return 2;
                    }

                default:
                    {
                        return 1;
                    }
            }
        }

        /// <summary>
        /// Formats with StringConversions.PointInfo instead of the current culture, so the outgoing
        /// text does not depend on the host's locale settings.
        /// </summary>
        private string GetFormatedMessage(string format, params object[] args)
        {
            return String.Format(StringConversions.PointInfo, format, args);
        }

        #endregion
    }

    [ServiceBehavior(IncludeExceptionDetailInFaults = true, InstanceContextMode = InstanceContextMode.Single)]
    public class TensoampAnalogBridgeInput : TensoampBase, IAnalogBridgeTestingMachine
    {
        #region Public methods

        /// <summary>
        /// Setup order matters: the base constructor opens the connection, then channels are
        /// configured and calibrated, then the excitation voltages are set, and only then does
        /// sampling start at the given rate.
        /// </summary>
        public TensoampAnalogBridgeInput(InputOutputHelper.ComDataParameters connectionParams, AnalogInputParameters channelPars, int samplingRateHz,
            TensoampChannelConfigs configs)
            : base(connectionParams, channelPars)
        {
            if (configs == null)
            {
                throw new ArgumentNullException(nameof(configs));
            }

            Initialize(configs);
            SetDacExcitationVoltage(configs.Dac1mV, configs.Dac2mV);
            Start(samplingRateHz);
        }

        public void SetDacExcitationVoltage(ushort dac1mV, ushort dac2mV)
        {
            TensoampCtrl.SetDacExcitationVoltage(dac1mV, dac2mV);
        }

        /// <summary>
        /// Each config index i is applied to bridge channel i only if one of the configured
        /// channels has that channel number. The others are skipped, so configs and channel numbers
        /// must share the same numbering.
        /// </summary>
        public void Initialize(TensoampChannelConfigs channelConfigs)
        {
            var configs = channelConfigs.GetAllConfigs();
            for (int i = 0; i < configs.Count; i++)
            {
                if (Params.GetChannels().Any(ch => ch.ChannelNumber == i))
                {
                    TensoampCtrl.ConfigureChannelToBridge((byte)i, configs[i]);
                }
            }

            // To start measurement a CALIBRATION COMMAND is necessary.
            TensoampCtrl.Calibrate();
        }

        public override void TareSensor(SensorType sensorType)
        {
            // The SensorType value is used as an index into the channel list, so the list's order
            // must match the enum's values, and an index past the end throws.
            var channel = (byte)Params.GetChannels()[(int)sensorType].ChannelNumber;
            TensoampCtrl.TareChannel(channel);
        }
        #endregion
    }
}
