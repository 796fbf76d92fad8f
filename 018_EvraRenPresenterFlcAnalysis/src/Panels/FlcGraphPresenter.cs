using System;
using EvraRen.Presenter.FlcAnalysis.Panels.Views;
using EvraRen.Presenter.FlcAnalysis.Services;

namespace EvraRen.Presenter.FlcAnalysis.Panels
{
    /// <summary>
    /// Draws the forming limit diagram of the analysed folder: the FLC point (minor, major strain)
    /// of each section, the open project's marked as selected, and the points averaged per
    /// geometry; redrawn whenever the folder, a project's sections or geometry, or the open
    /// project change.
    /// </summary>
    public class FlcGraphPresenter : FlcPresenterBase<IFlcGraphView>
    {
        protected FlcGraphPresenter(FlcApplicationUiServices applicationUiServices, IFlcGraphView view)
            : base(applicationUiServices, view)
        {
        }

        protected override void OnWindowOpen()
        {
            base.OnWindowOpen();

            ProjectManager.DirectoryOpened += ProjectManager_DirectoryOpened;
            ProjectManager.GeometryCommitted += ProjectManager_DataChanged;
            ProjectManager.PathsCommitted += ProjectManager_DataChanged;
        }

        protected override void OnWindowClose()
        {
            base.OnWindowClose();

            ProjectManager.DirectoryOpened -= ProjectManager_DirectoryOpened;
            ProjectManager.GeometryCommitted -= ProjectManager_DataChanged;
            ProjectManager.PathsCommitted -= ProjectManager_DataChanged;
        }

        protected override void OnProjectOpened()
        {
            ShowFlcData(ProjectStorage.FilePaths.ProjectFileName, false);
        }

        protected override void OnProjectClosing()
        {
            ShowFlcData(null, false);
        }

        private void ProjectManager_DirectoryOpened(object sender, EventArgs e)
        {
            ShowFlcData(ProjectStorage?.FilePaths.ProjectFileName, true);
        }

        private void ProjectManager_DataChanged(object sender, EventArgs e)
        {
            ShowFlcData(ProjectStorage?.FilePaths.ProjectFileName, false);
        }

        /// <summary>
        /// Sections and groups without strains (not computed) are left out; the axes are reset for
        /// a new folder and keep their ranges while its points change.
        /// </summary>
        private void ShowFlcData(string selectedProjectName, bool resetAxes)
        {
            if (ProjectAggregator == null)
                return;

            View.Clear(resetAxes);
            foreach (var item in ProjectAggregator.ProjectFlcData)
            {
                if (item.E1Max != null && item.E2Min != null)
                    View.AddPoint(item.E2Min.Value, item.E1Max.Value, item.Description.ProjectName,
                        item.Description.ProjectName == selectedProjectName, item.Enabled);
            }

            foreach (var group in ProjectAggregator.GetGroupedPointsByGeometry())
            {
                if (group.E1Max != null && group.E2Min != null)
                    View.AddGroupedPoint(group.E2Min.Value, group.E1Max.Value, group.Description.ProjectName);
            }

            View.FinalizeGraph();
        }
    }
}
