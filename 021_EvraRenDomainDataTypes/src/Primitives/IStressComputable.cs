/*
 * Receives computed stress values as name and value pairs.
 */
namespace EvraRen.Domain.DataTypes.Primitives
{
    public interface IStressComputable
    {
        void SetStressValues(ValueNamePair[] stressValues);
    }
}
