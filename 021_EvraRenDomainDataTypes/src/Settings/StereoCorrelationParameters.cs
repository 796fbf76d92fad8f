/*
 * Holds the largest triangulation error accepted in stereo correlation, serialized through its
 * field under the name MaximumAcceptedTriangulationError. No constructor sets it, so it starts at
 * 0. The setter accepts 0, and only negative values throw.
 */
using System;
using System.Runtime.Serialization;
using EvraRen.Domain.DataTypes.Properties;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.Settings
{
	using Settings = EvraRen.Domain.DataTypes.Properties.Settings;

    [DataContract]
    public class StereoCorrelationParameters : MemberwiseEqualityAndClonableObject
    {
		[DataMember(Name = "MaximumAcceptedTriangulationError")]
		private double _maximumAcceptedTriangulationError;

		[LocalizedDisplayName(ResourceType.Settings, nameof(Settings.maximumAcceptedTriangulationError))]
		[LocalizedDescription(ResourceType.Settings, nameof(Settings.maximumAcceptedTriangulationErrorDesc))]
		public double MaximumAcceptedTriangulationError
		{
			get
			{
				return _maximumAcceptedTriangulationError;
			}
			set
			{
				if (value < 0)
				{
										throw new ArgumentOutOfRangeException(Settings.maximumAcceptedTriangulationError, Settings.valueLargerThanZeroMsg);
				}
				_maximumAcceptedTriangulationError = value;
			}
		}
    }
}
