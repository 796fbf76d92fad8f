/*
 * Lets a presenter clear a results panel or show one frame's graph data.
 */
using EvraRen.Presenter.Base;
using EvraRen.Domain.DataTypes.GraphData;

namespace EvraRen.Presenter.LiteView.Panels.Views
{
    public interface ILiteResultsDisplayView : IPanelView
    {
        void ClearDisplay();

        void SetDisplayedData(GraphFrameData graphDataMm);
    }
}
