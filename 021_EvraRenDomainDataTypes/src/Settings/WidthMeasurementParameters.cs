/*
 * Bundles three option objects for width measurement: neck detection, width detection and
 * correlation. The constructor creates all three, giving correlation Lanczos interpolation,
 * translation only, fastest speed and a 7×7 template. Deserialization does not run the
 * constructor, so the OnDeserialized hook replaces any member that came back null. That keeps
 * WidthCorrelationTemplate and other callers from meeting a null object. NeckDetectionParameters
 * is hidden from the grid and license-bound.
 */
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using DigitalImageCorrelation;
using EvraRen.LicenseManager;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.Settings
{
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/EvraRen.Domain.DataTypes")]
    public class WidthMeasurementParameters : MemberwiseEqualityAndClonableObject
    {
        [DataMember]
        [Browsable(false)]
        [LicenseBound(new[] {LicensedFeature.NeckDetection})]
        [LocalizedDisplayName(ResourceType.Settings, "neckDetection")]
        [LocalizedDescription(ResourceType.Settings, "neckDetectionDesc")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public NeckDetectionParameters NeckDetectionParameters
        {
            get;
            set;
        }

        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "widthDetection")]
        [LocalizedDescription(ResourceType.Settings, "widthDetectionDesc")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public WidthDetectorOptions WidthDetectionParameters
        {
            get;
            set;
        }

        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "widthDetectionCorrelation")]
        [LocalizedDescription(ResourceType.Settings, "widthDetectionCorrelationDesc")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public CorrelationOptions WidthCorrelationParameters
        {
            get;
            set;
        }

        [Browsable(false)]
        public Size WidthCorrelationTemplate {
            // A new Size is built on each read from the correlation options; the constructor
            // defaults give Size(7, 7).
            get { return new Size(WidthCorrelationParameters.TemplateSizeWidth, WidthCorrelationParameters.TemplateSizeHeight); }
        }

        public WidthMeasurementParameters()
        {
            NeckDetectionParameters = new NeckDetectionParameters();
            WidthDetectionParameters = new WidthDetectorOptions();
            WidthCorrelationParameters = new CorrelationOptions {
                Interpolation = CorrelationInterpolation.Lanczos,
                Parameters = CorrelatedParameters.Translate,
                Speed = CorrelationSpeed.Fastest,
                TemplateSizeWidth = 7,
                TemplateSizeHeight = 7
            };
        }

        [OnDeserialized]
        private void OnValuesDeserialized(StreamingContext context)
        {
            if (NeckDetectionParameters == null)
            {
                NeckDetectionParameters = new NeckDetectionParameters();
            }
            if (WidthDetectionParameters == null)
            {
                WidthDetectionParameters = new WidthDetectorOptions();
            }
            if (WidthCorrelationParameters == null)
            {
                // The replacement uses the parameterless CorrelationOptions, so it carries that
                // type's own defaults rather than the Lanczos, fastest, 7×7 values set in the
                // constructor.
                WidthCorrelationParameters = new CorrelationOptions();
            }
        }
    }
}
