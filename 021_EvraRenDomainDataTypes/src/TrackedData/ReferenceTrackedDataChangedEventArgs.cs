/*
 * Carries the details of one change to reference tracked data: a reason, a primitive type, two
 * indices and optional positions in millimetres. Two query methods sort the reason so a handler
 * can tell whether primitive data must be refreshed or only existing data changed.
 * ComplexOperationInProgress is set after construction, and only from inside this assembly.
 */
using System;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Primitives;

namespace EvraRen.Domain.DataTypes.TrackedData
{
    /// <summary>
    /// Class that represents the arguments of an event that occurs when the reference tracked data changes.
    /// </summary>
    public class ReferenceTrackedDataChangedEventArgs : EventArgs
    {
        /// <summary>
        /// With only a reason given, the type stays PrimitiveType.None, both indices stay -1 and
        /// PositionsMm stays null.
        /// </summary>
        public ReferenceTrackedDataChangedEventArgs(DataChangeReason reason, PrimitiveType type = PrimitiveType.None,
            int primitiveOrPolygonIndex = -1, int endpointOrPointInGroupOrVertexIndex = -1, DoublePoint[] positionsMm = null)
        {
            Reason = reason;
            PrimitiveType = type;
            PrimitiveOrPolygonIndex = primitiveOrPolygonIndex;
            EndpointOrPointInGroupOrVertexIndex = endpointOrPointInGroupOrVertexIndex;
            PositionsMm = positionsMm;
        }

        public DataChangeReason Reason { get; }

        public PrimitiveType PrimitiveType { get; }

        public int PrimitiveOrPolygonIndex { get; }

        public int EndpointOrPointInGroupOrVertexIndex { get; }

        public DoublePoint[] PositionsMm { get; }

        public bool ComplexOperationInProgress { get; internal set; }

        public bool IsPrimitiveDataChanged()
        {
            // The default enum value and ComplexOperationFinished both count as primitive changes.
            // GraphDataValueTypesChanged counts only for GridArea, PivField and NeckGauge, so with
            // PrimitiveType.None it returns false.
            return Reason == default(DataChangeReason)
                || Reason == DataChangeReason.Removed
                || Reason == DataChangeReason.RemovedEverything
                || Reason == DataChangeReason.Moved
                || Reason == DataChangeReason.GroupedPointsChanged
                || Reason == DataChangeReason.TensorTypeInSectorChanged
                || Reason == DataChangeReason.GraphDataSelectorTypesChanged
                || Reason == DataChangeReason.ChainProbeSegmentsChanged
                || Reason == DataChangeReason.StrainGaugeParameterChanged
                || Reason == DataChangeReason.NeckGaugeSectionsChanged
                || Reason == DataChangeReason.PointGroupIndependenceChanged
                || Reason == DataChangeReason.SelectedGridPointsChanged
                || Reason == DataChangeReason.SelectedPathsChanged
                || Reason == DataChangeReason.ComplexOperationFinished
                || (Reason == DataChangeReason.GraphDataValueTypesChanged
                    && (PrimitiveType == PrimitiveType.GridArea
                        || PrimitiveType == PrimitiveType.PivField
                        || PrimitiveType == PrimitiveType.NeckGauge));
        }

        public bool IsExistingDataChanged()
        {
            // GraphDataValueTypesChanged is true here for any primitive type, so for a GridArea
            // both methods return true.
            return Reason == DataChangeReason.GraphDataValueTypesChanged || Reason == DataChangeReason.Renamed;
        }
    }
}
