/*
 * Holds metrology tool settings in millimetres: a scale step, four limiting-line positions and a
 * subpixel switch. ScaleStepMm is the only checked value and must be greater than zero.
 * SetDefaults runs from the constructor and as the OnDeserializing hook, so objects start with a
 * scale step of 10 until stored data supplies a value.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using EvraRen.Domain.DataTypes.Properties;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.Settings
{
	using Settings = EvraRen.Domain.DataTypes.Properties.Settings;

    [DataContract]
    public class MetrologyToolParameters : MemberwiseEqualityAndClonableObject
    {
        public MetrologyToolParameters()
        {
	        // This needs to be handled explicitly because SetDefaults method is not called when deserializing settings
	        // from inside EvraRen.Domain.Backup assembly.
	        SetDefaults(default(StreamingContext));
        }

		/// <summary>
		/// The serialized member is this backing field, stored under the name ScaleStepMm, so a
		/// loaded value goes straight into the field.
		/// </summary>
		[DataMember(Name = "ScaleStepMm")]
		private double _scaleStepMm;

		[LocalizedDisplayName(ResourceType.Settings, nameof(Settings.scaleStepMm))]
		[LocalizedDescription(ResourceType.Settings, nameof(Settings.scaleStepMmDesc))]
		public double ScaleStepMm
		{
			get
			{
				return _scaleStepMm;
			}
			set
			{
				// A step of zero or less is rejected: 0 throws while 0.5 is stored. The exception
				// uses the localized display name as its parameter name.
				if (value <= 0)
				{
										throw new ArgumentOutOfRangeException(Settings.scaleStepMm, Settings.valueLargerThanZeroMsg);
				}
				_scaleStepMm = value;
			}
		}

        /// <summary>
        /// The four limiting-line positions accept any value, including negatives, and their order
        /// relative to one another is not enforced.
        /// </summary>
        [DataMember]
		[LocalizedDisplayName(ResourceType.Settings, nameof(Settings.firstXLimitingLineMm))]
		[LocalizedDescription(ResourceType.Settings, nameof(Settings.firstXLimitingLineMmDesc))]
		public double FirstXLimitingLineMm
        {
            get;
            set;
        }

        [DataMember]
		[LocalizedDisplayName(ResourceType.Settings, nameof(Settings.secondXLimitingLineMm))]
		[LocalizedDescription(ResourceType.Settings, nameof(Settings.secondXLimitingLineMmDesc))]
		public double SecondXLimitingLineMm
        {
            get;
            set;
        }

        [DataMember]
		[LocalizedDisplayName(ResourceType.Settings, nameof(Settings.firstYLimitingLineMm))]
		[LocalizedDescription(ResourceType.Settings, nameof(Settings.firstYLimitingLineMmDesc))]
		public double FirstYLimitingLineMm
        {
            get;
            set;
        }

        [DataMember]
		[LocalizedDisplayName(ResourceType.Settings, nameof(Settings.secondYLimitingLineMm))]		
		[LocalizedDescription(ResourceType.Settings, nameof(Settings.secondYLimitingLineMmDesc))]
		public double SecondYLimitingLineMm
        {
            get;
            set;
        }

		[DataMember]
		[LocalizedDisplayName(ResourceType.Settings, nameof(Settings.subpixelModeEnabled))]		
		[LocalizedDescription(ResourceType.Settings, nameof(Settings.subpixelModeEnabledDesc))]
		[TypeConverter(typeof(YesNoBooleanConverter))]
        public bool SubpixelModeEnabled
        {
            get;
            set;
        }

		/// <summary>
		/// OnDeserializing runs before members are read, so this only sets the fallback, and a
		/// stored ScaleStepMm replaces it.
		/// </summary>
		[OnDeserializing]
		private void SetDefaults(StreamingContext context)
		{
			ScaleStepMm = 10;
		}
	}
}
