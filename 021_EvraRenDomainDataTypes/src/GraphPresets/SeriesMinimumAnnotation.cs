/*
 * Defines the graph annotation for a series minimum. It gives the localized "min" resource text as
 * its default label, and it exposes the enabled flag kept by AnnotationBase as a public property.
 */
using System.Runtime.Serialization;
using EvraRen.Domain.DataTypes.Properties;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.GraphPresets
{
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/EvraRen.Presenter.Services")]
    public class SeriesMinimumAnnotation : AnnotationBase
    {
        #region non serialized properties
        protected override string DefaultLabel => Properties.DataTypes.min;

        /// <summary>
        /// Enabled has no DataMember, so the contract serializer skips it. Reads and writes go
        /// straight through to EnabledBase.
        /// </summary>
        [LocalizedDisplayName(ResourceType.DataTypes, "graphAnnotationEnabled")]
        [LocalizedDescription(ResourceType.DataTypes, "graphAnnotationEnabledDesc")]
        [System.ComponentModel.TypeConverter(typeof(YesNoBooleanConverter))]
        public bool Enabled { get { return EnabledBase; } set { EnabledBase = value; } }
        #endregion
    }
}
