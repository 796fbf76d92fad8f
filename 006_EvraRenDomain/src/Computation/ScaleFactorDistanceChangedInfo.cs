using EvraRen.Domain.DataTypes.Settings;

namespace EvraRen.Domain.Computation
{
    /// <summary>
    /// Carries a plane-distance change from its old value to its new one, along with where the
    /// change came from. NewDistance is nullable, so the new distance may be absent.
    /// </summary>
    public class ScaleFactorDistanceChangedInfo
    {
        /// <summary>
        /// Old value - distance of plane
        /// </summary>
        public double OldDistance;
        /// <summary>
        /// New value - distance of plane
        /// </summary>
        public double? NewDistance;
        /// <summary>
        /// The source of the new distance
        /// </summary>
        public ScaleFactorDistanceChangedSource Source;
    }
}
