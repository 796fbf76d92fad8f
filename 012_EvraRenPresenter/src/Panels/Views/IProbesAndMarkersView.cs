/*
 * Shows in the UI which primitive type is active and whether hole entry is active.
 */
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Presenter.Base;

namespace EvraRen.Presenter.Panels.Views;

public interface IProbesAndMarkersView : IPanelView
{
    void SetActivePrimitiveTypeInUi(PrimitiveType activeType, bool holeEntryActive);
}
