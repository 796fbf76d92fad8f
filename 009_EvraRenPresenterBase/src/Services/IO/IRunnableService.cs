/*
 * Internal I/O service that can be started and stopped.
 */
using EvraRen.Domain.DataTypes.IO;

namespace EvraRen.Presenter.Base.Services.IO
{
    internal interface IRunnableService : IService
    {
        void Start();

        void Stop();
    }
}
