/*
 * Serializable choice among three linear-regression computation modes; the explicit contract
 * namespace keeps serialized names independent of this CLR namespace.
 */
using System.Runtime.Serialization;

namespace EvraRen.Domain.DataTypes.GraphPresets
{
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/EvraRen.Presenter.Services")]
    public enum LinearRegressionComputationalMode
    {
        [EnumMember]
        DataRange,

        [EnumMember]
        AutomaticWithStartOffset,
        [EnumMember] Inverse,
    }
}
