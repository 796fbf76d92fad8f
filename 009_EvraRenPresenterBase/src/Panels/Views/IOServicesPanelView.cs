/*
 * Panel view that lists I/O services, can invalidate that list, and refreshes its start/stop
 * button.
 */
using System.Collections.Generic;
using EvraRen.Domain.DataTypes.IO;

namespace EvraRen.Presenter.Base.Panels.Views
{
    public interface IOServicesPanelView : IPanelView
    {
        void UpdateUiServiceList(IReadOnlyList<IService> services);

        void InvalidateUiServiceList();

        void UpdateStartStopButton();
    }
}
