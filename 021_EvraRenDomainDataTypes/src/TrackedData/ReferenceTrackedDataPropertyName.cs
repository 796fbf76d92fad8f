/*
 * Names the reference tracked-data properties by plain enum values, with no attributes.
 */
namespace EvraRen.Domain.DataTypes.TrackedData
{
    public enum ReferenceTrackedDataPropertyName
    {
        ProbePairingActive,
        FirstProbeIndexToPair,
        ActivePrimitiveType,
        EnteringPrimitive,
        Active,
        ActivePrimitivePairingState,
        IsPairingActive,
    }
}
