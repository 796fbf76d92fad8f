using System;
using log4net;
using EvraRen.Domain.DataTypes.IO;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Workflow;
using EvraRen.Presenter.Base.Services.UiStates;
using EvraRen.Utilities.DomainTools;
using EvraRen.Presenter.Base.Management;
using EvraRen.Presenter.Base.Properties;

namespace EvraRen.Presenter.Base.Services.IO
{
    /// <summary>
    /// Default implementation of a service running API Server
    /// </summary>
    public class ApiService : IoServiceBase<ApiServiceParameters>, IRunnableService
    {
        private readonly ApiServer _apiServer;

        #region Constructors

        /// <summary>
        /// Creates an instance of ApiService.
        /// </summary>
        /// <param name="serviceParams">Parameters of ApiService.</param>
        /// <param name="msgRep">Message reporting service.</param>
        /// <param name="projectManager">Project manager instance that is used for project storage and others.</param>
        /// <param name="uiStateManager">Application state manager instance.</param>
        /// <param name="factory">Factory for API server.</param>
        public ApiService(ApiServiceParameters serviceParams,
                          IMessageReporter msgRep,
                          UiProjectLifetimeManagerBase projectManager,
                          UiStateManager uiStateManager,
                          IApiServerFactory factory)
            : base(serviceParams, projectManager)
        {
            if (factory == null) throw new ArgumentNullException("factory");

            //create API Server specified in ApiServiceParameters
            var connectionLimit = ConcreteServiceParameters.ConnectionParameters is InputOutputHelper.ComDataParameters;
            // The server is created once per service and reused across Start and Stop; it is
            // disposed only with the service.
            _apiServer = factory.CreateApiServer(connectionLimit, Id, serviceParams, msgRep, projectManager, uiStateManager);

            _apiServer.MessageSent += ApiServer_MessageSent;
            _apiServer.ConnectionLost += ApiServer_ConnectionLost;
        }

        #endregion //Constructors

        #region IService implementation

        // Material description represents concrete service type and parameters
        public override string Description => Properties.PresenterBaseStrings.apiServiceName + " (" + ServiceParameters.UniqueIdentifier + ")";

        // isRunning flag in this service indicates whether API Server started data processing
        public override bool IsRunning => _apiServer.IsRunning;

        /// <summary>
        /// Starts APIService. Is called when Mercury project is to be started.
        /// </summary>
        public override void Start()
        {
            try
            {
                _apiServer.OpenConnection(ConcreteServiceParameters.ConnectionParameters);
                DataCounter = 0;
                // State becomes Running when the connection opens, before any message is sent;
                // every sent message raises it to Running again.
                ChangeServiceState(ServiceState.Running, "");
            }
            catch (Exception ex)
            {
                // No device or server state is rolled back here; Stop must still be called to
                // close any partly opened connection.
                ChangeServiceState(ServiceState.Error, ex.Message);
            }
        }

        /// <summary>
        /// Stops APIService. Is called when Mercury project is to be stopped.
        /// </summary>
        public override void Stop()
        {
            _apiServer.CloseConnectionIfAny();
            ChangeServiceState(ServiceState.Stopped, "");
        }

        #endregion //IService implementation

        #region Overriden methods

        protected override ServiceValuesBase CreateServiceOutputValues()
        {
            // Asks for all values to be sent, because clients request data rather than choosing
            // channels.
            return new GenericServiceValues { ServiceId = Id, SendAll = true };
        }

        protected override void OnProjectStorageComputedDataSet(Object sender, FramesEventArgs e)
        {
            //ApiService doesn't resend data from project storage
            //when project storage has new data available.
            //Instead, it waits for a request from the connected client.
        }

        protected override void OnTestStateChanged(Object sender, TestStateEventArgs e) { }

        protected override void OnWorkflowStateChanging(UiTestManager.WorkflowState state) { }

        protected override void DisposeManagedResources()
        {
            // Handlers are detached before the server is disposed so no late events reach a
            // disposed service.
            _apiServer.MessageSent -= ApiServer_MessageSent;
            _apiServer.ConnectionLost -= ApiServer_ConnectionLost;
            _apiServer.Dispose();
            base.DisposeManagedResources();
        }

        #endregion //Overriden methods

        #region Handling API Server's events

        private void ApiServer_MessageSent(Object sender, EventArgs e)
        {
            DataCounter++;
            ChangeServiceState(ServiceState.Running, "");
        }

        private void ApiServer_ConnectionLost(Object sender, EvraRenApiSdk.ConnectionLostEventArgs e)
        {
            // Assumes the event args carry a non-null Exception; the message becomes the error
            // text.
            ChangeServiceState(ServiceState.Error, e.Exception.Message);
        }

        #endregion //Handling API Server's events
    }
}
