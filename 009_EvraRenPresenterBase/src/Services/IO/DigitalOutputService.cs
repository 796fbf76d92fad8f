using System;
using System.Linq;
using InputOutputHelper;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.IO;
using EvraRen.Domain.Repository;
using EvraRen.Presenter.Base.Properties;
using EvraRen.Utilities.DomainTools;
using static EvraRen.Presenter.Base.Services.UiTestManager;

namespace EvraRen.Presenter.Base.Services.IO {
	public class DigitalOutputService : IoServiceBase<DigitalOutputServiceParameters>, IRunnableService {
		// Since this service is for COM or TCP communication, declaring
		// it with an interface would not make sense. However, it's good
		// to know that both ComPortAsciiWrapper and TcpServerWrapper
		// implement IAsciiPointToPointConnection and therefore they can
		// be used interchangibly in our code any time we only need sending
		// functionality.
		IAsciiPointToPointConnection _communicationChannel;

		public DigitalOutputService(
			DigitalOutputServiceParameters serviceParams,
			IUiProjectLifetimeEventProvider projectProvider)
			: base(serviceParams, projectProvider) {
			// The channel type is fixed here from the connection parameters; changing to a
			// different parameter type later does not replace the channel.
			InitializeCommunicationChannel();
		}

		public override string Description => PresenterBaseStrings.standardComOutputServiceName + " (" + ServiceParameters.UniqueIdentifier + ")";

		public override bool IsRunning => _communicationChannel.IsOpen;
		#region Start/Stop
		public override void Start() {
			try {
				// Any of CR, LF or CRLF is accepted as a line terminator on the opened channel.
				_communicationChannel.Open(
					ConcreteServiceParameters.ConnectionParameters,
					new[] { "\r", "\n", "\r\n" });
				// Each successful start resets the count of messages sent, so the count covers
				// only the current connection.
				DataCounter = 0;
				ChangeServiceState(Domain.DataTypes.IO.ServiceState.Running);
			} catch (Exception ex) {
				ChangeServiceState(Domain.DataTypes.IO.ServiceState.Error, ex.Message);
			}
		}

		public override void Stop() {
			_communicationChannel.CloseIfAny();
			ChangeServiceState(Domain.DataTypes.IO.ServiceState.Stopped);
		}
		#endregion

		#region Communication channel
		void InitializeCommunicationChannel() {
			DigitalConnectionParameters settings = ConcreteServiceParameters.ConnectionParameters;
			if (settings is InternetProtocolParameters) {
				// As mentioned above, returning TcpServerWrapper isn't quite
				// proper here. Either a new interface could be created or TcpServerWrapper
				// could be cast to IAsciiPointToPointConnection only (in this case).
				_communicationChannel = new TcpServerWrapper();
			} else if (settings is ComDataParameters ) {
				// Like above, returning ComPortAsciiWrapper isn't quite
				// proper here. Either a new interface could be created or ComPortAsciiWrapper
				// could be cast to IAsciiPointToPointConnection only (in this case).
				_communicationChannel = new ComPortAsciiWrapper(false);
			} else {
				throw new NotSupportedException("Specified ConnectionParameters are not supported by this service.");
			}
		}
		#endregion

		#region Data from project/Live test
		protected override ServiceValuesBase CreateServiceOutputValues() {
			return new GenericServiceValues { ServiceId = Id };
		}

		protected override void OnTestStateChanged(object sender, Domain.Workflow.TestStateEventArgs e) {
			// Do nothing
		}

		protected override void OnWorkflowStateChanging(WorkflowState state) {
			// Do nothing
		}

		protected override void OnProjectStorageComputedDataSet(object sender, FramesEventArgs e) {
			// Computed data keeps arriving while a project is open, even when the channel is
			// closed, so nothing is sent unless the connection is up.
			if (!IsRunning) {
				return;
			}
			ServiceValuesBase serviceValues = SettingsLocator.Instance.GetSettings<Domain.DataTypes.Settings.HiddenSettings>()
				.IoServiceOutputValuesStorage.GetOutputValues(Id);
			var genericServiceValues = serviceValues as GenericServiceValues;
			// Values stored under this service id as another type are skipped without sending
			// anything.
			if (genericServiceValues != null) {
				GraphFrameData row = ProjectStorageOrNull.GetGraphData(e.Index, Domain.Repository.ExternalDataBackstopType.None);
				if (genericServiceValues.SendAll) {
					SendAllValues(row);
				} else
				{
					// If single values just send them
					GraphDataSeriesIdentifier[] values = genericServiceValues.GetAllValues();
					SendSelectedValues(row, values);
				}
			}
		}
		#endregion

		#region Values computation
		void SendAllValues(GraphFrameData graphDataMm) {
			double?[] values = graphDataMm.GetAllEnabledGraphDataUnits().Select(item => item.DataValue).ToArray();
			SendValues(values);
		}

		/// <summary>
		/// Empty ids and disabled or unknown series are dropped, so the message can hold fewer
		/// fields than were selected, with no gap marking their place.
		/// </summary>
		void SendSelectedValues(GraphFrameData graphDataMm, GraphDataSeriesIdentifier[] outputValues) {
			var values = new System.Collections.Generic.List<double?>();
			foreach (GraphDataSeriesIdentifier graph in outputValues) {
				string id = graph.ToString();
				if (!string.IsNullOrEmpty(id)) {
					GraphDataUnitBase gdu = graphDataMm.GetEnabledGraphDataUnit(id);
					if (gdu != null) {
						values.Add(gdu.DataValue);
					}
				}
			}
			SendValues(values.ToArray());
		}

		void SendValues(double?[] computedValues) {
			// An empty selection sends no message at all, so DataCounter does not move.
			if (computedValues.Length != 0) {
				var formatter = new OutputDataFormatter(ConcreteServiceParameters.OutputFormat);
				SendMessage(formatter.Format(computedValues, true));
			}
		}

		void SendMessage(string message) {
			try {
				_communicationChannel.SendMessage(message);
				DataCounter++;
				ChangeServiceState(Domain.DataTypes.IO.ServiceState.Running);
			} catch (Exception ex) {
				Stop();
				ChangeServiceState(Domain.DataTypes.IO.ServiceState.Error, ex.Message);
			}
		}
		#endregion

		#region Disposable pattern
		protected override void DisposeManagedResources() {
			// The channel is disposed before the base releases the project registration.
			_communicationChannel.Dispose();
			base.DisposeManagedResources();
		}
		#endregion
	}
}
