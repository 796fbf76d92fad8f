using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Primitives;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace EvraRen.Domain.DataTypes.TrackedData
{
    /// <summary>
    /// This is an ugly way on how to allow <see cref="ReferencePrimitiveBase.ReferenceTrackedData"/>
    /// to modify values through <see cref="ReferenceTrackedData"/> which is intended to be completely immutable
    /// to everyone else.
    /// </summary>
    /// <remarks>
    /// We don't want <see cref="ReferenceTrackedData"/> to expose any mutating methods, though it does
    /// have to propagate _some_ methods to the primitive instances. We expose internal methods from
    /// <see cref="ReferenceTrackedData"/> to add/remove primitives and alter the principal data structures.
    /// Since we trust our own primitive instances, they can call into these internal methods.
    /// 
    /// However, that will allow external code to call the API. So this class only exposes those methods
    /// which are mainly used internally and are __not__ part of <see cref="ITrackedData"/>.
    /// </remarks>
    internal interface IReferenceTrackedData
    {
        #region Queries
        /// <summary>
        /// Read-only collection, so callers cannot add or remove primitives through it.
        /// </summary>
        ReadOnlyCollection<ReferencePrimitiveBase> AllPrimitives { get; }

        /// <summary>
        /// A primitive is identified by its type together with an index within that type.
        /// </summary>
        ReferencePrimitiveBase FindPrimitiveByTypeIndex(PrimitiveType type, int primitiveIndex = -1);
        IReadOnlyList<ReferencePrimitiveBase> FindPrimitivesByType(PrimitiveType type);

        PrimitiveType ActivePrimitiveType { get; }

        bool IsHoleEntryActive { get; }

        /// <summary>
        /// Only settable member in the queries region.
        /// </summary>
        bool EnteringPrimitive { get; set; }
        #endregion

        #region Mutations
        /// <summary>
        /// While a complex operation is in progress, change notifications are replaced by a single
        /// ComplexOperationFinished.
        /// </summary>
        void SetComplexOperationInProgress(bool value);
        /// <summary>
        /// Returns bool, so the caller has to check whether the primitive was actually added.
        /// </summary>
        bool AddPrimitive(ReferencePrimitiveBase primitive);
        void RemovePrimitive(PrimitiveType type, int primitiveIndex);
        void RenamePrimitive(PrimitiveType type, int primitiveIndex, string newName);

        /// <summary>
        /// Alter probe begin and/or end.
        /// </summary>
        /// <param name="type">Type of the primitive to change</param>
        /// <param name="probeIndex">Index of the primitive to change</param>
        /// <param name="startLocation">Desired start location, if different from start. Provide <b>null</b> to avoid changing it.</param>
        /// <param name="endLocation">Desired end location, if different from end. Provide <b>null</b> to avoid changing it.</param>
        /// <param name="endpointIndex">Index of the moved endpoint, used for dependency door control and circle position calculation</param>
        /// <param name="positionsMm">Dependent points, must be synchronous with <paramref name="endpointIndex"/>. Useful for Circle probes.
        /// For the rest of probe types, just provide null value here.</param>
        void ChangeProbe(PrimitiveType type, int probeIndex, DoublePoint startLocation, DoublePoint endLocation, int endpointIndex, DoublePoint[] positionsMm);
        /// <summary>
        /// Length is given in millimetres.
        /// </summary>
        void SetIFixableLineProbeLength(PrimitiveType type, int probeIndex, double lengthMM);

        /// <summary>
        /// Trigger PropertyChanged to UI and therefore tell the UI to display latest data.
        /// It does not have to be Propagated, it just Invalidates the tracked data.
        /// </summary>
        void RaiseDataChanged(ReferenceTrackedDataChangedEventArgs eventArgs);
        #endregion
    }
}
