/*
 * Event data carrying the UI services of the project being opened or closed; construction rejects
 * null services.
 */
using System;

namespace EvraRen.Presenter.Base.Services
{
    public class ProjectLifetimeEventArgs : EventArgs
    {
        #region C'tor

        public ProjectLifetimeEventArgs(ProjectUiServices services)
        {
            this.ProjectUiServices = services ?? throw new ArgumentNullException(nameof(services));
        }

        #endregion

        public ProjectUiServices ProjectUiServices { get; }
    }
}
