/*
 * Base WCF contract with a duplex callback, extended by the analog-bridge and controllable
 * contracts. It covers subscription, the connection query, the latest sensor data and taring.
 */
using System.ServiceModel;

namespace EvraRen.Domain.Testers
{
    [ServiceContract(CallbackContract = typeof(ITestingMachineCallback))]
    public interface ITestingMachine
    {
        /// <summary>
        /// Informiere in Callback: OnTestFinished()
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(TestingMachineFault))]
        void Subscribe();

        /// <summary>
        /// Request-reply, unlike the one-way tare calls, so the caller waits for the service's
        /// answer.
        /// </summary>
        [OperationContract]
        bool GetIsConnected();

        /// <summary>
        /// Get most recent sensor data
        /// </summary>
        [OperationContract]
        SensorData GetLastSensorData();

        [OperationContract(IsOneWay = true)]
        void TareAll();

        [OperationContract(IsOneWay = true)]
        void TareSensor(SensorType sensorType);
    }
}
