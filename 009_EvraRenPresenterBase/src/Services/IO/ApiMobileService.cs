/*
 * Combines an API connection server and a video stream server into one runnable I/O service, and
 * reports their health through ChangeServiceState. The constructor chooses a serial or TCP
 * transport from the connection parameters and subscribes to the API server's MessageSent and
 * ConnectionLost events. Start opens the connection, resets DataCounter and starts the video
 * stream. Each sent message then counts up and sets Running, and a lost connection sets Error.
 * Stop closes both servers, and disposal unsubscribes from the API server's events before
 * disposing it.
 */
using System;
using System.ComponentModel;
using System.IO.Ports;
using System.Net.Sockets;
using log4net;
using EvraRenApiSdk;
using EvraRen.Domain.DataTypes.IO;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Workflow;
using EvraRen.Presenter.Base.Properties;
using EvraRen.Presenter.Base.Services.UiStates;

namespace EvraRen.Presenter.Base.Services.IO {
  public class ApiMobileService : IoServiceBase<ApiMobileServiceParameters>, IRunnableService {
    private readonly ApiServer _apiMobileServer;
    private readonly ApiVideoStreamServer _apiVideoStreamServer;

    public ApiMobileService(ApiMobileServiceParameters serviceParams, IMessageReporter msgRep, UiProjectLifetimeManagerBase projectManager, UiStateManager uiStateManager, IApiServerFactory factory)
      : base(serviceParams, projectManager) {
      if (factory == null) {
        throw new System.ArgumentNullException(nameof(factory));
      }
      // A serial transport is used only when the parameters are ComDataParameters; any other
      // parameter type, and null, selects TCP.
      bool comNotTcp = ConcreteServiceParameters.ConnectionParameters is InputOutputHelper.ComDataParameters;
      _apiMobileServer = factory.CreateApiMobileServer(comNotTcp, Id, serviceParams, msgRep, projectManager, uiStateManager);
      _apiMobileServer.MessageSent += ApiServer_MessageSent;
      _apiMobileServer.ConnectionLost += ApiServer_ConnectionLost;
      // The stream server is only built here and stays idle until Start calls its Start.
      _apiVideoStreamServer = new ApiVideoStreamServer(projectManager, serviceParams.StreamPortNumber, serviceParams.FpsLimit);
    }

    protected override ServiceValuesBase CreateServiceOutputValues() {
      GenericServiceValues genericValues = new GenericServiceValues();
      genericValues.ServiceId = Id;
      genericValues.SendAll = true;
      return genericValues;
    }

    protected override void OnProjectStorageComputedDataSet(object sender, FramesEventArgs e) {
    }

    protected override void OnTestStateChanged(object sender, TestStateEventArgs e) {
    }

    protected override void OnWorkflowStateChanging(UiTestManager.WorkflowState state) {
    }

    protected override void DisposeManagedResources() {
      _apiMobileServer.MessageSent -= ApiServer_MessageSent;
      _apiMobileServer.ConnectionLost -= ApiServer_ConnectionLost;
      _apiMobileServer.Dispose();
      base.DisposeManagedResources();
    }

    public override string Description => PresenterBaseStrings.apiMobileServiceName + " (" + ServiceParameters.UniqueIdentifier + ")";

    public override bool IsRunning => _apiMobileServer.IsRunning;

    /// <summary>
    /// If OpenConnection throws, the counter is not reset, the stream server is not started and the
    /// state becomes Error with the exception's message.
    /// </summary>
    public override void Start() {
      try {
        _apiMobileServer.OpenConnection(ConcreteServiceParameters.ConnectionParameters);
        DataCounter = 0;
        _apiVideoStreamServer.Start();
        ChangeServiceState(ServiceState.Running, "");
      } catch (Exception ex) {
        ChangeServiceState(ServiceState.Error, ex.Message);
      }
    }

    public override void Stop() {
      _apiMobileServer.CloseConnectionIfAny();
      _apiVideoStreamServer.Stop();
      ChangeServiceState(ServiceState.Stopped, "");
    }

    /// <summary>
    /// DataCounter rises by one per message sent. Setting Running again lets an Error from an
    /// earlier lost connection clear at the next successful send.
    /// </summary>
    private void ApiServer_MessageSent(object sender, EventArgs e) {
      DataCounter++;
      ChangeServiceState(ServiceState.Running, "");
    }

    /// <summary>
    /// The message of the lost connection's exception becomes the state text shown with Error.
    /// </summary>
    private void ApiServer_ConnectionLost(object sender, ConnectionLostEventArgs e) {
      ChangeServiceState(ServiceState.Error, e.Exception.Message);
    }
  }
}
