/*
 * Defines a graph annotation placed by the user. It keeps two serialized values: an axis choice
 * and a position on that axis. It also forwards the enabled flag to AnnotationBase, and it has no
 * default label text.
 */
using System.Runtime.Serialization;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.GraphPresets
{
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/EvraRen.Presenter.Services")]
    public class UserDefinedAnnotation : AnnotationBase
    {
        #region non serialized properties
        /// <summary>
        /// The label is empty rather than a resource string, so any label text has to come from
        /// elsewhere.
        /// </summary>
        protected override string DefaultLabel => string.Empty;

        [LocalizedDisplayName(ResourceType.DataTypes, "graphAnnotationEnabled")]
        [LocalizedDescription(ResourceType.DataTypes, "graphAnnotationEnabledDesc")]
        [System.ComponentModel.TypeConverter(typeof(YesNoBooleanConverter))]
        public bool Enabled { get { return EnabledBase; } set { EnabledBase = value; } }
        #endregion
        #region serialized properties
        /// <summary>
        /// This property and Position carry DataMember, so unlike Enabled they are written by the
        /// contract serializer.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName(ResourceType.DataTypes, "linRegressSelectedAxis")]
        [System.ComponentModel.TypeConverter(typeof(AxisBooleanConverter))]
        public bool XAxisSelectedNotY { get; set; }

        /// <summary>
        /// The setter accepts any double, with no range or NaN check.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName(ResourceType.DataTypes, "userDefinedAnnotationPosition")]
        [LocalizedDescription(ResourceType.DataTypes, "userDefinedAnnotationPositionDesc")]
        public double Position { get; set; }
        #endregion
    }
}
