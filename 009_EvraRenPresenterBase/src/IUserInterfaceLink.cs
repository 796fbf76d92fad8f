/*
 * Links a view to its window, runs event handlers or blocking work through it, and controls
 * whether application events are processed while closing.
 */
using System;

namespace EvraRen.Presenter.Base
{
    public interface IUserInterfaceLink
    {
        IWindowView Window { get; }

        bool ProcessApplicationEventsWhenClosing { get; set; }

        void RunEventHandler(Action handler);

        void RunBlocking(Action method);
    }
}
