/*
 * Holds one set of digital image correlation settings in a form that can be serialized and edited
 * in a grid, and converts it to the correlation library's own options object. The constructor
 * takes every default from a newly built library options object, so the defaults follow the
 * library, except the loss guard, which starts at None. ToDicOptions maps the values back one by
 * one. The enum casts work by numeric value, so the domain enums and the library enums must keep
 * the same underlying numbers. CorrelationParameters keeps two instances: one for correlation over
 * time and one between stereo cameras.
 */
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using DigitalImageCorrelation;
using DigitalImageCorrelation.SceneTracking;
using EvraRen.Domain.DataTypes.Properties;
using EvraRen.Utilities;
using Size = System.Drawing.Size;

namespace EvraRen.Domain.DataTypes.Settings
{
	using Settings = EvraRen.Domain.DataTypes.Properties.Settings;

	/// <summary>
	/// The contract namespace is part of the serialized form, and changing it stops previously
	/// saved data from matching this type.
	/// </summary>
	[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/DigitalImageCorrelation")]
	public class CorrelationOptions : MemberwiseEqualityAndClonableObject
	{
		public CorrelationOptions()
		{
			// Serves only as a source of default values and is dropped after the copy.
			var correlationOptionsDefaults = new DigitalImageCorrelation.CorrelationOptions();

			TemplateSizeWidth = correlationOptionsDefaults.TemplateSize.Width;
			TemplateSizeHeight = correlationOptionsDefaults.TemplateSize.Height;

			// Each enum is cast by its number, so a library default numbered 2 becomes the domain
			// member numbered 2.
			Interpolation = (CorrelationInterpolation)correlationOptionsDefaults.Interpolation;
			Parameters = (CorrelatedParameters)correlationOptionsDefaults.Parameters;
			ConfidenceInterval = correlationOptionsDefaults.ConfidenceInterval;
			MaxSquareResidualPerPixel = correlationOptionsDefaults.MaxSquareResidualPerPixel;
			MaximumInterationCount = correlationOptionsDefaults.MaximumInterationCount;
			Speed = (CorrelationSpeed)correlationOptionsDefaults.Speed;
			RemoveImageBlur = correlationOptionsDefaults.RemoveImageBlur;
			// Not taken from the library defaults: the guard starts disabled whatever the library
			// object holds.
			CorrelationLossGuard = CorrelationLossGuard.None;
			Method = (CorrelationMethod)correlationOptionsDefaults.Method;
		}

		[DataMember]
		[LocalizedDisplayName(ResourceType.Settings, nameof(Settings.templateWidth))]
		[LocalizedDescription(ResourceType.Settings, nameof(Settings.templateWidthDesc))]
		public int TemplateSizeWidth
		{
			get;
			set;
		}

		[DataMember]
		[LocalizedDisplayName(ResourceType.Settings, nameof(Settings.templateHeight))]
		[LocalizedDescription(ResourceType.Settings, nameof(Settings.templateHeightDesc))]
		public int TemplateSizeHeight
		{
			get;
			set;
		}

		[DataMember]
		[LocalizedDisplayName(ResourceType.Settings, nameof(Settings.correlationInterpolation))]
		[LocalizedDescription(ResourceType.Settings, nameof(Settings.correlationInterpolationDesc))]
		public CorrelationInterpolation Interpolation
		{
			get;
			set;
		}

		[DataMember]
		[LocalizedDisplayName(ResourceType.Settings, nameof(Settings.correlatedParameters))]
		[LocalizedDescription(ResourceType.Settings, nameof(Settings.correlatedParametersDesc))]
		public CorrelatedParameters Parameters
		{
			get;
			set;
		}

		[DataMember]
		[LocalizedDisplayName(ResourceType.Settings, nameof(Settings.confidenceInterval))]
		[LocalizedDescription(ResourceType.Settings, nameof(Settings.confidenceIntervalDesc))]
		public double ConfidenceInterval
		{
			get;
			set;
		}
		
		[DataMember]
		[LocalizedDisplayName(ResourceType.Settings, nameof(Settings.maxResidual))]
		[LocalizedDescription(ResourceType.Settings, nameof(Settings.maxResidualDesc))]
		public double MaxSquareResidualPerPixel
		{
			get;
			set;
		}
		
		[DataMember]
		[LocalizedDisplayName(ResourceType.Settings, nameof(Settings.maxIterations))]
		[LocalizedDescription(ResourceType.Settings, nameof(Settings.maxIterationsDesc))]
		public int MaximumInterationCount
		{
			get;
			set;
		}

		[DataMember]
		[LocalizedDisplayName(ResourceType.Settings, nameof(Settings.speed))]
		[LocalizedDescription(ResourceType.Settings, nameof(Settings.speedDesc))]
		public CorrelationSpeed Speed
		{
			get;
			set;
		}

		[DataMember]
		[LocalizedDisplayName(ResourceType.Settings, nameof(Settings.removeImageBlur))]
		[LocalizedDescription(ResourceType.Settings, nameof(Settings.removeImageBlurDesc))]
		[TypeConverter(typeof(YesNoBooleanConverter))]
		public bool RemoveImageBlur
		{
			get;
			set;
		}

        [DataMember]
		[LocalizedDisplayName(ResourceType.Settings, nameof(Settings.correlationLossGuard))]
		[LocalizedDescription(ResourceType.Settings, nameof(Settings.correlationLossGuardDesc))]
		[TypeConverter(typeof(CorrelationLossGuardConverter))]
        public CorrelationLossGuard CorrelationLossGuard
        {
            get;
            set;
        }

		[DataMember]
		[LocalizedDisplayName(ResourceType.Settings, nameof(Settings.correlationMethod))]
		[LocalizedDescription(ResourceType.Settings, nameof(Settings.correlationMethodDesc))]
		public CorrelationMethod Method
		{
			get;
			set;
		}

		/// <summary>
		/// Builds a new library options object on every call. The incremental parameters set
		/// ImagesBetweenIcrementalResets: null gives 0, and otherwise ToDicImagesBetweenResets
		/// gives 0 for Off, the stored count for Manual or -1 for Auto. CorrelationParameters
		/// passes its incremental settings for the over-time set and null for the between-camera
		/// set.
		/// </summary>
		public DigitalImageCorrelation.CorrelationOptions ToDicOptions(IncrementalCorrelationParameters incrementalCorrelationParameters = null)
		{		
			// The width and height are joined into one TemplateSize. The loss guard passes through
			// without a cast, while the other enums are cast by number.
			return new DigitalImageCorrelation.CorrelationOptions
			{
				TemplateSize = new TemplateSize(TemplateSizeWidth, TemplateSizeHeight),
				Interpolation = (DigitalImageCorrelation.SceneTracking.CorrelationInterpolation)Interpolation,
				Parameters = (DigitalImageCorrelation.SceneTracking.CorrelatedParameters)Parameters,
				ConfidenceInterval = ConfidenceInterval,
				MaxSquareResidualPerPixel = MaxSquareResidualPerPixel,
				MaximumInterationCount = MaximumInterationCount,
				Speed = (DigitalImageCorrelation.SceneTracking.CorrelationSpeed)Speed,
				RemoveImageBlur = RemoveImageBlur,
				ImagesBetweenIcrementalResets = incrementalCorrelationParameters?.ToDicImagesBetweenResets() ?? 0,
				CorrelationLossGuard_ = CorrelationLossGuard,
				Method = (DigitalImageCorrelation.SceneTracking.CorrelationMethod)Method
			};
		}
	}
}
