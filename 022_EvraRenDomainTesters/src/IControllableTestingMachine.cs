/*
 * WCF contract for driving a testing machine: motor power, continuous or positioned moves, cycles,
 * preload, stop, and LockRmc and UnlockRmc. Of the calls declared here, all but SetValue are
 * one-way, so callers get no result or fault from them. SetValue waits for the service and can
 * return a TestingMachineFault.
 */
using System.ServiceModel;

namespace EvraRen.Domain.Testers
{
    [ServiceContract(CallbackContract = typeof(ITestingMachineCallback))]
    public interface IControllableTestingMachine : ITestingMachine
	{
        [OperationContract(IsOneWay = true)]
        void SetMotorState(bool onNotOff);

        /// <summary>
        /// supervisionParams defaults to null, so callers may leave it out.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void MoveContinuously(bool moveUpNotDown, double speedMmPerSec,
            TestingMachineChannelSupervision supervisionParams = null);

        [OperationContract(IsOneWay = true)]
        void MoveToPos(double position, double speedMmPerSec);

        [OperationContract(IsOneWay = true)]
        void StartCycle(TestingMachineCycleParams cycleParams,
            TestingMachineChannelSupervision supervisionParams = null);

        [OperationContract(IsOneWay = true)]
        void Stop();

        [OperationContract(IsOneWay = true)]
        void Preload(TestingMachinePreloadParams preloadParams);

        [OperationContract(IsOneWay = true)]
        void LockRmc();

        [OperationContract(IsOneWay = true)]
        void UnlockRmc();

        [OperationContract]
        [FaultContract(typeof(TestingMachineFault))]
        void SetValue(double value, DInSensorType sensorType);
    }
}
