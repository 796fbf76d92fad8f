/*
 * Defines the value types the UI states hand out for button appearance and main menu enablement,
 * plus the two state base classes. UiStateForOpenedProject receives project services through the
 * lifetime listener callbacks. It exposes ProjectStorage and TestManager only while those services
 * are set, and any access before OnProjectOpened or after OnProjectClosing throws
 * InvalidOperationException.
 */
using EvraRen.Domain;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Repository.Scenes;
using EvraRen.Domain.Workflow;
using EvraRen.Presenter.Base.Properties;
using System;

namespace EvraRen.Presenter.Base.Services.UiStates
{
    /// <summary>
    /// The setters are internal, so only this assembly can fill these values, as the states do with
    /// object initializers.
    /// </summary>
    public struct CheckboxButtonStateProperties
    {
        public System.Drawing.Color BackColor { get; internal set; }
        public bool ButtonIsChecked { get; internal set; }
    }

    public struct MainMenuState
    {
        public bool CreateNewProjectEnabled { get; internal set; }
        public bool LoadProjectEnabled { get; internal set; }
        public bool SaveProjectEnabled { get; internal set; }
        public bool CloseProjectEnabled { get; internal set; }
        public bool ImportEnabled { get; internal set; }
        public bool ExportEnabled { get; internal set; }
        public bool PresentationSettingsEnabled { get; internal set; }
        public bool CommputationSettingsEnabled { get; internal set; }
        public bool ToolsEnabled { get; internal set; }
    }

    public abstract class UiStateBase
    {
        protected UiStateBase()
        {
        }
    }

    public abstract class UiStateForOpenedProject : UiStateBase, IDomainProjectLifetimeEventListener
    {
        /// <summary>
        /// Checks on every read rather than caching, so a state kept after the project closes
        /// throws instead of returning old storage.
        /// </summary>
        protected ProjectStorage ProjectStorage
        {
            get
            {
                CheckProjectOpen();
                return _servicesOrNull.ProjectStorage;
            }
        }

        protected DomainTestManager TestManager
        {
            get
            {
                CheckProjectOpen();
                return _servicesOrNull.TestManager;
            }
        }

        private void CheckProjectOpen()
        {
            if (_servicesOrNull is null)
            {
                throw new InvalidOperationException("Project must be open for this state.");
            }
        }

        void IDomainProjectLifetimeEventListener.OnProjectOpened(ProjectDomainServices services)
        {
            _servicesOrNull = services;
        }

        /// <summary>
        /// Clearing the reference on closing makes later ProjectStorage or TestManager reads throw
        /// until the next project opens.
        /// </summary>
        void IDomainProjectLifetimeEventListener.OnProjectClosing(ProjectDomainServices services)
        {
            _servicesOrNull = null;
        }

        private ProjectDomainServices _servicesOrNull;

        
    }
}
