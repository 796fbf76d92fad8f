/*
 * Pushes point filtering parameters from the presenter into the panel.
 */
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Presenter.Base;

namespace EvraRen.Presenter.Panels.Views;

public interface IPointFilteringView : IPanelView
{
    void SetPointFilteringParams(PointFilteringParameters parameters);
}
