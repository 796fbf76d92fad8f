using EvraRen.Domain.Testers;
using EvraRen.Presenter.Base;
using System.Collections.Generic;

namespace EvraRen.Presenter.Panels.Views;

/// <summary>
/// View contract for choosing and running testing machine procedures.
/// </summary>
public interface ITestingMachineControlPanelView : IPanelView
{
    /// <summary>
    /// Updates the list of procedures in UI with the new list of procedures,
    /// includes renaming the active procedure if needed.
    /// </summary>
    /// <param name="procedures">The new procedures to set in the display.</param>
    /// <param name="activeProcedure">The currently selected active procedure.</param>
    void UpdateProcedureListInUi(IReadOnlyList<TestingProcedure> procedures, TestingProcedure activeProcedure);

    /// <summary>
    /// Called when a test running on a testing machine has finished
    /// to make the validation of motions
    /// </summary>
    void TestFinished();

    /// <summary>
    /// Sets the state of non-testing-machine controls to enabled/disabled and updates displayed signal names and values 
    /// </summary>
    /// <param name="enabled"></param>
    void EnableUiControls(bool enabled);

    /// <summary>
    /// Notifies the panel of settings-related changes so it refreshes itself
    /// </summary>
    void EnableSettings();
}
