using System;
using System.Linq;
using DigitalImageCorrelation;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Geometry;
using Sobriety.Geometry;

namespace EvraRen.Domain.Computation.Trackers
{
    /// <summary>
    /// Calculates the local transforms of a set of 2D points.
    /// </summary>
    internal class MotionRemover : IDisposable
    {
        /// <summary>
        /// Owned by this instance and released in Dispose.
        /// </summary>
        private readonly RigidPerspectiveMapper _mapper = new RigidPerspectiveMapper();

        /// <summary>
        /// Creates a new instance of transform calculator.
        /// </summary>
        /// <param name="referencePoints">Reference points. At least one point must be provided.</param>
        public MotionRemover(DoublePoint[] referencePoints)
        {
            if (referencePoints.Length == 0)
            {
                throw new ArgumentException("At least one reference point is needed.");
            }

            _mapper.SetReferencePoints(referencePoints.ToArrayOfPoint2());
        }

        /// <summary>
        /// Gets the currently available perspective transform (received on the last
        /// call of <see cref="SetRigidBodyPosition"/>). Can be invalid if the last call
        /// of <see cref="SetRigidBodyPosition"/> failed to get or calculate the transform.
        /// </summary>
        public PerspectiveTransformMatrix TransformMatrix { get; private set; }

        /// <summary>
        /// Disposes the object.
        /// </summary>
        public void Dispose()
        {
            _mapper.Dispose();
        }

        /// <summary>
        /// Call this method when the actual tracking point positions are known.
        /// </summary>
        /// <param name="movedRigidPoints"></param>
        public void SetRigidBodyPosition(DoublePoint[] movedRigidPoints)
        {
            // Resets the transform first, so a call that fails or has no valid points leaves
            // TransformMatrix invalid rather than stale.
            TransformMatrix = new PerspectiveTransformMatrix();

            if (movedRigidPoints.Count(pt => pt.IsValid) == 0)
            {
                return;
            }

            // Invalid points are kept in their positions next to a validity flag, so each moved
            // point stays paired with the reference point at the same index.
            var actualSetPts = movedRigidPoints.Select(pt => pt.ToIgnoredPoint2()).ToArray();
            var actualSetValids = movedRigidPoints.Select(pt => pt.IsValid).ToArray();
            _mapper.SetTransformedPointsAndCalculate(actualSetPts, actualSetValids);
            TransformMatrix = new PerspectiveTransformMatrix(_mapper.TransformMatrix);
        }

        /// <summary>
        /// Converts the given points using the calculated transform if possible.
        /// </summary>
        /// <param name="pts">Points to convert.</param>
        /// <returns>Converted points.</returns>
        public DoublePoint[] Convert(DoublePoint[] pts)
        {
            // Convert needs a successful SetRigidBodyPosition call before it can be used.
            if (!TransformMatrix.IsValid)
            {
                throw new InvalidOperationException("Cannot perform mapping as there is no valid transform available.");
            }

            // Invalid points are left out of the mapping and put back in their original slots
            // afterwards, so the output has the same length and order as the input.
            var pruned = pts.PruneToPoint2().ToArray();
            var converted = _mapper.MapPoints(pruned);
            return pts.ExpandFromPrunedPoint2(converted).ToArray();
        }
    }
}
