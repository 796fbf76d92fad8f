/*
 * View for the measurements panel: it shows per-project rows and marks one project as selected;
 * the presenter passes null to clear the selection.
 */
using EvraRen.Presenter.Base;
using System;
using System.Collections.Generic;

namespace EvraRen.Presenter.FlcAnalysis.Panels.Views
{
    public interface IMeasurementsView : IPanelView, IDisposable
    {
        void ShowProjectInfo(IEnumerable<FlcMeasurementData> projects, string selectedProjectName);
        void SelectProject(string projectName);
    }
}
