using System.Runtime.Serialization;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.GraphPresets
{
    /// <summary>
    /// Defines the basic structure of a graphical annotation.
    /// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/EvraRen.Presenter.Services")]
    [KnownType(typeof(SeriesMinimumAnnotation))]
    [KnownType(typeof(SeriesMaximumAnnotation))]
    [KnownType(typeof(LinearRegressionAnnotation))]
    public abstract class AnnotationBase : MemberwiseEqualityAndClonableObject
    {
        /// <summary>
        /// The label of the annotation.
        /// </summary>
        [DataMember] private string _label;

        /// <summary>
        /// The default label of the annotation.
        /// </summary>
        protected abstract string DefaultLabel { get; }

        /// <summary>
        /// Gets or sets a value indicating whether this annotation is enabled.
        /// </summary>
        [DataMember(Name="Enabled")]
        protected bool EnabledBase { get; set; }

        /// <summary>
        /// Gets or sets the label of the annotation. If <see cref="_label"/> is null or whitespace only, <see cref="DefaultLabel"/> is returned.
        /// </summary>
        [LocalizedDisplayName(ResourceType.DataTypes, "graphAnnotationLabel")]
        [LocalizedDescription(ResourceType.DataTypes, "graphAnnotationLabelDesc")]
        public string Label
        {
            // IsNullOrWhiteSpace already covers null and empty, so the first test adds nothing;
            // any blank label falls back to DefaultLabel.
            get { return !string.IsNullOrEmpty(_label) && !string.IsNullOrWhiteSpace(_label) ? _label : DefaultLabel; }
            // The raw value is stored as given, so a blank label is kept and serialized while the
            // getter still shows the default.
            set { _label = value; }
        }
    }
}
