/*
 * Contract for a service: fixed id and description, live running state, error message and
 * parameters, a counter read and reset in one call, parameter changes, and a state-change event.
 */
using System;

namespace EvraRen.Domain.DataTypes.IO
{
    public interface IService
    {
        // read only configuration
        int Id { get; }
        string Description { get; }

        // dynamic
        bool IsRunning { get; }
        ServiceState ServiceState { get; }
        string ErrorMessage { get; }
        ServiceParametersBase ServiceParameters { get; }

        int GetAndResetDataCounter();
        void ChangeServiceParameters(ServiceParametersBase pars);

        event EventHandler StateChanged;
    }
}
