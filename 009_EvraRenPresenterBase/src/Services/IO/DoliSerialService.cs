/*
 * Drives a testing machine over a serial port in both directions. Incoming bytes are read one at a
 * time in `ComPort_MessageReceived`: an S or Q starts or stops a live test, while L, T or W opens
 * a command whose numeric value is collected character by character. Once the value ends, it is
 * applied through `RemoteAdjustmentHelper` as an initial length or width. Each computed frame
 * sends the configured graph values back through `DoliSerialOutput`. The command, the parsed value
 * and the text buffer are shared between calls and are cleared by `ResetState` after each command
 * or on any test state change.
 */
using System;
using System.Linq;
using System.Reflection;
using InputOutputHelper;
using log4net;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.IO;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Testers;
using EvraRen.Domain.Workflow;
using EvraRen.Presenter.Base.Properties;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;
using static EvraRen.Presenter.Base.Services.UiTestManager;
using Convert = System.Convert;

namespace EvraRen.Presenter.Base.Services.IO {
	public class DoliSerialService : IoServiceBase<DoliSerialServiceParameters>, IRunnableService {
		static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// Sends over the same connection that `_ioWrapper` receives on.
		/// </summary>
		readonly DoliSerialOutput _doliOutput;
		readonly IBinaryPointToPointConnection _ioWrapper;
		readonly RemoteAdjustmentHelper _remoteAdjustmentHelper;
		/// <summary>
		/// Together with `_parsedValue` and `_valueBuffer`, this holds the state of a command that
		/// is still being received, across separate byte events.
		/// </summary>
		OngoingCommandType _ongoingCommand;
		double? _parsedValue;
		/// <summary>
		/// While this is true, received bytes are dropped. It is set and cleared only by
		/// `OnWorkflowStateChanging`.
		/// </summary>
		bool _playbackRunning;
		string _valueBuffer = string.Empty;

		public DoliSerialService(
			DoliSerialServiceParameters serviceParams,
			IUiProjectLifetimeEventProvider projectProvider)
			: base(serviceParams, projectProvider) {
			_remoteAdjustmentHelper = new RemoteAdjustmentHelper(projectProvider);
			_ioWrapper = new ComPortBinaryWrapper();
			// Subscribed once here, before any `Open`. Bytes are handled only when `IsRunning` is
			// true.
			_ioWrapper.ByteReceived += ComPort_MessageReceived;
			_doliOutput = new DoliSerialOutput(_ioWrapper);
		}

		public override string Description => PresenterBaseStrings.doliSerialServiceName + " (" + ServiceParameters.UniqueIdentifier + ")";

		public override bool IsRunning => _ioWrapper.IsOpen;

		protected override ServiceValuesBase CreateServiceOutputValues() {
			return new DoliSerialServiceValues { ServiceId = Id };
		}

		#region Commands from the testing machine
		/// <summary>
		/// Any test state change drops a command that was only partly received.
		/// </summary>
		protected override void OnTestStateChanged(object sender, TestStateEventArgs e) {
			ResetState();
		}

		/// <summary>
		/// Other workflow states leave `_playbackRunning` unchanged. While the port is closed, the
		/// flag is not updated at all.
		/// </summary>
		protected override void OnWorkflowStateChanging(WorkflowState state) {
			if (!IsRunning) {
				return;
			}
			switch (state) {
				case WorkflowState.PlayerStarting:
				case WorkflowState.SaveVideoStarting:
					_playbackRunning = true;
					break;
				case WorkflowState.PlayerStopped:
				case WorkflowState.SaveVideoStopped:
					_playbackRunning = false;
					break;
			}
		}

