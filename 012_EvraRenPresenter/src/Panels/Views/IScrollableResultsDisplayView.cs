/*
 * Displays graph frame data, refreshes associated services from it, and toggles its buttons. It
 * also returns visibility flags keyed by name.
 */
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Presenter.Base;
using System.Collections.Generic;

namespace EvraRen.Presenter.Panels.Views;

public interface IScrollableResultsDisplayView : IPanelView
{
    Dictionary<string, bool> GetVisibilityFlags();

    void SetDisplayedData(GraphFrameData graphDataMm, bool renamedOnly);

    void RefreshAssociatedServices(GraphFrameData graphDataMm);

    void SetButtonsEnabled(bool enabled);
}
