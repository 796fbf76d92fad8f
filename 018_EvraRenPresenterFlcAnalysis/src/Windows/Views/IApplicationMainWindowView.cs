/*
 * Extends the shared main-window view contract with one call that reports how many projects were
 * aggregated.
 */
using EvraRen.Presenter.Base;

namespace EvraRen.Presenter.FlcAnalysis.Windows.Views
{
    public interface IApplicationMainWindowView : ICommonApplicationMainView
    {
        void ShowAggregatedDataInfo(int aggregatedProjectCount);
    }
}
