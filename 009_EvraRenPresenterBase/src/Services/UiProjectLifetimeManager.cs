/*
 * Two project lifetime contracts. One exposes project UI services with opened and closing events.
 * The other loads a project by path, optionally reporting silently, and closes any open project.
 */
using System;

namespace EvraRen.Presenter.Base.Services
{
    public interface IUiProjectLifetimeEventProvider
    {
        ProjectUiServices ProjectUiServices { get; }

        event EventHandler<ProjectLifetimeEventArgs> ProjectOpened;

        event EventHandler<ProjectLifetimeEventArgs> ProjectClosing;
    }

    public interface IUiProjectLifetimeManager
    {
        bool LoadExistingProject(string path, bool reportSilent = false);

        void AbsoluteCloseProjectIfAny();
    }
}
