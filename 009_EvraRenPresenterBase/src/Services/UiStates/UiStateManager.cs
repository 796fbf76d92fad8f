/*
 * Holds one instance of each UI state and tracks which one is current, raising UiStateChanged when
 * it changes. Project open and close events are forwarded to every state derived from
 * UiStateForOpenedProject, and the current state then switches to data-processing-ready or
 * project-closed. ChangeTestState and ChangeWorkflowState map domain test states and workflow
 * states onto the same shared instances.
 */
using System.Collections.Generic;
using System.Linq;
using EvraRen.Domain;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Workflow;
using EvraRen.Utilities;

namespace EvraRen.Presenter.Base.Services.UiStates {
  public sealed class UiStateManager : SingleInstanceClass<UiStateManager>, IDomainProjectLifetimeEventListener {
    private readonly DataProcessingReadyState _dataProcessingReady;
    private readonly PlayerRunningState _playerRunning;
    private readonly ProjectClosedState _projectClosed;
    private readonly RecomputeStartingOrRunningState _recomputeStartingOrRunning;
    private readonly TestPausedState _testPaused;
    private readonly TestStartingOrRunningState _testStartingOrRunning;
    private readonly VideoSavingState _videoSaving;
    private readonly TestInitializedState _testInitializedState;

    /// <summary>
    /// Always one of the eight instances built in the constructor, because only this class sets it,
    /// through CurrentState.
    /// </summary>
    private IUiState _currentState;

    /// <summary>
    /// The states are created once and reused, so comparing references in the CurrentState setter
    /// is enough to detect a change. Starting in the closed state fires UiStateChanged, which has
    /// no subscribers yet at this point.
    /// </summary>
    public UiStateManager() {
      _dataProcessingReady = new DataProcessingReadyState();
      _projectClosed = new ProjectClosedState();
      _recomputeStartingOrRunning = new RecomputeStartingOrRunningState();
      _testStartingOrRunning = new TestStartingOrRunningState();
      _testPaused = new TestPausedState();
      _playerRunning = new PlayerRunningState();
      _videoSaving = new VideoSavingState();
      _testInitializedState = new TestInitializedState();

      CurrentState = _projectClosed;
    }

    public IUiState CurrentState {
      get { return _currentState; }
      // Setting the state that is already current raises no event, so repeated notifications of
      // the same test state do not refresh the UI.
      private set {
        if (_currentState != value) {
          _currentState = value;
          UiStateChanged?.Invoke(this, System.EventArgs.Empty);
        }
      }
    }
    public event System.EventHandler UiStateChanged;

    /// <summary>
    /// Every opened-project state receives the project services before the current state switches,
    /// so the new state can use TestManager as soon as listeners react.
    /// </summary>
    void IDomainProjectLifetimeEventListener.OnProjectOpened(ProjectDomainServices services) {
      foreach (UiStateForOpenedProject state in GetOpenedProjectStates()) {
        ((IDomainProjectLifetimeEventListener)state).OnProjectOpened(services);
      }

      CurrentState = _dataProcessingReady;
    }

    /// <summary>
    /// The current state becomes closed only after every opened-project state has been told, and in
    /// the same order as on opening.
    /// </summary>
    void IDomainProjectLifetimeEventListener.OnProjectClosing(ProjectDomainServices services) {
      foreach (UiStateForOpenedProject state in GetOpenedProjectStates()) {
        ((IDomainProjectLifetimeEventListener)state).OnProjectClosing(services);
      }

      CurrentState = _projectClosed;
    }


    /// <summary>
    /// A new state must be added both as a field and here; otherwise it never receives project open
    /// or close events.
    /// </summary>
    private IEnumerable<UiStateBase> GetAllStates() {
      yield return _dataProcessingReady;
      yield return _projectClosed;
      yield return _recomputeStartingOrRunning;
      yield return _testStartingOrRunning;
      yield return _testPaused;
      yield return _playerRunning;
      yield return _videoSaving;
      yield return _testInitializedState;
    }

    /// <summary>
    /// Keeps only the states derived from UiStateForOpenedProject; the project-closed state is left
    /// out if it is not of that type.
    /// </summary>
    private IEnumerable<UiStateForOpenedProject> GetOpenedProjectStates() {
      return GetAllStates().OfType<UiStateForOpenedProject>();
    }

    /// <summary>
    /// TestStarting and TestResuming share one state, and both stop events return to
    /// data-processing-ready. Any other value, such as one not listed here, leaves the current
    /// state unchanged.
    /// </summary>
    public void ChangeTestState(DomainTestState testState) {
      switch (testState) {
        case DomainTestState.TestStarting:
        case DomainTestState.TestResuming:
          CurrentState = _testStartingOrRunning;
          break;
        case DomainTestState.TestInitialized:
          CurrentState = _testInitializedState;
          break;
        case DomainTestState.TestPaused:
          CurrentState = _testPaused;
          break;
        case DomainTestState.RecomputeStarting:
          CurrentState = _recomputeStartingOrRunning;
          break;
        case DomainTestState.TestStopped:
        case DomainTestState.RecomputeStopped:
          CurrentState = _dataProcessingReady;
          break;
        default:
          break;
      }
    }

    /// <summary>
    /// Only the starting and stopped events of the player and of video saving change the state;
    /// other workflow states leave it as it is.
    /// </summary>
    public void ChangeWorkflowState(UiTestManager.WorkflowState state) {
      switch (state) {
        case UiTestManager.WorkflowState.PlayerStarting:
          CurrentState = _playerRunning;
          break;
        case UiTestManager.WorkflowState.SaveVideoStarting:
          CurrentState = _videoSaving;
          break;
        case UiTestManager.WorkflowState.PlayerStopped:
        case UiTestManager.WorkflowState.SaveVideoStopped:
          CurrentState = _dataProcessingReady;
          break;
        default:
          break;
      }
    }
  }
}
