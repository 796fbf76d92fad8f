/*
 * Read-only list of I/O services with events for deletion and state changes.
 */
using System;
using System.Collections.Generic;
using EvraRen.Domain.DataTypes.IO;

namespace EvraRen.Presenter.Base.Services.IO
{
    public interface IIoServiceStorage
    {
        IReadOnlyList<IService> Services { get; }


        event EventHandler ServiceDeleted;

        event EventHandler ServiceStateChanged;
    }
}
