/*
 * Holds eight graph series selections, A to H, plus a SendAll switch for a generic output service.
 * One method, SetDefaults, serves both the constructor and deserialization, filling any null
 * selection with an empty identifier. GetAllValues returns the eight selections in A to H order.
 * IoServiceOutputValuesStorage checks SendAll before looking at them, and when it is set the
 * service is associated with every series name.
 */
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Utilities;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace EvraRen.Domain.DataTypes.IO
{
    /// <summary>
    /// Generic output values.
    /// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/EvraRen.Domain.DataTypes")]
    public class GenericServiceValues : ServiceValuesBase
    {
        public GenericServiceValues()
            : base()
        {
            // Passes a default StreamingContext because SetDefaults ignores its argument; on a
            // fresh object every slot is null, so all eight are created.
            SetDefaults(default(StreamingContext));
        }

        #region parameters

        /// <summary>
        /// False unless set, since neither the constructor nor SetDefaults assigns it.
        /// </summary>
        [DataMember]
        [LocalizedDescription(ResourceType.Settings, "standardSerialPortSendAllDesc")]
        [LocalizedDisplayName(ResourceType.Settings, "standardSerialPortSendAll")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool SendAll { get; set; }

        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "valueA")]
        public GraphDataSeriesIdentifier A { get; set; }

        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "valueB")]
        public GraphDataSeriesIdentifier B { get; set; }

        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "valueC")]
        public GraphDataSeriesIdentifier C { get; set; }

        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "valueD")]
        public GraphDataSeriesIdentifier D { get; set; }

        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "valueE")]
        public GraphDataSeriesIdentifier E { get; set; }

        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "valueF")]
        public GraphDataSeriesIdentifier F { get; set; }

        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "valueG")]
        public GraphDataSeriesIdentifier G { get; set; }

        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "valueH")]
        public GraphDataSeriesIdentifier H { get; set; }

        #endregion

        #region implementation

        /// <summary>
        /// Marked OnDeserialized so it also runs after stored data is read, where the constructor
        /// is skipped; each slot is filled only when null, so values that were read survive.
        /// </summary>
        [OnDeserialized]
        void SetDefaults(StreamingContext context)
        {
            if (null == A) A = new GraphDataSeriesIdentifier();
            if (null == B) B = new GraphDataSeriesIdentifier();
            if (null == C) C = new GraphDataSeriesIdentifier();
            if (null == D) D = new GraphDataSeriesIdentifier();
            if (null == E) E = new GraphDataSeriesIdentifier();
            if (null == F) F = new GraphDataSeriesIdentifier();
            if (null == G) G = new GraphDataSeriesIdentifier();
            if (null == H) H = new GraphDataSeriesIdentifier();
        }

        /// <summary>
        /// Order is A to H, and SendAll has no effect on what is returned.
        /// </summary>
        public override GraphDataSeriesIdentifier[] GetAllValues()
        {
            return new GraphDataSeriesIdentifier[] { A, B, C, D, E, F, G, H };
        }

        #endregion
    }
}