		/// <summary>
		/// Handles one byte per call. When no command is pending, the byte is read as a command
		/// letter, case-insensitive, and any other letter is ignored. Otherwise it becomes part of
		/// the value.
		/// </summary>
		void ComPort_MessageReceived(object sender, MsgReceivedEventArgs<byte> e) {
			if (!IsRunning || _playbackRunning) {
				return;
			}
			char received = Convert.ToChar(e.Message);
			if (_ongoingCommand == OngoingCommandType.None) {
				switch (char.ToUpperInvariant(received)) {
					case 'S':
						Log.Info("DOLI Serial Service: Received " + received);
						// A failed start is only logged, and no state is kept for it.
						if (CheckProjectOpen() && !TestManagerOrNull.StartLiveTest(true, true)) {
							Log.Warn("DOLI Serial Service: Start test failed!");
						}
						break;
					case 'Q':
						Log.Info("DOLI Serial Service: Received " + received);
						if (CheckProjectOpen() && !TestManagerOrNull.StopLiveTest(true, true)) {
							Log.Warn("DOLI Serial Service: Stop test failed!");
						}
						break;
					case 'L':
						Log.Info("DOLI Serial Service: Received " + received);
						if (CheckProjectOpen() && CheckTestNotRunning()) {
							_ongoingCommand = OngoingCommandType.L;
						}
						break;
					case 'T':
						Log.Info("DOLI Serial Service: Received " + received);
						if (CheckProjectOpen() && CheckTestNotRunning()) {
							_ongoingCommand = OngoingCommandType.T;
						}
						break;
					case 'W':
						Log.Info("DOLI Serial Service: Received " + received);
						if (CheckProjectOpen() && CheckTestNotRunning()) {
							_ongoingCommand = OngoingCommandType.W;
						}
						break;
				}
				return;
			}

			bool valueComplete = false;
			// Whitespace ends the value only after something has parsed. Leading whitespace is
			// skipped, and the command keeps waiting.
			if (char.IsWhiteSpace(received)) {
				valueComplete = _parsedValue.HasValue;
			} else {
				_valueBuffer += received.ToString();
				double? value = StringConversions.ConvertToNullable<double>(_valueBuffer);
				// A buffer that parses to zero, such as "0", is kept, so a following decimal
				// point or digits extend it. For example, "05" is read as 5 and "0.5" as 0.5.
				if (value == 0d) {
					_parsedValue = value;
					return;
				}
				if (value.HasValue) {
					_parsedValue = value;
				} else {
					// The first character that makes the buffer unparseable ends the value, and
					// the last good number is kept. For example, "12x" applies 12. A first
					// character of "x" gives no value, so it logs a warning and resets.
					valueComplete = true;
				}
			}
			if (!valueComplete) {
				return;
			}

			if (_parsedValue.HasValue) {
				Log.Info(string.Format("DOLI Serial Service: Parsed value {0}", _parsedValue));
				if (CheckProjectOpen() && CheckTestNotRunning()) {
					// If a frame is shown and it is not the reference frame, the view seeks to the
					// reference first. The adjustment below then runs with the reference frame
					// shown.
					if (ShownFramesManagerOrNull.FrameIndexOrNegative != -1
						&& ShownFramesManagerOrNull.FrameIndexOrNegative != ProjectStorageOrNull.ReferenceFrameIndexOrNegative) {
						ShownFramesManagerOrNull.SeekToReference(true);
					}
					switch (_ongoingCommand) {
						case OngoingCommandType.L:
							// L checks and adjusts every scene, through the null scene id. T
							// targets scene 0, and W targets scene 1.
							if (CheckFramesAvailable(null)) {
								_remoteAdjustmentHelper.SetInitialLength(null, _parsedValue.Value, "");
							}
							break;
						case OngoingCommandType.T:
							if (CheckFramesAvailable(0)) {
								_remoteAdjustmentHelper.SetInitialWidth(0, _parsedValue.Value, "");
							}
							break;
						case OngoingCommandType.W:
							if (CheckFramesAvailable(1)) {
								_remoteAdjustmentHelper.SetInitialWidth(1, _parsedValue.Value, "");
							}
							break;
						default:
							// The None case never gets here, because the None branch above always
							// returns.
							throw new NotSupportedException("_ongoingCommand");
					}
				}
			} else {
				Log.Warn("DOLI Serial Service: Value parsing failed!");
			}
			ResetState();
		}

		bool CheckProjectOpen() {
			if (ProjectStorageOrNull != null) {
				return true;
			}
			Log.Warn("DOLI Serial Service: A command has arrived, but no project is open!");
			return false;
		}

