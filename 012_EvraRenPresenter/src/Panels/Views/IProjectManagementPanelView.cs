/*
 * The project list view can be cleared, filled from a list of strings, and have one project marked
 * active by name.
 */
using EvraRen.Presenter.Base;
using System.Collections.Generic;

namespace EvraRen.Presenter.Panels.Views;

public interface IProjectManagementPanelView : IPanelView
{
    void ClearProjectList();

    void AddProjectNames(IReadOnlyList<string> projectFilePaths);

    void SetActiveProject(string projectName);
}
