/*
 * Extends the base WCF testing-machine contract with sampling start and stop, two DAC excitation
 * voltages in millivolts, and channel setup; each call declared here is one-way, so callers get no
 * reply or fault.
 */
using EvraRen.Utilities;
using System.ServiceModel;

namespace EvraRen.Domain.Testers
{
    [ServiceContract(CallbackContract = typeof(ITestingMachineCallback))]
    public interface IAnalogBridgeTestingMachine : ITestingMachine
    {
        [OperationContract(IsOneWay = true)]
        void Start(int samplingRateHz);

        [OperationContract(IsOneWay = true)]
        void Stop();

        [OperationContract(IsOneWay = true)]
        void SetDacExcitationVoltage(ushort dac1mV, ushort dac2mV);

        [OperationContract(IsOneWay = true)]
        void Initialize(TensoampChannelConfigs channelConfigs);
    }
}