		bool CheckTestNotRunning() {
			if (TestManagerOrNull != null && !TestManagerOrNull.LiveTestRunning && !TestManagerOrNull.RecomputationRunning) {
				return true;
			}
			Log.Warn("DOLI Serial Service: A command has arrived, but it cannot be processed because a test is currently in progress!");
			return false;
		}

		/// <summary>
		/// A null `sceneId` checks every scene. A number checks only that scene index, so an index
		/// beyond the last scene checks nothing and returns true. Each frame list is disposed after
		/// its check.
		/// </summary>
		bool CheckFramesAvailable(int? sceneId) {
			for (var i = 0; i < ProjectStorageOrNull.SceneStorages.Count; i++) {
				if (sceneId.HasValue && i != sceneId.Value) {
					continue;
				}
				using (DisposableIList<CountedRef<CameraFrameData>> frames = ShownFramesManagerOrNull.GetShownFrames(i)) {
					if (!frames.All(item => item != null)) {
						Log.Warn("DOLI Serial Service: A command has arrived to change probes, but the reference frames are missing!");
						return false;
					}
				}
			}
			return true;
		}

		void ResetState() {
			_ongoingCommand = OngoingCommandType.None;
			_parsedValue = null;
			_valueBuffer = string.Empty;
		}
		#endregion

		#region Data from project/Live test
		protected override void OnProjectStorageComputedDataSet(object sender, FramesEventArgs e) {
			if (!IsRunning) {
				return;
			}
			ServiceValuesBase serviceValues = SettingsLocator.Instance.GetSettings<Domain.DataTypes.Settings.HiddenSettings>()
				.IoServiceOutputValuesStorage.GetOutputValues(Id);

			var doliValues = serviceValues as DoliSerialServiceValues;
			if (doliValues != null) {
				GraphDataSeriesIdentifier[] values = doliValues.GetAllValues();
				// There is one slot per configured identifier. An empty id or a missing unit
				// leaves its slot null, so later values keep their positions.
				var graphDataUnitArray = new double?[values.Length];
				for (var i = 0; i < values.Length; i++) {
					string id = values[i].ToString();
					if (!string.IsNullOrEmpty(id)) {
						GraphDataUnitBase gdu = ProjectStorageOrNull.GetGraphData(e.Index, ExternalDataBackstopType.None).GetEnabledGraphDataUnit(id);
						if (gdu != null) {
							graphDataUnitArray[i] = gdu.DataValue;
						}
					}
				}

				SendValue(graphDataUnitArray, ConcreteServiceParameters.FloatFactor);
			}
		}

		void SendValue(double?[] values, int floatFactor) {
			try {
				_doliOutput.SendValues(values, floatFactor);
				DataCounter++;
				ChangeServiceState(Domain.DataTypes.IO.ServiceState.Running);
			} catch (Exception ex) {
				// `Stop` first switches the state to Stopped, and the Error state is then set with
				// the message. Listeners therefore see two `StateChanged` events.
				Stop();
				ChangeServiceState(Domain.DataTypes.IO.ServiceState.Error, ex.Message);
			}
		}
		#endregion

		#region Disposable pattern
		protected override void DisposeManagedResources() {
			_ioWrapper.Dispose();
			_remoteAdjustmentHelper.Dispose();
			base.DisposeManagedResources();
		}
		#endregion

		#region Start/Stop
		public override void Start() {
			try {
				// If the parameters are not `ComDataParameters`, the cast throws. That is caught
				// below and reported as the Error state.
				_ioWrapper.Open((ComDataParameters) ConcreteServiceParameters.ComPortParameters);
				DataCounter = 0;
				ChangeServiceState(Domain.DataTypes.IO.ServiceState.Running);
			} catch (Exception ex) {
				ChangeServiceState(Domain.DataTypes.IO.ServiceState.Error, ex.Message);
			}
		}

		public override void Stop() {
			_ioWrapper.CloseIfAny();
			ChangeServiceState(Domain.DataTypes.IO.ServiceState.Stopped);
		}
		#endregion

		/// <summary>
		/// None means the next byte is read as a command letter. Each other member means a numeric
		/// value is being collected for that command.
		/// </summary>
		enum OngoingCommandType {
			None = 0,
			L = 1,
			T = 2,
			W = 3
		}
	}
}
