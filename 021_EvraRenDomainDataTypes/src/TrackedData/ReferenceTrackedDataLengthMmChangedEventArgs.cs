using EvraRen.Domain.DataTypes.Primitives;

namespace EvraRen.Domain.DataTypes.TrackedData
{
    /// <summary>
    /// Class that represents the arguments of an event that occurs when the length of some linear primitive changes after adding
    /// or moving the ending point or when the scale of length-in-mm is changed.
    /// </summary>
    public class ReferenceTrackedDataLengthMmChangedEventArgs : ReferenceTrackedDataChangedEventArgs
    {
        /// <summary>
        /// The reason is always LengthMMChanged, and no endpoint index or positions are passed.
        /// </summary>
        public ReferenceTrackedDataLengthMmChangedEventArgs(PrimitiveType type, int primitiveOrPolygonIndex, double lengthMm) :
            base(DataChangeReason.LengthMMChanged, type, primitiveOrPolygonIndex)
        {
            LengthMm = lengthMm;
        }

        /// <summary>
        /// New length in millimetres of the primitive at the given index.
        /// </summary>
        public double LengthMm { get; }
    }
}
