/*
 * Groups the correlation settings: two CorrelationOptions sets, one over time and one between
 * stereo cameras, plus incremental, stereo and tensile tracker parameters and a pattern-quality
 * flag. The Get methods turn these into the correlation library's options, and only the over-time
 * set receives the incremental reset setting. After loading, OnValuesDeserialized repairs the
 * object graph. It recreates any of the five sub-objects that is null, replaces enum values marked
 * obsolete, and moves a loss guard stored under the name CorrelationLossGuard at this level into
 * both option sets.
 */
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using DigitalImageCorrelation;
using DigitalImageCorrelation.SceneTracking;
using EvraRen.Domain.DataTypes.Properties;
using EvraRen.Utilities;
using SceneTrackingOptions = DigitalImageCorrelation.SceneTrackingOptions;

namespace EvraRen.Domain.DataTypes.Settings
{
	using Settings = EvraRen.Domain.DataTypes.Properties.Settings;

	[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/EvraRen.Domain.DataTypes")]
	public class CorrelationParameters : MemberwiseEqualityAndClonableObject
	{
		public CorrelationParameters()
		{
            // Each sub-object starts with its own constructor defaults, and the lines below
            // override only the values that differ here.
            CorrelationInTimeParameters = new CorrelationOptions();
            CorrelationBetweenStereoCamerasParameters = new CorrelationOptions();
            IncrementalCorrelationParameters = new IncrementalCorrelationParameters();
            StereoCorrelationParameters = new StereoCorrelationParameters();
            TensileTrackerParameters = new TensileTrackerParameters();

			// Both option sets use Lanczos interpolation instead of the library default, and the
			// stereo set also lowers its confidence interval to 0.4.
			CorrelationInTimeParameters.Interpolation = CorrelationInterpolation.Lanczos;

            CorrelationBetweenStereoCamerasParameters.ConfidenceInterval = 0.4;
			CorrelationBetweenStereoCamerasParameters.Interpolation = CorrelationInterpolation.Lanczos;

			EvaluatePatternQuality = true;
		}

		/// <summary>
		/// Saved data is matched by this Name and not by the property name, so the property can be
		/// renamed but the Name must stay the same.
		/// </summary>
		[DataMember(Name = "SingleCameraCorrelationParameters")]
		[LocalizedDisplayName(ResourceType.Settings, nameof(Settings.correlationInTime))]
		[LocalizedDescription(ResourceType.Settings, nameof(Settings.correlationInTimeDesc))]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		public CorrelationOptions CorrelationInTimeParameters
        {
            get;
            set;
        }

		/// <summary>
		/// Computed on every read, for example a width of 31 and a height of 21 give Size(31, 21).
		/// It is hidden from grids because the expandable options already edit the width and
		/// height.
		/// </summary>
		[Browsable(false)]
		[LocalizedDescription(ResourceType.Settings, nameof(Settings.templateSizeDesc))]
		public Size InTimeCameraCorrelationTemplate => new Size(CorrelationInTimeParameters.TemplateSizeWidth, CorrelationInTimeParameters.TemplateSizeHeight);

		/// <summary>
		/// Stored under a name that differs from the property, like the over-time set above.
		/// </summary>
		[DataMember(Name = "LeftToRightCameraCorrelationParameters")]
		[LocalizedDisplayName(ResourceType.Settings, nameof(Settings.correlationBetweenStereoCameras))]
		[LocalizedDescription(ResourceType.Settings, nameof(Settings.correlationBetweenStereoCamerasDesc))]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		public CorrelationOptions CorrelationBetweenStereoCamerasParameters
        {
            get;
            set;
        }

		[Browsable(false)]
		[LocalizedDescription(ResourceType.Settings, nameof(Settings.templateSizeDesc))]
		public Size BetweenStereoCorrelationTemplate => new Size(CorrelationBetweenStereoCamerasParameters.TemplateSizeWidth, CorrelationBetweenStereoCamerasParameters.TemplateSizeHeight);

		[DataMember]
		[LocalizedDisplayName(ResourceType.Settings, nameof(Settings.incrementalCorrelation))]
		[LocalizedDescription(ResourceType.Settings, nameof(Settings.incrementalCorrelationDesc))]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		public IncrementalCorrelationParameters IncrementalCorrelationParameters
		{
			get;
			set;
		}

        [DataMember]
		[LocalizedDisplayName(ResourceType.Settings, nameof(Settings.stereoCorrelation))]
		[LocalizedDescription(ResourceType.Settings, nameof(Settings.stereoCorrelationDesc))]
		[TypeConverter(typeof(ExpandableObjectConverter))]
        public StereoCorrelationParameters StereoCorrelationParameters
        {
            get;
            set;
        }

		[DataMember]
		[LocalizedDisplayName(ResourceType.Settings, nameof(Settings.tensileTracker))]
		[LocalizedDescription(ResourceType.Settings, nameof(Settings.tensileTrackerDesc))]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		public TensileTrackerParameters TensileTrackerParameters
		{
			get;
			set;
		}

		[DataMember]
		[LocalizedDisplayName(ResourceType.Settings, nameof(Settings.evaluatePatternQuality))]
		[LocalizedDescription(ResourceType.Settings, nameof(Settings.evaluatePatternQualityDesc))]
		[TypeConverter(typeof(YesNoBooleanConverter))]
		public bool EvaluatePatternQuality
		{
			get;
			set;
		}

		/// <summary>
		/// Private and hidden from grids. It only receives a loss guard stored under this name at
		/// this level, so that OnValuesDeserialized can move that value into the two option sets.
		/// </summary>
		[DataMember(Name = "CorrelationLossGuard")]
		[Browsable(false)]
		CorrelationLossGuard? LegacyCorrelationLossGuard
		{
			get;
			set;
		}

		/// <summary>
		/// Passing the incremental settings gives the over-time options 0, the manual count or -1
		/// as the number of images between resets.
		/// </summary>
		public DigitalImageCorrelation.CorrelationOptions GetInTimeDicCorrelationOptions()
		{
			return CorrelationInTimeParameters.ToDicOptions(IncrementalCorrelationParameters);
		}

		public DigitalImageCorrelation.CorrelationOptions GetBetweenCamerasDicCorrelationOptions()
		{
			// Passing null gives correlation between cameras 0 images between resets.
			return CorrelationBetweenStereoCamerasParameters.ToDicOptions(null);
		}

		public SceneTrackingOptions GetDicSceneTrackingOptions()
		{
			return new SceneTrackingOptions
			{
				SequenceCorrelationOptions = GetInTimeDicCorrelationOptions(),
				BetweenCamerasCorrelationOptions = GetBetweenCamerasDicCorrelationOptions()
			};
		}

		/// <summary>
		/// Runs after all members are read. A sub-object missing from the stored data comes back
		/// null, so each one is recreated with its defaults before any of its members is checked.
		/// </summary>
		[OnDeserialized]
		private void OnValuesDeserialized(StreamingContext context)
		{
			if (CorrelationInTimeParameters == null)
			{
				CorrelationInTimeParameters = new CorrelationOptions();
			}

			// IsEnumObsolete decides which stored values to replace. Such values become Lanczos,
			// FullAffine and Fast, and the same three checks follow for the stereo set.
			if (CorrelationInTimeParameters.Interpolation.IsEnumObsolete())
			{
				CorrelationInTimeParameters.Interpolation = CorrelationInterpolation.Lanczos;
			}

			if (CorrelationInTimeParameters.Parameters.IsEnumObsolete())
			{
				CorrelationInTimeParameters.Parameters = CorrelatedParameters.FullAffine;
			}

			if (CorrelationInTimeParameters.Speed.IsEnumObsolete())
			{
				CorrelationInTimeParameters.Speed = CorrelationSpeed.Fast;
			}

			if (CorrelationBetweenStereoCamerasParameters == null)
			{
				CorrelationBetweenStereoCamerasParameters = new CorrelationOptions();
			}

			if (CorrelationBetweenStereoCamerasParameters.Interpolation.IsEnumObsolete())
			{
				CorrelationBetweenStereoCamerasParameters.Interpolation = CorrelationInterpolation.Lanczos;
			}

			if (CorrelationBetweenStereoCamerasParameters.Parameters.IsEnumObsolete())
			{
				CorrelationBetweenStereoCamerasParameters.Parameters = CorrelatedParameters.FullAffine;
			}

			if (CorrelationBetweenStereoCamerasParameters.Speed.IsEnumObsolete())
			{
				CorrelationBetweenStereoCamerasParameters.Speed = CorrelationSpeed.Fast;
			}

			if (IncrementalCorrelationParameters == null)
			{
				IncrementalCorrelationParameters = new IncrementalCorrelationParameters();
			}

			if (StereoCorrelationParameters == null)
			{
				StereoCorrelationParameters = new StereoCorrelationParameters();
			}

			if (TensileTrackerParameters == null)
			{
				TensileTrackerParameters = new TensileTrackerParameters();
			}

			// Must come after the null checks, because it writes into both option sets. A stored
			// guard overrides what each set loaded, and clearing it means a later save no longer
			// holds the value at this level.
			if (LegacyCorrelationLossGuard != null)
			{
				CorrelationInTimeParameters.CorrelationLossGuard = LegacyCorrelationLossGuard.Value;
				CorrelationBetweenStereoCamerasParameters.CorrelationLossGuard = LegacyCorrelationLossGuard.Value;
				LegacyCorrelationLossGuard = null;
			}
		}
	}
}
