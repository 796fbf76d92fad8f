/*
 * Holds one sample of up to eight nullable sensor readings and lets callers read or replace a
 * reading by SensorType instead of by field. Null means no value; with EmitDefaultValue false,
 * DataContract serialization leaves null readings out of the output. GetValue and
 * CloneWithChangedValue share the same SensorType-to-field mapping, and ToString walks every
 * SensorType member through GetValue. A new enum member therefore needs a case in both switches,
 * or both methods throw, and ToString with them.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using EvraRen.Utilities;

namespace EvraRen.Domain.Testers
{
    /// <summary>
    /// Structure for sensor data.
    /// </summary>
    [DataContract]
    public struct SensorData
    {
        #region data members (exported)

        /// <summary>
        /// Force in Newton.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public double? ForceN;

        /// <summary>
        /// Position in millimetre.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public double? PositionMm;

        /// <summary>
        /// Extension in millimetres.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public double? ExtensionMm;

        /// <summary>
        /// Extra sensor.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public double? Sensor3;

        /// <summary>
        /// Extra sensor.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public double? Sensor4;

        /// <summary>
        /// Extra sensor.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public double? Sensor5;

        /// <summary>
        /// Extra sensor.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public double? Sensor6;

        /// <summary>
        /// Extra sensor.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public double? Sensor7;

        #endregion //data members (exported)

        #region Public functions

        /// <summary>
        /// Gets the value of a specific sensor.
        /// </summary>
        /// <param name="sensorType">sensor type.</param>
        /// <returns>value.</returns>
        /// <exception cref="NotImplementedException">throws NotImplementedException.</exception>
        public double? GetValue(SensorType sensorType)
        {
            // Each SensorType maps to exactly one field; the result is null when that reading was
            // never set.
            switch (sensorType)
            {
                case SensorType.ForceN:
                    return ForceN;
                case SensorType.PositionMm:
                    return PositionMm;
                case SensorType.ExtensionMm:
                    return ExtensionMm;
                case SensorType.Sensor3:
                    return Sensor3;
                case SensorType.Sensor4:
                    return Sensor4;
                case SensorType.Sensor5:
                    return Sensor5;
                case SensorType.Sensor6:
                    return Sensor6;
                case SensorType.Sensor7:
                    return Sensor7;
                default:
                    // Reached for any enum value without a case, such as a number cast to
                    // SensorType.
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Clone the values of this struct with a value of a specific sensor.
        /// </summary>
        /// <param name="sensorType">sensor type.</param>
        /// <param name="value">value to set.</param>
        /// <returns>cloned struct.</returns>
        /// <exception cref="NotImplementedException">throws NotImplementedException.</exception>
        public SensorData CloneWithChangedValue(SensorType sensorType, double? value)
        {
            // All eight readings are copied first so every field the switch does not touch keeps
            // its current value.
            var cloned = new SensorData
            {
                ForceN = ForceN,
                PositionMm = PositionMm,
                ExtensionMm = ExtensionMm,
                Sensor3 = Sensor3,
                Sensor4 = Sensor4,
                Sensor5 = Sensor5,
                Sensor6 = Sensor6,
                Sensor7 = Sensor7
            };

            // Example: with ForceN 10 and PositionMm 2, CloneWithChangedValue(ForceN, null)
            // returns ForceN null and PositionMm 2, and this instance is left as it was.
            switch (sensorType)
            {
                case SensorType.ForceN:
                    cloned.ForceN = value;
                    break;
                case SensorType.PositionMm:
                    cloned.PositionMm = value;
                    break;
                case SensorType.ExtensionMm:
                    cloned.ExtensionMm = value;
                    break;
                case SensorType.Sensor3:
                    cloned.Sensor3 = value;
                    break;
                case SensorType.Sensor4:
                    cloned.Sensor4 = value;
                    break;
                case SensorType.Sensor5:
                    cloned.Sensor5 = value;
                    break;
                case SensorType.Sensor6:
                    cloned.Sensor6 = value;
                    break;
                case SensorType.Sensor7:
                    cloned.Sensor7 = value;
                    break;
                default:
                    // An unmapped type throws before anything is returned, so no partly changed
                    // copy escapes.
                    throw new NotImplementedException();
            }

            return cloned;
        }

        /// <summary>
        /// ToString.
        /// </summary>
        /// <returns>string.</returns>
        public override string ToString()
        {
            // Builds one line per SensorType, each ended by a newline, with readings formatted
            // through ToStringWithPoint and missing ones written as null.
            var result = string.Empty;
            // Enum.GetValues yields members sorted by their underlying value, which sets the line
            // order.
            foreach (var sensorType in Enum.GetValues(typeof(SensorType)).OfType<SensorType>())
            {
                var value = GetValue(sensorType);
                // For a ForceN of 12, the line starts with "ForceN = " followed by the
                // ToStringWithPoint text; a null PositionMm gives "PositionMm = null".
                result += $"{sensorType} = {(value.HasValue ? value.Value.ToStringWithPoint() : "null")}\n";
            }

            return result;
        }

        #endregion //public functions
    }
}
