/*
 * Holds the post-processing settings: vector density, vector multiplier and section segment count,
 * each checked by its setter. The private fields are the serialized members, stored under the
 * property names. SetDefaults sets 1, 1 and 200, and runs both from the constructor and as the
 * OnDeserializing hook, so stored values replace these fallbacks.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using EvraRen.Domain.DataTypes.Properties;
using EvraRen.LicenseManager;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.Settings
{
	using Settings = EvraRen.Domain.DataTypes.Properties.Settings;

    [DataContract]
    public class PostProcessingParameters : MemberwiseEqualityAndClonableObject
    {
        public PostProcessingParameters()
        {
	        // This needs to be handled explicitly because SetDefaults method is not called when deserializing settings
	        // from inside EvraRen.Domain.Backup assembly.
	        SetDefaults(default(StreamingContext));
        }

		[DataMember(Name = "VectorDensity")]
		private int _vectorDensity;

		[DataMember(Name = "VectorMultiplier")]
		private float _vectorMultiplier;

		[DataMember(Name = "SectionSegmentCount")]
		private int _sectionSegmentCount;

		/// <summary>
		/// Browsable(false) hides this from grids, as it does SectionSegmentCount, but both are
		/// still serialized through their fields.
		/// </summary>
		[Browsable(false)]
		[LicenseBound(LicensedFeature.metrology, LicensedFeature.vectorDensity)]
		[LocalizedDisplayName(ResourceType.Settings, nameof(Settings.vectorDensity))]
		[LocalizedDescription(ResourceType.Settings, nameof(Settings.vectorDensityDesc))]
		public int VectorDensity
        {
            get
            {
                return _vectorDensity;
            }
            set
            {
                // The density must be at least 1, so 0 or a negative value throws.
                if (value <= 0)
                {
										throw new ArgumentOutOfRangeException(Settings.vectorDensity, Settings.valueLargerThanZeroMsg);
                }
                _vectorDensity = value;
            }
        }

		[LocalizedDisplayName(ResourceType.Settings, nameof(Settings.vectorMultiplier))]
		[LocalizedDescription(ResourceType.Settings, nameof(Settings.vectorMultiplierDesc))]
		public float VectorMultiplier
		{
			get
			{
				return _vectorMultiplier;
			}
			set
			{
				// Unlike the other two values, zero is accepted here: 0 is stored and only a
				// negative multiplier throws.
				if (value < 0)
				{
										throw new ArgumentOutOfRangeException(Settings.vectorMultiplier, Settings.valueLargerThanZeroMsg);
				}
				_vectorMultiplier = value;
			}
		}

		[Browsable(false)]
		[LicenseBound(LicensedFeature.metrology)]
		[LocalizedDisplayName(ResourceType.Settings, nameof(Settings.sectionSegmentCount))]
		[LocalizedDescription(ResourceType.Settings, nameof(Settings.sectionSegmentCountDesc))]
		public int SectionSegmentCount
		{
			get
			{
				return _sectionSegmentCount;
			}
			set
			{
				// A count of 0 or less throws, and the default is 200.
				if (value <= 0)
				{
										throw new ArgumentOutOfRangeException(Settings.sectionSegmentCount, Settings.valueLargerThanZeroMsg);
				}
				_sectionSegmentCount = value;
			}
		}

		/// <summary>
		/// Assigns through the setters, so these defaults must pass the same checks.
		/// </summary>
		[OnDeserializing]
		private void SetDefaults(StreamingContext context)
		{
			VectorDensity = 1;
			VectorMultiplier = 1;
			SectionSegmentCount = 200;
		}
    }
}
