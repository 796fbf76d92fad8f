/*
 * Edits which graph data value types a tracked primitive shows, plus related display choices, and
 * reports each edit through ReferenceData.RaiseDataChanged. Primitives are found by type and
 * per-type index. Every change to a value-type selection is followed by
 * UnsetGraphDataRelatedProperties, which clears a valid but untracked width line. Saving a
 * selection as the default writes to the hidden settings and raises no event.
 */
using System.Linq;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Domain.DataTypes.TrackedData.Modifiers
{
    public class DataTypeModifier : ReferenceDataModifierBase
    {
        internal DataTypeModifier(IReferenceTrackedData referenceData)
            : base(referenceData)
        {
        }

        /// <summary>
        /// Flips one value type: it is removed if already selected and added otherwise, so calling
        /// twice restores the original set.
        /// </summary>
        public void ToggleGraphDataValueType(PrimitiveType type, int primitiveIndex, GraphDataValueType valueType)
        {
            var primitive = ReferenceData.FindPrimitiveByTypeIndex(type, primitiveIndex);
            if (primitive.SelectedValueTypes.Contains(valueType))
            {
                primitive.SelectedValueTypes.Remove(valueType);
            }
            else
            {
                primitive.SelectedValueTypes.Add(valueType);
            }

            UnsetGraphDataRelatedProperties(primitive);
            // The event names the primitive type but passes -1 for both index arguments and null
            // for the last.
            ReferenceData.RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.GraphDataValueTypesChanged, type, -1, -1, null));
        }

        public void SetGraphDataTypes(PrimitiveType type, int primitiveIndex, System.Collections.Generic.IEnumerable<GraphDataValueType> graphTypes)
        {
            var primitive = ReferenceData.FindPrimitiveByTypeIndex(type, primitiveIndex);
            // Replaces rather than merges: the old selection is cleared first, so an empty
            // graphTypes leaves nothing selected.
            primitive.SelectedValueTypes.Clear();
            graphTypes.ForEach(item =>
            {
                primitive.SelectedValueTypes.Add(item);
            });

            UnsetGraphDataRelatedProperties(primitive);
            ReferenceData.RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.GraphDataValueTypesChanged, type, -1, -1, null));
        }

        public void SetGraphDataTypesForAll(PrimitiveType type, System.Collections.Generic.ICollection<GraphDataValueType> graphTypes)
        {
            // Every primitive of the type gets the same selection, and one event is raised after
            // the loop rather than one per primitive.
            var primitives = ReferenceData.FindPrimitivesByType(type);
            foreach (var primitive in primitives)
            {
                primitive.SelectedValueTypes.Clear();
                foreach (var selectedType in graphTypes)
                {
                    primitive.SelectedValueTypes.Add(selectedType);
                }

                UnsetGraphDataRelatedProperties(primitive);
            }

            ReferenceData.RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.GraphDataValueTypesChanged, type, -1, -1, null));
        }

        public void SetGraphDataTypesAsDefault(PrimitiveType type, int primitiveIndex)
        {
            var primitive = ReferenceData.FindPrimitiveByTypeIndex(type, primitiveIndex);
            var hidden = SettingsLocator.Instance.GetSettings<HiddenSettings>();
            // ToArray stores a snapshot of the current selection, so later toggles on this
            // primitive leave the stored default as it was.
            hidden.DefaultPrimitiveGraphData[type] = primitive.SelectedValueTypes.ToArray();
        }

        public void ToggleGraphDataSelectorType(PrimitiveType type, GraphDataSelectorType selectorType)
        {
            var primitive = GetPrimitive<IGraphDataSelectorTypes>(type, -1);
            // XOR flips the bits of selectorType: set bits are cleared and clear bits are set.
            primitive.GraphDataSelectorTypes ^= selectorType;

            ReferenceData.RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.GraphDataSelectorTypesChanged, PrimitiveType.None, -1, -1, null));
        }

        public void SetShownVectorType(PrimitiveType type, int primitiveIndex, GraphDataValueType vectorType)
        {
            var primitive = GetPrimitive<IVectorSelectionInfo>(type, primitiveIndex);
            primitive.ShownVectorType = vectorType;

            ReferenceData.RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.Other, PrimitiveType.None, -1, -1, null));
        }

        /// <summary>
        /// Resets the width line to its default value for a single-width line whose width is not
        /// tracked; a width line that is already invalid is left as is.
        /// </summary>
        private static void UnsetGraphDataRelatedProperties(ReferencePrimitiveBase primitive)
        {
            var singleWidthLine = primitive as ISingleWidthLine;
            if (singleWidthLine != null && !singleWidthLine.IsWidthTracked)
            {
                var widthLine = singleWidthLine.WidthLine;
                if (widthLine.IsValid)
                {
                    singleWidthLine.WidthLine = default;
                }
            }
        }
    }
}
