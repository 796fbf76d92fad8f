/*
 * Shows in the UI whether pairing is active for group operations.
 */
using EvraRen.Presenter.Base;

namespace EvraRen.Presenter.Panels.Views;

public interface IGroupOperationsPanelView : IPanelView
{
    void SetPairingActiveInUi(bool value);
}
