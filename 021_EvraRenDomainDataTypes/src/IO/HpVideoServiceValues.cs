/*
 * Holds four graph series selections named L, Q, A and B for the HpVideo service and keeps them
 * non-null after construction and after deserialization. The data contract name is
 * HPVideoServiceValues rather than the class name, so stored data is matched by that name, and
 * changing it would stop existing data from being read as this type.
 */
using System.Runtime.Serialization;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.IO
{
    /// <summary>
    /// Output values for HpVideo.
    /// </summary>
    [DataContract(Name = "HPVideoServiceValues", Namespace = "http://schemas.datacontract.org/2004/07/EvraRen.Domain.DataTypes")]
    public class HpVideoServiceValues : ServiceValuesBase
    {
        public HpVideoServiceValues()
            : base()
        {
            L = new GraphDataSeriesIdentifier();
            Q = new GraphDataSeriesIdentifier();
            A = new GraphDataSeriesIdentifier();
            B = new GraphDataSeriesIdentifier();
        }

        #region parameters

        [DataMember]
        [LocalizedDescription(ResourceType.Settings, "hpVideoValueLDesc")]
        public GraphDataSeriesIdentifier L { get; set; }

        [DataMember]
        [LocalizedDescription(ResourceType.Settings, "hpVideoValueQDesc")]
        public GraphDataSeriesIdentifier Q { get; set; }

        [DataMember]
        [LocalizedDescription(ResourceType.Settings, "hpVideoValueADesc")]
        public GraphDataSeriesIdentifier A { get; set; }

        [DataMember]
        [LocalizedDescription(ResourceType.Settings, "hpVideoValueBDesc")]
        public GraphDataSeriesIdentifier B { get; set; }

        #endregion

        #region Implementation

        /// <summary>
        /// Needed because the serializer does not call the constructor; only members that arrive
        /// null are replaced.
        /// </summary>
        [OnDeserialized]
        void OnValuesDeserialized(StreamingContext context)
        {
            if (L == null) L = new GraphDataSeriesIdentifier();
            if (Q == null) Q = new GraphDataSeriesIdentifier();
            if (A == null) A = new GraphDataSeriesIdentifier();
            if (B == null) B = new GraphDataSeriesIdentifier();
        }

        /// <summary>
        /// Order is L, Q, A, B, which is the declaration order rather than alphabetical.
        /// </summary>
        public override GraphDataSeriesIdentifier[] GetAllValues()
        {
            return new GraphDataSeriesIdentifier[] { L, Q, A, B };
        }
        #endregion
    }
}
