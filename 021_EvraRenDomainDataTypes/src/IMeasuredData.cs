/*
 * Exposes a measurement's optional testing-machine sensor reading and its computation time in
 * seconds.
 */
using EvraRen.Domain.Testers;

namespace EvraRen.Domain.DataTypes
{
    public interface IMeasuredData
    {
        SensorData? TestingMachineSensorData { get; }
        double ComputationTimestampSeconds { get; }
    }
}
