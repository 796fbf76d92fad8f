/*
 * Updates the panel's list of value filters from a read-only list.
 */
using EvraRen.Domain.Computation.Filtering;
using EvraRen.Presenter.Base;
using System.Collections.Generic;

namespace EvraRen.Presenter.Panels.Views;

public interface IValueFilteringView : IPanelView
{
    void UpdateFilterList(IReadOnlyList<ValueFilter> filters);
}
