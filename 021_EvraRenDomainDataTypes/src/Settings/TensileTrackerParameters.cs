/*
 * Holds the tensile tracker's relative required sections, a fraction kept between 0 and 1
 * inclusive. The constructor copies the default from a new library TensileTrackerParams object
 * through the checked setter, so the default follows the library value and must itself fall within
 * that range.
 */
using System;
using System.Runtime.Serialization;
using EvraRen.Domain.DataTypes.Properties;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.Settings
{
	using Settings = EvraRen.Domain.DataTypes.Properties.Settings;

	[DataContract]
	public class TensileTrackerParameters : MemberwiseEqualityAndClonableObject
	{
		public TensileTrackerParameters()
		{
			DigitalImageCorrelation.TensileTrackerParams tensileTrackerParamsDefaults = new DigitalImageCorrelation.TensileTrackerParams();

			RelativeRequiredSections = tensileTrackerParamsDefaults.RelativeRequiredSections;
		}

		[DataMember(Name = "RelativeRequiredSections")]
		private double _relativeRequiredSections;

		[LocalizedDisplayName(ResourceType.Settings, nameof(Settings.relativeRequiredSections))]
		[LocalizedDescription(ResourceType.Settings, nameof(Settings.relativeRequiredSectionsDesc))]
		public double RelativeRequiredSections
		{
			get
			{
				return _relativeRequiredSections;
			}
			set
			{
				// Both limits are accepted, so 0 and 1 are stored. Values such as 1.5 or -0.1
				// throw, with a message formatted with 0 and 1.
				if (value < 0 || value > 1)
				{
										throw new ArgumentOutOfRangeException(Settings.relativeRequiredSections, string.Format(Settings.valueInRangeMsg, 0, 1));
				}
				_relativeRequiredSections = value;
			}
		}
	}
}
