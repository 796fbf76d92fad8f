/*
 * Groups the settings of one analog input device: device number, profile file path, a 200 Hz
 * filter switch and eight channel objects for load, position, extension and sensors 3 to 7. The
 * constructor fills every channel so none starts null, and GetChannels returns them in a fixed
 * order for callers that walk them by index. Attributes give each property a localized label and
 * description and choose how it is shown and edited.
 */
using System.Collections.Generic;
using System.ComponentModel;
using EvraRen.Utilities;

namespace EvraRen.Domain.Testers
{
    public class AnalogInputParameters : MemberwiseEqualityAndClonableObject
    {
        [LocalizedDisplayName("profileFilePath")]
        [LocalizedDescription("profileFilePathDesc")]
        public string ProfileFilePath { get; set; } = string.Empty;

        public AnalogInputParameters()
        {
            // Only the load channel gets channel number 0; the other seven keep the default of -1.
            LoadChannel = new AnalogInputChannel
            {
                ChannelNumber = 0
            };

            ExtensionChannel = new AnalogInputChannel();
            PositionChannel = new AnalogInputChannel();
            Sensor3Channel = new AnalogInputChannel();
            Sensor4Channel = new AnalogInputChannel();
            Sensor5Channel = new AnalogInputChannel();
            Sensor6Channel = new AnalogInputChannel();
            Sensor7Channel = new AnalogInputChannel();
        }

        [LocalizedDisplayName("deviceNumber")]
        [LocalizedDescription("deviceNumberDesc")]
        public int DeviceNumber { get; set; }

        [LocalizedDisplayName("use200HzFrequencyFilter")]
        [LocalizedDescription("use200HzFrequencyFilterDesc")]
        [TypeConverter(typeof(ActiveInactiveBooleanConverter))]
        public bool Use200HzFilter { get; set; }

        [LocalizedDisplayName("loadChannel")]
        [LocalizedDescription("loadChannelDesc")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public AnalogInputChannel LoadChannel { get; set; }

        [LocalizedDisplayName("positionChannel")]
        [LocalizedDescription("positionChannelDesc")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public AnalogInputChannel PositionChannel { get; set; }

        [LocalizedDisplayName("extensionChannel")]
        [LocalizedDescription("extensionChannelDesc")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public AnalogInputChannel ExtensionChannel { get; set; }

        [LocalizedDisplayName("sensor3")]
        [LocalizedDescription("sensor3Desc")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public AnalogInputChannel Sensor3Channel { get; set; }

        [LocalizedDisplayName("sensor4")]
        [LocalizedDescription("sensor4Desc")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public AnalogInputChannel Sensor4Channel { get; set; }

        [LocalizedDisplayName("sensor5")]
        [LocalizedDescription("sensor5Desc")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public AnalogInputChannel Sensor5Channel { get; set; }

        [LocalizedDisplayName("sensor6")]
        [LocalizedDescription("sensor6Desc")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public AnalogInputChannel Sensor6Channel { get; set; }

        [LocalizedDisplayName("sensor7")]
        [LocalizedDescription("sensor7Desc")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public AnalogInputChannel Sensor7Channel { get; set; }

        /// <summary>
        /// The order differs from the declaration order: position is at index 0, load at index 1,
        /// then extension and sensors 3 to 7.
        /// </summary>
        public IReadOnlyList<AnalogInputChannel> GetChannels()
        {
            // Elements are the same channel objects as the properties, so editing one changes
            // these parameters, and a property set to null appears as a null entry.
            var result = new[]
            {
                PositionChannel,
                LoadChannel,
                ExtensionChannel,
                Sensor3Channel,
                Sensor4Channel,
                Sensor5Channel,
                Sensor6Channel,
                Sensor7Channel
            };

            return result;
        }
    }
}
