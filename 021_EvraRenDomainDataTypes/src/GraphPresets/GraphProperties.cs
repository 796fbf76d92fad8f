using System.ComponentModel;
using System.Runtime.Serialization;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.GraphPresets
{
    /// <summary>
    /// Defines the additional configuration properties in a graph.
    /// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/EvraRen.Presenter.Services")]
    public class GraphProperties : MemberwiseEqualityAndClonableObject
    {
        /// <summary>
        /// Initializes a new instance of <see cref="GraphProperties"/>.
        /// </summary>
        public GraphProperties()
        {
            // All four annotations exist from construction, so the property grid and callers never
            // meet null.
            this.SeriesMinimum = new SeriesMinimumAnnotation();
            this.SeriesMaximum = new SeriesMaximumAnnotation();
            this.LinearRegression = new LinearRegressionAnnotation();
            this.UserDefinedAnnotation = new UserDefinedAnnotation();
        }
        
        /// <summary>
        /// Gets or sets the minimum Y range after which ticks are drawn on the gridline.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName(ResourceType.DataTypes, "yScaleMinResolution")]
        [LocalizedDescription(ResourceType.DataTypes, "yScaleMinResolutionDesc")]
        public double YScaleMinimum { get; set; }

        /// <summary>
        /// Gets or sets the maximum Y range after which ticks are drawn on the gridline.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName(ResourceType.DataTypes, "yScaleMaxResolution")]
        [LocalizedDescription(ResourceType.DataTypes, "yScaleMaxResolutionDesc")]
        public double YScaleMaximum { get; set; }
        
        /// <summary>
        /// Gets or sets the annotation for the series maximum.
        /// </summary>
        [DataMember]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [LocalizedDisplayName(ResourceType.DataTypes, "graphAnnotationSeriesMaximum")]
        public SeriesMaximumAnnotation SeriesMaximum { get; set; }

        /// <summary>
        /// Gets or sets the annotation for the series minimum.
        /// </summary>
        [DataMember]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [LocalizedDisplayName(ResourceType.DataTypes, "graphAnnotationSeriesMinimum")]
        public SeriesMinimumAnnotation SeriesMinimum { get; set; }

        /// <summary>
        /// Gets or sets the annotation for the linear regression.
        /// </summary>
        [DataMember]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [LocalizedDisplayName(ResourceType.DataTypes, "graphAnnotationLinearRegression")]
        public LinearRegressionAnnotation LinearRegression { get; set; }

        /// <summary>
        /// Gets or sets the user-defined graphical annotation that can be set in a default way in the graph
        /// presentation form or be automatically computed by an application.
        /// </summary>
        [DataMember]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [LocalizedDisplayName(ResourceType.DataTypes, "graphAnnotationUserDefinedAnnotation")]
        public UserDefinedAnnotation UserDefinedAnnotation { get; set; }
        
        /// <summary>
        /// Deserialization skips the constructor; any annotation missing from stored data is
        /// rebuilt with its default settings.
        /// </summary>
        [OnDeserialized]
        private void OnValuesDeserialized(StreamingContext context)
        {
            if (this.SeriesMinimum == null)
            {
                this.SeriesMinimum = new SeriesMinimumAnnotation();
            }

            if (this.SeriesMaximum == null)
            {
                this.SeriesMaximum = new SeriesMaximumAnnotation();
            }

            if (this.LinearRegression == null)
            {
                // A fresh LinearRegressionAnnotation brings its defaults: 20, "80", DataRange
                // mode, slope 1.
                this.LinearRegression = new LinearRegressionAnnotation();
            }

            if (this.UserDefinedAnnotation == null)
            {
                this.UserDefinedAnnotation = new UserDefinedAnnotation();
            }
        }
    }
}
