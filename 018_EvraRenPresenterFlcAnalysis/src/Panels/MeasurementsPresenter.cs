/*
 * Keeps the measurements panel in step with the project manager. While the window is open, it
 * listens for the directory-opened, geometry-committed and paths-committed events. On each one it
 * rebuilds one summary row per distinct project from the aggregator's FLC data and hands the rows
 * to the view. Opening or closing a project only moves the view's selection to the project file
 * name, or to null. Handlers are attached in OnWindowOpen and detached in OnWindowClose, so they
 * run only between those two calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvraRen.Domain.FlcAnalysis.ProjectAggregation;
using EvraRen.Presenter.FlcAnalysis.Panels.Views;
using EvraRen.Presenter.FlcAnalysis.Services;
using EvraRen.Utilities;

namespace EvraRen.Presenter.FlcAnalysis.Panels
{
    public class MeasurementsPresenter : FlcPresenterBase<IMeasurementsView>
    {
        protected MeasurementsPresenter(FlcApplicationUiServices applicationUiServices, IMeasurementsView view)
            : base(applicationUiServices, view)
        {
        }

        /// <summary>
        /// Subscribes after the base setup. Each handler added here is removed in OnWindowClose
        /// with the same method, so the two lists must stay matched, or the project manager keeps
        /// calling into a closed panel.
        /// </summary>
        protected override void OnWindowOpen()
        {
            base.OnWindowOpen();

            ProjectManager.DirectoryOpened += ProjectManager_DirectoryOpened;
            ProjectManager.GeometryCommitted += ProjectManager_GeometryCommitted;
            ProjectManager.PathsCommitted += ProjectManager_PathsCommitted;
        }

        protected override void OnWindowClose()
        {
            base.OnWindowClose();

            ProjectManager.DirectoryOpened -= ProjectManager_DirectoryOpened;
            ProjectManager.GeometryCommitted -= ProjectManager_GeometryCommitted;
            ProjectManager.PathsCommitted -= ProjectManager_PathsCommitted;
        }

        /// <summary>
        /// Precondition: a project storage is open. Without one this throws rather than silently
        /// selecting nothing.
        /// </summary>
        protected override void OnProjectOpened()
        {
            if (ProjectStorage == null)
                throw new InvalidOperationException(Resources.projectMustBeOpen);

            View.SelectProject(ProjectStorage.FilePaths.ProjectFileName);
        }

        protected override void OnProjectClosing()
        {
            View.SelectProject(null);
        }

        /// <summary>
        /// Delegates to the project manager and returns its result unchanged.
        /// </summary>
        public bool ChangeSelectedProject(string projectName)
        {
            return ProjectManager.ChangeSelectedProject(projectName);
        }

        /// <summary>
        /// Throws when no project is open, so a close request without a project is reported rather
        /// than ignored.
        /// </summary>
        public void CloseSelectedProject()
        {
            if (ProjectStorage == null)
                throw new InvalidOperationException(Resources.projectMustBeOpen);

            ProjectManager.AbsoluteCloseProjectIfAny();
        }

        /// <summary>
        /// Builds rows sorted by project name, keeping one aggregator entry per name; that entry's
        /// GeometryMm goes into the row. The section count is the number of aggregator entries
        /// sharing the name, but only when the kept entry has a non-empty section name; otherwise
        /// it is 0. Example: three entries for project A with sections S1 to S3 give the row (A,
        /// geometry, 3), while a single A entry with an empty section name gives (A, geometry, 0).
        /// </summary>
        private void ShowProjectInfo()
        {
            if (ProjectAggregator == null)
                throw new InvalidOperationException(Resources.directoryMustBeOpenForAnalysis);

            var projectList = new List<FlcMeasurementData>();
            foreach (var item in ProjectAggregator.ProjectFlcData.DistinctBy(item => item.Description.ProjectName).OrderBy(item => item.Description.ProjectName))
            {
                var sectionCount = !string.IsNullOrEmpty(item.Description.SectionName) ? ProjectAggregator.ProjectFlcData.Count(item2 => item.Description.ProjectName == item2.Description.ProjectName) : 0;
                projectList.Add( new FlcMeasurementData(item.Description.ProjectName, item.GeometryMm, sectionCount) );
            }

            // The selected name falls back to an empty string when no project is open, so the view
            // always receives a string.
            View.ShowProjectInfo(projectList, ProjectStorage != null ? ProjectStorage.FilePaths.ProjectFileName : string.Empty);
        }

        private void ProjectManager_DirectoryOpened(object sender, EventArgs e)
        {
            ShowProjectInfo();
        }

        private void ProjectManager_GeometryCommitted(object sender, EventArgs e)
        {
            ShowProjectInfo();
        }

        private void ProjectManager_PathsCommitted(object sender, EventArgs e)
        {
            ShowProjectInfo();
        }
    }
}
