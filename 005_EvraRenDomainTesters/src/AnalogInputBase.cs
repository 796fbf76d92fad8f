/*
 * Keeps the sensor-independent part of an analog tester: a subclass supplies raw readings through
 * ReadAnalogData, and this class stores tare offsets, subtracts them from fresh readings,
 * validates channel numbers and maps voltages linearly onto each channel's configured range.
 * TareSensor and GetLastSensorData each take a new reading and leave it in OriginalData, while
 * TareData carries the offsets between calls. AdvantechAnalogInput calls CheckChannelRange during
 * initialization and reaches MapAnalogValueToDigital for each channel reading.
 */
namespace EvraRen.Domain.Testers
{
    public abstract class AnalogInputBase : TestingMachineBase
    {
        /// <summary>
        /// Channel configuration from the constructor, read by subclasses on every reading.
        /// </summary>
        protected readonly AnalogInputParameters Params;
        /// <summary>
        /// Most recent raw reading, overwritten by every TareSensor and GetLastSensorData call.
        /// </summary>
        protected SensorData OriginalData;
        /// <summary>
        /// Per-sensor offsets; a sensor that was never tared has a null entry, which
        /// GetLastSensorData treats as zero.
        /// </summary>
        protected SensorData TareData;

        protected abstract SensorData ReadAnalogData();

        protected AnalogInputBase(AnalogInputParameters analogParameters)
        {
            Params = analogParameters;
        }

        public void TareAll()
        {
            // Each call takes its own reading, so the eight offsets come from eight separate reads
            // rather than one snapshot.
            TareSensor(SensorType.ForceN);
            TareSensor(SensorType.PositionMm);
            TareSensor(SensorType.ExtensionMm);
            TareSensor(SensorType.Sensor3);
            TareSensor(SensorType.Sensor4);
            TareSensor(SensorType.Sensor5);
            TareSensor(SensorType.Sensor6);
            TareSensor(SensorType.Sensor7);
        }

        public virtual void TareSensor(SensorType sensorType)
        {
            // All channels are read, but only the requested sensor's offset is replaced and the
            // others keep earlier values; a null reading stores a null offset, which later counts
            // as zero.
            OriginalData = ReadAnalogData();
            switch (sensorType)
            {
                case SensorType.ForceN:
                    TareData.ForceN = OriginalData.ForceN;
                    break;
                case SensorType.PositionMm:
                    TareData.PositionMm = OriginalData.PositionMm;
                    break;
                case SensorType.ExtensionMm:
                    TareData.ExtensionMm = OriginalData.ExtensionMm;
                    break;
                case SensorType.Sensor3:
                    TareData.Sensor3 = OriginalData.Sensor3;
                    break;
                case SensorType.Sensor4:
                    TareData.Sensor4 = OriginalData.Sensor4;
                    break;
                case SensorType.Sensor5:
                    TareData.Sensor5 = OriginalData.Sensor5;
                    break;
                case SensorType.Sensor6:
                    TareData.Sensor6 = OriginalData.Sensor6;
                    break;
                case SensorType.Sensor7:
                    TareData.Sensor7 = OriginalData.Sensor7;
                    break;
            }
        }

        public SensorData GetLastSensorData()
        {
            OriginalData = ReadAnalogData();

            SensorData tempSensorData = new SensorData();
            // Null readings stay null; otherwise the tare is subtracted, e.g. raw 120 N with a
            // tare of 20 N gives 100 N, and with no tare gives 120 N.
            tempSensorData.ForceN = OriginalData.ForceN == null ? null : OriginalData.ForceN - TareData.ForceN.GetValueOrDefault();
            tempSensorData.ExtensionMm = OriginalData.ExtensionMm == null ? null : OriginalData.ExtensionMm - TareData.ExtensionMm.GetValueOrDefault();
            tempSensorData.PositionMm = OriginalData.PositionMm == null ? null : OriginalData.PositionMm - TareData.PositionMm.GetValueOrDefault();

            tempSensorData.Sensor3 = OriginalData.Sensor3 == null ? null : OriginalData.Sensor3 - TareData.Sensor3.GetValueOrDefault();
            tempSensorData.Sensor4 = OriginalData.Sensor4 == null ? null : OriginalData.Sensor4 - TareData.Sensor4.GetValueOrDefault();
            tempSensorData.Sensor5 = OriginalData.Sensor5 == null ? null : OriginalData.Sensor5 - TareData.Sensor5.GetValueOrDefault();
            tempSensorData.Sensor6 = OriginalData.Sensor6 == null ? null : OriginalData.Sensor6 - TareData.Sensor6.GetValueOrDefault();
            tempSensorData.Sensor7 = OriginalData.Sensor7 == null ? null : OriginalData.Sensor7 - TareData.Sensor7.GetValueOrDefault();

            return tempSensorData;
        }

        /// <summary>
        /// check whether any of the channel number is out of range. This is ANALOG input only.
        /// </summary>
        /// <param name="aiParams"></param>
        /// <param name="channelCount"></param>
        protected void CheckChannelRange(AnalogInputParameters aiParams, int channelCount)
        {
            // Stops at the first invalid channel, and the exception does not say which channel
            // failed.
            if (!IsValidChannelNumber(aiParams.LoadChannel, channelCount)
                || !IsValidChannelNumber(aiParams.PositionChannel, channelCount)
                || !IsValidChannelNumber(aiParams.ExtensionChannel, channelCount)
                || !IsValidChannelNumber(aiParams.Sensor3Channel, channelCount)
                || !IsValidChannelNumber(aiParams.Sensor4Channel, channelCount)
                || !IsValidChannelNumber(aiParams.Sensor5Channel, channelCount)
                || !IsValidChannelNumber(aiParams.Sensor6Channel, channelCount)
                || !IsValidChannelNumber(aiParams.Sensor7Channel, channelCount)
                )
            {
                throw new AnalogChannelOutOfRangeException("Invalid analog input channel number.");
            }
        }

        /// <summary>
        /// Checks whether the channel number is valid.
        /// A valid channel number is -1 or between 0 and channelCount - 1.
        /// </summary>
        private bool IsValidChannelNumber(AnalogInputChannel channel, int channelCount)
        {
            // With channelCount 8, -1 and 0 to 7 pass, while 8 or -2 fail.
            return channel.ChannelNumber == -1 ||
                   (channel.ChannelNumber >= 0 && channel.ChannelNumber < channelCount);
        }

        protected double MapAnalogValueToDigital(double voltage, AnalogInputChannel channel, RangeInfo info)
        {
            double miV = channel.MinInputValue;
            double maV = channel.MaxInputValue;
            // After this call miV holds the smaller bound; reverse is true when the configured
            // minimum was above the maximum, so the mapping must run backwards.
            bool reverse = EvraRen.Utilities.CommonUtilities.SwapIfGreater(ref miV, ref maV);

            // Fraction of the device's voltage range, with no clamping, so voltages outside the
            // range extrapolate past the bounds; e.g. 5 V in a -10 to 10 V range gives (5 + 10) /
            // 20 = 0.75.
            double normalizedInput = (voltage - info.RangeLowVolts) / info.RangeVolts;
            // Reversed bounds flip the fraction, e.g. Min 100 and Max 0 turn 0.75 into 0.25.
            normalizedInput = reverse ? 1 - normalizedInput : normalizedInput;
            var range = maV - miV;
            // Continuing the example, 0.25 * 100 + 0 gives 25, while the unreversed 0 to 100 case
            // gives 75.
            return normalizedInput * range + miV;
        }
    }
}
