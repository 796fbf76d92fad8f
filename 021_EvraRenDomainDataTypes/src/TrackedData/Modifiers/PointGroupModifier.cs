using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Primitives;

namespace EvraRen.Domain.DataTypes.TrackedData.Modifiers
{
    /// <summary>
    /// Edits the points of point groups and raises one data-changed notification per edit.
    /// </summary>
    public class PointGroupModifier : ReferenceDataModifierBase
    {
        internal PointGroupModifier(IReferenceTrackedData referenceData) : base(referenceData)
        {
        }

        /// <summary>
        /// Add point to point group.
        /// </summary>
        /// <param name="pointGroupIndex">Index of point group to use.</param>
        /// <param name="position">Position of the new point px.</param>
        public void AddPoint(int pointGroupIndex, DoublePoint position)
        {
            var pointGroup = GetPrimitive<ReferencePointGroup>(PrimitiveType.PointGroup, pointGroupIndex);
            pointGroup.AddPoint(position);
            // The reported point index is the last one because AddPoint is expected to append.
            ReferenceData.RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.Moved, PrimitiveType.PointGroup, pointGroupIndex, pointGroup.Points.Count - 1));
        }

        /// <summary>
        /// Delete point from point group. If number of points falls below 3 the polygon is discarded and this method calls <see cref="ReferenceDataModifierBase.RemovePrimitive(PrimitiveType, int)"/>.
        /// </summary>
        /// <param name="pointGroupIndex">Index of point group to use.</param>
        /// <param name="pointIndex">Index of point to be deleted or -1 to delete last point.</param>
        public void RemovePoint(int pointGroupIndex, int pointIndex)
        {
            var pointGroup = GetPrimitive<ReferencePointGroup>(PrimitiveType.PointGroup, pointGroupIndex);
            // A group of 3 or fewer points is removed as a whole instead of losing a point, so no
            // group ever drops below 3 points. In that case the notification is left to
            // RemovePrimitive and none is raised here.
            if (pointGroup.Points.Count <= 3)
            {
                ReferenceData.RemovePrimitive(PrimitiveType.PointGroup, pointGroupIndex);
                return;
            }

            // Any negative index means the last point, not just -1.
            if (pointIndex < 0)
            {
                pointIndex = pointGroup.Points.Count - 1;
            }
            pointGroup.RemovePoint(pointIndex);
            ReferenceData.RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.GroupedPointsChanged, PrimitiveType.PointGroup));
        }

        /// <summary>
        /// Move point in point group to different location.
        /// </summary>
        /// <param name="pointGroupIndex">Index of point group to use.</param>
        /// <param name="pointIndex">Index of point to be moved (or -1 for last point).</param>
        /// <param name="position">New position of point in px.</param>
        public void ChangePoint(int pointGroupIndex, int pointIndex, DoublePoint position)
        {
            var pointGroup = GetPrimitive<ReferencePointGroup>(PrimitiveType.PointGroup, pointGroupIndex);

            // Any negative index means the last point. An empty group gives -1 here.
            if (pointIndex < 0)
            {
                pointIndex = pointGroup.Points.Count - 1;
            }

            pointGroup.MovePoint(pointIndex, position);
            ReferenceData.RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.Moved, PrimitiveType.PointGroup, pointGroupIndex, pointIndex));
        }

        /// <summary>
        /// Toggle independent movement of points in a point group.
        /// </summary>
        /// <param name="pointGroupIndex">Index of point group to use.</param>
        public void TogglePointsIndependent(int pointGroupIndex)
        {
            var pointGroup = GetPrimitive<ReferencePointGroup>(PrimitiveType.PointGroup, pointGroupIndex);
            pointGroup.ArePointsIndependent = !pointGroup.ArePointsIndependent;
            ReferenceData.RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.PointGroupIndependenceChanged));
        }
    }
}
