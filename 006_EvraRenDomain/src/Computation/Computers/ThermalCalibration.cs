namespace EvraRen.Domain.Computation.Computers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;

    /// <summary>
    /// Represents a single temperature extension mapping unit.
    /// </summary>
    public struct ThermalCalibrationUnit
    {
        /// <summary>
        /// The temperature change expressed in Celsius.
        /// </summary>
        public readonly double TemperatureChangeCelsius;

        /// <summary>
        /// The extension expressed in percent.
        /// </summary>
        public readonly double ExtensionPercent;

        /// <summary>Initializes a new instance of the <see cref="ThermalCalibrationUnit" /> struct.</summary>
        /// <param name="temperatureChangeCelsius">The temperature change expressed in Celsius.</param>
        /// <param name="extensionPercent">The extension expressed in percent.</param>
        public ThermalCalibrationUnit(double temperatureChangeCelsius, double extensionPercent)
        {
            TemperatureChangeCelsius = temperatureChangeCelsius;
            ExtensionPercent = extensionPercent;
        }
    }

    /// <summary>
    /// Represents the current thermal calibration evaluation function.
    /// </summary>
    [DataContract]
    public class ThermalCalibration : IThermalCalibration
    {
        /// <summary>The temperature changes to build the compensation function.</summary>
        [DataMember(IsRequired = true, Name = "TemperatureChanges")]
        private readonly double[] _temperatureChanges;

        /// <summary>The extensions to build the compensation function.</summary>
        [DataMember(IsRequired = true, Name = "Extensions")]
        private readonly double[] _extensions;

        /// <summary>Initializes a new instance of the <see cref="ThermalCalibration" /> class.</summary>
        /// <param name="units">The units of the compensation function.</param>
        /// <exception cref="ArgumentNullException">Is thrown if <paramref name="units"/> is <see langword="null" />.</exception>
        /// <exception cref="ArgumentException">Is thrown if the number of units is less than two.</exception>
        public ThermalCalibration(ICollection<ThermalCalibrationUnit> units)
        {
            if (units == null)
            {
                throw new ArgumentNullException(nameof(units));
            }

            // Interpolation needs at least one segment, meaning two points; with fewer, the index
            // arithmetic below would go out of range.
            if (units.Count < 2)
            {
                throw new ArgumentException("At least two units are needed!", nameof(units));
            }

            // The units are sorted by temperature because Array.BinarySearch in the mapping method
            // needs ascending keys. Both arrays are filled from one sorted copy, so index i in
            // each array still refers to the same unit.
            var orderedUnits = from unit in units
                               orderby unit.TemperatureChangeCelsius
                               select unit;

            var lutUnits = orderedUnits.ToArray();

            _temperatureChanges = (from item in lutUnits
                                   select item.TemperatureChangeCelsius).ToArray();

            _extensions = (from item in lutUnits
                           select item.ExtensionPercent).ToArray();
        }

        internal double[] TemperatureChanges => _temperatureChanges;

        internal double[] Extensions => _extensions;

        /// <summary>
        /// Maps the given temperature change to an extension percent value.
        /// </summary>
        /// <param name="temperatureChangeCelsius">The temperature change expressed in Celsius.</param>
        /// <returns>The extension value percent value.</returns>
        /// <remarks>
        /// If the given temperature is not within the range of the current
        /// compensation function the function will return the extension value
        /// closest to that range.
        /// </remarks>
        public double MapTemperatureChangeToExtensionPercent(double temperatureChangeCelsius)
        {
            // A negative result is the bitwise complement of the first index whose key is larger.
            // That index is the right end of the enclosing segment.
            int rightIndex = Array.BinarySearch(_temperatureChanges, temperatureChangeCelsius);
            if (rightIndex < 0)
            {
                rightIndex = ~rightIndex;
            }

            // Values below the first point use the first segment and values above the last point
            // use the last segment. In both cases alpha falls outside 0..1, so the result is
            // extrapolated linearly, not clamped.
            if (rightIndex == 0)
            {
                rightIndex = 1;
            }

            if (rightIndex == _temperatureChanges.Length)
            {
                rightIndex--;
            }

            int leftIndex = rightIndex - 1;

            // Example: temperatures {0, 10, 20} and extensions {0, 1, 3}. For 15, the segment is
            // 1..2, alpha is 0.5 and the result is 2. For -5, alpha is -0.5 and the result is
            // -0.5. For 25, alpha is 1.5 and the result is 4.
            double alpha = (temperatureChangeCelsius - _temperatureChanges[leftIndex]) / (_temperatureChanges[rightIndex] - _temperatureChanges[leftIndex]);
            // Duplicate temperatures make the division above give infinity or NaN. That alpha is
            // replaced here, so the right point's extension is returned.
            if (Math.Abs(_temperatureChanges[rightIndex] - _temperatureChanges[leftIndex]) < double.Epsilon)
            {
                alpha = 1.0;
            }

            return ((1 - alpha) * _extensions[leftIndex]) + (alpha * _extensions[rightIndex]);
        }
    }
}
