using System.Linq;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.TrackedData;

namespace EvraRen.Domain.Repository.ReferenceAggregation
{
    /// <summary>
    /// Passes a change of primitives made in one view on to the other views and then on to the listeners of the
    /// aggregator.
    /// </summary>
    public abstract partial class ReferenceDataAggregatorBase
    {
        private void ReferenceData_DataChanged(object sender, ReferenceTrackedDataChangedEventArgs e)
        {
            // The receivers raise their own events while they follow the sender; those are not passed on again.
            if (_dataSyncInProgress)
            {
                return;
            }
            // This flag keeps the receivers' own events from being passed on again.
            _dataSyncInProgress = true;
            ReferenceTrackedData source = (ReferenceTrackedData)sender;
            // Every view except the sender follows the change.
            ReferenceTrackedData[] receivers = ReferenceData.Where(item => !ReferenceEquals(item, sender)).ToArray();
            switch (e.Reason)
            {
                case DataChangeReason.Added:
                    ReferencePrimitiveBase added = source.FindPrimitiveByTypeIndex(e.PrimitiveType, e.PrimitiveOrPolygonIndex);
                    foreach (ReferenceTrackedData receiver in receivers)
                    {
                        // Each receiver gets its own primitive created from the source's
                        // primitive.
                        receiver.AddPrimitive(ReferencePrimitiveBase.CreatePrimitiveAsDecorator(added));
                    }
                    // An area is added empty: its polygons follow with AddedPolygonComponent.
                    if (!(added is ReferencePolygonalArea))
                        ChangePrimitive(source, receivers, e.PrimitiveType, e.PrimitiveOrPolygonIndex, e.EndpointOrPointInGroupOrVertexIndex, e.PositionsMm);
                    break;
                case DataChangeReason.AddedPolygonComponent:
                    PolygonComponent component = source.PolygonalAreaModifier.GetOrNull(e.PrimitiveType, e.PrimitiveOrPolygonIndex);
                    foreach (ReferenceTrackedData receiver in receivers)
                    {
                        // Each receiver gets a component with the source's first vertex and vertex
                        // count; ChangePrimitive then brings the rest in line with the source.
                        receiver.PolygonalAreaModifier.AddPolygonComponent(e.PrimitiveType, component.Vertices[0], component.Vertices.Count);
                    }
                    ChangePrimitive(source, receivers, e.PrimitiveType, e.PrimitiveOrPolygonIndex, -1, null);
                    break;
                case DataChangeReason.Moved:
                    ChangePrimitive(source, receivers, e.PrimitiveType, e.PrimitiveOrPolygonIndex, e.EndpointOrPointInGroupOrVertexIndex, e.PositionsMm);
                    break;
                case DataChangeReason.LengthMMChanged:
                    // LengthMMChanged events are taken to carry the length arguments; any other
                    // argument type makes this cast throw.
                    ChangePrimitiveLength(source, receivers, e.PrimitiveType, e.PrimitiveOrPolygonIndex, ((ReferenceTrackedDataLengthMmChangedEventArgs)e).LengthMm);
                    break;
                case DataChangeReason.Removed:
                    foreach (ReferenceTrackedData receiver in receivers)
                    {
                        receiver.RemovePrimitive(e.PrimitiveType, e.PrimitiveOrPolygonIndex);
                    }
                    break;
                case DataChangeReason.RemovedEverything:
                    foreach (ReferenceTrackedData receiver in receivers)
                    {
                        receiver.RemoveEverything();
                    }
                    break;
            }
            // The flag is cleared before raising, so changes that listeners make are synchronised
            // again.
            _dataSyncInProgress = false;

            // Listeners get the event once, after every view has followed it.
            RaiseDataChanged(e);
        }
    }
}
