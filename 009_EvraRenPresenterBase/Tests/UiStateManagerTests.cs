/*
 * Follows UiStateManager through one project lifetime: a project opens, test and recompute states
 * are fed in directly, the test manager's player workflow runs, a video is saved and the project
 * closes. The handler records the current state after each change event, and the final list checks
 * that each change raised exactly one event and that ignored inputs raised none.
 */
using System.Collections.Generic;
using EvraRen.Domain.Workflow;
using EvraRen.Presenter.Base.Services;
using EvraRen.Presenter.Base.Services.UiStates;
using NUnit.Framework;

namespace EvraRen.Presenter.Base.Tests
{
    /// <summary>
    /// The UI state follows the project's lifetime, the test's states and the workflow.
    /// </summary>
    [TestFixture]
    public class UiStateManagerTests : UiFixture
    {
        [Test]
        public void StateFollowsProjectTestAndWorkflow()
        {
            StartUi(5, SaveImages(Speckle(), Speckle(1)));
            UiStateManager states = App.UiStateManager;
            var seen = new List<IUiState>();
            // Subscribed while the project is already closed, so the starting ProjectClosedState
            // never shows up in seen.
            states.UiStateChanged += (sender, e) => seen.Add(states.CurrentState);
            Assert.That(states.CurrentState, Is.TypeOf<ProjectClosedState>());
            // A closed project still gives a value here, not null.
            Assert.That(states.CurrentState.IsRunTestExecutingEnabled, Is.Not.Null);

            ProjectUiServices project = OpenProject();
            Assert.That(states.CurrentState, Is.TypeOf<DataProcessingReadyState>());
            // Open states read the project they were given.
            Assert.That(states.CurrentState.IsRecomputeExecutingEnabled, Is.Not.Null);

            states.ChangeTestState(DomainTestState.TestStarting);
            Assert.That(states.CurrentState, Is.TypeOf<TestStartingOrRunningState>());
            Assert.That(states.CurrentState.VetoWindowClose);
            states.ChangeTestState(DomainTestState.TestInitialized);
            Assert.That(states.CurrentState, Is.TypeOf<TestInitializedState>());
            states.ChangeTestState(DomainTestState.TestPaused);
            Assert.That(states.CurrentState, Is.TypeOf<TestPausedState>());
            // States the manager does not list leave the state as it is.
            states.ChangeTestState(DomainTestState.TestStopping);
            Assert.That(states.CurrentState, Is.TypeOf<TestPausedState>());
            states.ChangeTestState(DomainTestState.TestStopped);
            Assert.That(states.CurrentState, Is.TypeOf<DataProcessingReadyState>());
            states.ChangeTestState(DomainTestState.RecomputeStarting);
            Assert.That(states.CurrentState, Is.TypeOf<RecomputeStartingOrRunningState>());
            // RecomputeStopped leads back to DataProcessingReadyState, the seventh entry below.
            states.ChangeTestState(DomainTestState.RecomputeStopped);

            // The workflow of the test manager: player and video saving.
            project.TestManager.PrepareForSeekerPlaying();
            Assert.That(states.CurrentState, Is.TypeOf<PlayerRunningState>());
            project.TestManager.FinalizeSeekerPlaying();
            Assert.That(states.CurrentState, Is.TypeOf<DataProcessingReadyState>());
            states.ChangeWorkflowState(UiTestManager.WorkflowState.SaveVideoStarting);
            Assert.That(states.CurrentState, Is.TypeOf<VideoSavingState>());
            states.ChangeWorkflowState(UiTestManager.WorkflowState.DataImported);
            // DataImported during a video save keeps VideoSavingState and raises no event.
            Assert.That(states.CurrentState, Is.TypeOf<VideoSavingState>());
            // SaveVideoStopped returns to DataProcessingReadyState.
            states.ChangeWorkflowState(UiTestManager.WorkflowState.SaveVideoStopped);

            App.ProjectManager.AbsoluteCloseProjectIfAny();
            Assert.That(states.CurrentState, Is.TypeOf<ProjectClosedState>());
            // Each change was raised once, none for a state kept.
            Assert.That(seen.ConvertAll(item => item.GetType().Name), Is.EqualTo(new[]
            {
                "DataProcessingReadyState", "TestStartingOrRunningState", "TestInitializedState", "TestPausedState",
                "DataProcessingReadyState", "RecomputeStartingOrRunningState", "DataProcessingReadyState",
                "PlayerRunningState", "DataProcessingReadyState", "VideoSavingState", "DataProcessingReadyState", "ProjectClosedState"
            }));
        }
    }
}
