/*
 * Base graph view: a disposable panel view that can finalize its graph.
 */
using EvraRen.Presenter.Base;
using System;

namespace EvraRen.Presenter.FlcAnalysis.Panels.Views
{
    public interface IGraphView : IPanelView, IDisposable
    {
        void FinalizeGraph();
    }
}
