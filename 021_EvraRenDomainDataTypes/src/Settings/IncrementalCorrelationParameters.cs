/*
 * Holds the incremental correlation mode and its reset interval, and reduces them to the single
 * integer that ToDicOptions passes to the library as the number of images between incremental
 * resets.
 */
using System.ComponentModel;
using System.Runtime.Serialization;
using EvraRen.Domain.DataTypes.Properties;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.Settings
{
	using Settings = EvraRen.Domain.DataTypes.Properties.Settings;

	[DataContract]
	public class IncrementalCorrelationParameters : MemberwiseEqualityAndClonableObject
	{
		/// <summary>
		/// Starts switched off, with 50 images between resets ready in case Mode is set to Manual.
		/// </summary>
		public IncrementalCorrelationParameters()
		{
			Mode = IncrementalCorrelationMode.Off;
			ImagesBetweenReferenceImageResets = 50;
		}

		[DataMember]
		[LocalizedDisplayName(ResourceType.Settings, nameof(Settings.incrementalCorrelationMode))]
		[LocalizedDescription(ResourceType.Settings, nameof(Settings.incrementalCorrelationModeDesc))]
		[TypeConverter(typeof(IncrementalCorrelationModeConverter))]
		public IncrementalCorrelationMode Mode
		{
			get;
			set;
		}

		[DataMember]
		[LocalizedDisplayName(ResourceType.Settings, nameof(Settings.imagesBetweenReferenceImageResets))]
		[LocalizedDescription(ResourceType.Settings, nameof(Settings.imagesBetweenReferenceImageResetsDesc))]
		public uint ImagesBetweenReferenceImageResets
		{
			get;
			set;
		}

		/// <summary>
		/// Puts the mode into one number: Off gives 0, Manual gives the stored count (50 by
		/// default) and Auto gives -1. The count is ignored unless Mode is Manual, and an undefined
		/// Mode throws ArgumentOutOfRangeException.
		/// </summary>
		public int ToDicImagesBetweenResets()
		{
			switch (Mode)
			{
				case IncrementalCorrelationMode.Off:
					return 0;

				case IncrementalCorrelationMode.Manual:
					return (int) ImagesBetweenReferenceImageResets;

				case IncrementalCorrelationMode.Auto:
					return -1;

				default:
					throw new System.ArgumentOutOfRangeException();
			}
		}
	}
}
