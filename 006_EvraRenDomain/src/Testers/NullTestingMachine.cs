namespace EvraRen.Domain.Testers
{
    /// <summary>
    /// The testing machine in use when none is set or the one set cannot be reached: it is not connected and
    /// measures nothing.
    /// </summary>
    public sealed class NullTestingMachine : ITestingMachine
    {
        public void Subscribe()
        {
        }

        public bool GetIsConnected() => false;

        public SensorData GetLastSensorData() => new SensorData();

        public void TareAll()
        {
        }

        public void TareSensor(SensorType sensorType)
        {
        }
    }
}
