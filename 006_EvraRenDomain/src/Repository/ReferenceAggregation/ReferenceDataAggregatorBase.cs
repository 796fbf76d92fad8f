/*
 * Keeps two or more ReferenceTrackedData instances in step. It subscribes to each instance's data
 * and property change events and forwards a change from one sender to all the others, either
 * directly or through abstract hooks that subclasses implement. A flag stops the property updates
 * pushed to receivers from being forwarded back again. Dispose detaches the same handlers that the
 * constructor attached.
 */
using System;
using System.Linq;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Utilities;
using EvraRen.Domain.DataTypes.Primitives;

namespace EvraRen.Domain.Repository.ReferenceAggregation
{
    public abstract partial class ReferenceDataAggregatorBase : IDisposable
    {
        private bool _dataSyncInProgress;
        /// <summary>
        /// True while one property change is being forwarded. Receivers that raise PropertyChanged
        /// during that time are ignored, which keeps instances from echoing the change back and
        /// forth without end.
        /// </summary>
        private bool _propertySyncInProgress;

        internal ReferenceDataAggregatorBase(params ReferenceTrackedData[] referenceData)
        {
            if (referenceData == null)
            {
                throw new ArgumentNullException("referenceData");
            }
            // At least two instances are required, because a single instance would leave no
            // receiver to sync to.
            if (referenceData.Length <= 1)
            {
                throw new ArgumentException("referenceData");
            }
            ReferenceData = referenceData;
            foreach (ReferenceTrackedData data in ReferenceData)
            {
                data.DataChanged += ReferenceData_DataChanged;
                data.PropertyChanged += ReferenceData_PropertyChanged;
            }
        }

        public event EventHandler<ReferenceTrackedDataChangedEventArgs> DataChanged;

        protected ReferenceTrackedData[] ReferenceData { get; }

        protected abstract void ChangePrimitive(ReferenceTrackedData sender, ReferenceTrackedData[] receivers, PrimitiveType primitiveType, int primitiveOrPolygonIndex, int endpointOrPointInGroupOrVertexIndex, DoublePoint[] positionsMm);

        protected abstract void ChangePrimitiveLength(ReferenceTrackedData sender, ReferenceTrackedData[] receivers, PrimitiveType primitiveType, int primitiveOrPolygonIndex, double lenghtMm);

        protected abstract void ChangeProperty(ReferenceTrackedData sender, ReferenceTrackedData[] receivers, ReferenceTrackedDataPropertyName name);

        protected void SetDataSyncInProgress(bool value)
        {
            _dataSyncInProgress = value;
        }

        /// <summary>
        /// Forwards a property change from the sender to every other instance. The flag is set for
        /// the whole propagation and cleared afterwards.
        /// </summary>
        private void ReferenceData_PropertyChanged(object sender, ReferenceTrackedDataPropertyName name)
        {
            if (_propertySyncInProgress)
            {
                return;
            }
            _propertySyncInProgress = true;
            ReferenceTrackedData source = (ReferenceTrackedData)sender;
            // Receivers are matched by reference. With three instances and a change on the second,
            // the first and third receive it.
            ReferenceTrackedData[] receivers = ReferenceData.Where(item => !ReferenceEquals(item, sender)).ToArray();
            // Clearing the active primitive type is handled here without ChangeProperty. None is
            // pushed to each receiver with false as the second argument.
            if (name == ReferenceTrackedDataPropertyName.ActivePrimitiveType && source.ActivePrimitiveType == PrimitiveType.None)
            {
                receivers.ForEach(item => item.SetActivePrimitiveType(PrimitiveType.None, false));
            }
            else
            {
                ChangeProperty(source, receivers, name);
            }
            _propertySyncInProgress = false;
        }

        protected void RaiseDataChanged(ReferenceTrackedDataChangedEventArgs args)
        {
            DataChanged?.Invoke(this, args);
        }

        /// <summary>
        /// Unsubscribes exactly the handlers the constructor added, so changes in the instances
        /// stop propagating after disposal.
        /// </summary>
        public virtual void Dispose()
        {
            foreach (ReferenceTrackedData data in ReferenceData)
            {
                data.DataChanged -= ReferenceData_DataChanged;
                data.PropertyChanged -= ReferenceData_PropertyChanged;
            }
        }
    }
}
