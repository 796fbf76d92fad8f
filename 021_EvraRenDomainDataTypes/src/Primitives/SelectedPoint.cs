using System;
using System.Runtime.Serialization;
using EvraRen.Utilities;
using EvraRen.Utilities.Contracts;

namespace EvraRen.Domain.DataTypes.Primitives
{
    /// <summary>
    /// Describes a selected point
    /// </summary>
    [DataContract]
    public class SelectedPoint : ISelectedPoint
    {
        /// <summary>
        /// Initializes a new instance of selected point.
        /// </summary>
        /// <param name="associatedGridPoints">Ids of associated grid points.</param>
        /// <param name="associatedGridPointsWeights">Associated weights of grid points as defined in in associatedGridPoints.</param>
        public SelectedPoint(int[] associatedGridPoints, float[] associatedGridPointsWeights)
        {
            if (associatedGridPoints == null)
            {
                throw new ArgumentNullException("associatedGridPoints");
            }

            if (associatedGridPointsWeights == null)
            {
                throw new ArgumentNullException("associatedGridPointsWeights");
            }

            // Each id needs exactly one weight, and at least one pair is required.
            LegacyContract.Requires<ArgumentException>(associatedGridPoints.Length == associatedGridPointsWeights.Length);
            LegacyContract.Requires<ArgumentException>(associatedGridPoints.Length > 0);

            // The arrays are stored as given, so later changes by the caller show through here.
            AssociatedGridPoints = associatedGridPoints;
            AssociatedGridPointsWeights = associatedGridPointsWeights;
        }

        /// <summary>
        /// Gets the ids of associated grid points.
        /// </summary>
        /// <value>The associated grid points.</value>
        [DataMember(IsRequired = true)]
        public int[] AssociatedGridPoints
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the associated weights of grid points as defined in <see cref="AssociatedGridPoints"/>.
        /// </summary>
        /// <value>The associated grid points weights.</value>
        [DataMember(IsRequired = true)]
        public float[] AssociatedGridPointsWeights
        {
            get;
            private set;
        }

        [OnDeserialized]
        private void CheckInvariants(StreamingContext c)
        {
        }
    }
}
