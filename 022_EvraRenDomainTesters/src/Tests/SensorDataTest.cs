/*
 * Checks that SensorData.CloneWithChangedValue sets the field picked by each of the eight
 * SensorType values. The changes are chained, one clone per call, before anything is asserted.
 */
using NUnit.Framework;

namespace EvraRen.Domain.Testers.Tests
{
    [TestFixture]
    public class SensorDataTest
    {
        [Test]
        public void UpdateValueTest()
        {
            // The start value 1.0 differs from newValue 2.0, so any field the clone leaves
            // unchanged fails its assertion.
            var zeroValue = 1.0;
            var newValue = 2.0;

            var sensorData = new SensorData
            {
                ForceN = zeroValue,
                PositionMm = zeroValue,
                ExtensionMm = zeroValue,
                Sensor3 = zeroValue,
                Sensor4 = zeroValue,
                Sensor5 = zeroValue,
                Sensor6 = zeroValue,
                Sensor7 = zeroValue,
            };

            // The result is assigned back each time, so each call works on the previous clone. The
            // final object passes only if every clone carries the earlier changes forward.
            sensorData = sensorData.CloneWithChangedValue(SensorType.ForceN, newValue);
            sensorData = sensorData.CloneWithChangedValue(SensorType.PositionMm, newValue);
            sensorData = sensorData.CloneWithChangedValue(SensorType.ExtensionMm, newValue);
            sensorData = sensorData.CloneWithChangedValue(SensorType.Sensor3, newValue);
            sensorData = sensorData.CloneWithChangedValue(SensorType.Sensor4, newValue);
            sensorData = sensorData.CloneWithChangedValue(SensorType.Sensor5, newValue);
            sensorData = sensorData.CloneWithChangedValue(SensorType.Sensor6, newValue);
            sensorData = sensorData.CloneWithChangedValue(SensorType.Sensor7, newValue);

            // The checks run only after all eight updates, so a later clone that resets an earlier
            // field also fails here.
            Assert.AreEqual(newValue, sensorData.ForceN);
            Assert.AreEqual(newValue, sensorData.PositionMm);
            Assert.AreEqual(newValue, sensorData.ExtensionMm);
            Assert.AreEqual(newValue, sensorData.Sensor3);
            Assert.AreEqual(newValue, sensorData.Sensor4);
            Assert.AreEqual(newValue, sensorData.Sensor5);
            Assert.AreEqual(newValue, sensorData.Sensor6);
            Assert.AreEqual(newValue, sensorData.Sensor7);
        }
    }
}
