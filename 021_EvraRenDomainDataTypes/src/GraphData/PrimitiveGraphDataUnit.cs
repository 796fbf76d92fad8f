/*
 * Wraps one measured value taken from a reference primitive as a graph data point. Each point is
 * keyed by a series identifier built from the primitive's default name, the value type, that
 * type's unit and an optional selector. The value type supplies both the category given to the
 * base class and the unit, through one lookup table. Enabled ties the point to the primitive's
 * current selections. GetDataPoint pairs the stored value with a caller-supplied x value and drops
 * Poisson and plastic strain ratios that fall outside the limits in the presentation settings.
 */
using System;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Domain.DataTypes.GraphData
{
    /// <summary>
    /// Represents a graph data unit derived from image data (i.e. <see cref="ReferencePrimitiveBase"/> and its derivatives).
    /// </summary>
    public class PrimitiveGraphDataUnit : GraphDataUnitBase
    {
        /// <summary>
        /// Holds the whole series identity; ValueType, SelectorType, StatisticalSelectorType and
        /// SelectorDescription all read from it, so they cannot drift apart from SeriesIdentifier.
        /// </summary>
        private readonly PrimitiveGraphDataSeriesIdentifier _identifier;

        #region Class Constructors

        /// <summary>
        /// The base constructor call runs first, so the category lookup by valueType happens before
        /// sourcePrimitive is checked for null.
        /// </summary>
        internal PrimitiveGraphDataUnit(double? dataValue, GraphDataValueType valueType, ReferencePrimitiveBase sourcePrimitive,
            GraphDataSelectorType selectorType = GraphDataSelectorType.None, string selectorDescriptor = null)
            : base(dataValue, GraphDataValueTypeExtensions.ValueTypeToCategorizedUnit[valueType].Category)
        {
            // Null is rejected because the identifier needs the primitive's default name and
            // Enabled dereferences SourcePrimitive.
            if (sourcePrimitive == null)
            {
                throw new ArgumentNullException("sourcePrimitive");
            }
            
            // The unit comes from the same table entry as the category passed to the base, so a
            // series' unit and category match.
            _identifier = new PrimitiveGraphDataSeriesIdentifier(sourcePrimitive.GetDefaultName(), valueType, GraphDataValueTypeExtensions.ValueTypeToCategorizedUnit[valueType].Unit, selectorType, selectorDescriptor);
            SourcePrimitive = sourcePrimitive;
        }

        /// <summary>
        /// Same as the main constructor, and also records the pixel point the value was measured
        /// at; SourceLinePx keeps its default.
        /// </summary>
        internal PrimitiveGraphDataUnit(double? dataValue, GraphDataValueType valueType, ReferencePrimitiveBase sourcePrimitive, DoublePoint sourcePointPx,
            GraphDataSelectorType selectorType = GraphDataSelectorType.None, string selectorDescriptor = null)
            : this(dataValue, valueType, sourcePrimitive, selectorType, selectorDescriptor)
        {
            SourcePointPx = sourcePointPx;
        }

        /// <summary>
        /// Line variant of the point constructor; SourcePointPx keeps its default.
        /// </summary>
        internal PrimitiveGraphDataUnit(double? dataValue, GraphDataValueType valueType, ReferencePrimitiveBase sourcePrimitive, DoubleLine sourceLinePx,
            GraphDataSelectorType selectorType = GraphDataSelectorType.None, string selectorDescriptor = null)
            : this(dataValue, valueType, sourcePrimitive, selectorType, selectorDescriptor)
        {
            SourceLinePx = sourceLinePx;
        }
        #endregion
        
        #region Properties

        public GraphDataValueType ValueType => _identifier.ValueType;

        internal GraphDataSelectorType SelectorType => _identifier.SelectorType;

        /// <summary>
        /// Masks the selector down to the five statistical flags and clears every other bit.
        /// Example: Average combined with a non-statistical flag yields just Average.
        /// </summary>
        public GraphDataSelectorType StatisticalSelectorType => _identifier.SelectorType & (GraphDataSelectorType.Average | GraphDataSelectorType.Minimum |
                    GraphDataSelectorType.Maximum | GraphDataSelectorType.Median | GraphDataSelectorType.StandardDeviation);

        public ReferencePrimitiveBase SourcePrimitive { get; }

        public DoublePoint SourcePointPx { get; }

        public DoubleLine SourceLinePx { get; }

        public string SelectorDescription => _identifier.FullSelectorDescription;

        public override GraphDataSeriesIdentifier SeriesIdentifier => _identifier;

        /// <summary>
        /// A unit is shown only when its value type is selected on the primitive. For polygonal
        /// areas, every statistical flag in the unit's selector must also be set in the area's
        /// selector types. HasFlag with a zero mask returns true, so an area unit with no
        /// statistical selector passes that second test.
        /// </summary>
        public override bool Enabled => SourcePrimitive.SelectedValueTypes.Contains(ValueType) &&
                    (!(SourcePrimitive is ReferencePolygonalArea) || ((IGraphDataSelectorTypes)SourcePrimitive).GraphDataSelectorTypes.HasFlag(StatisticalSelectorType));
        #endregion
        
        #region Class Methods

        /// <inheritdoc />
        public override DoublePoint GetDataPoint(double? xValue)
        {
            // Value types not listed in the switch pass through unchanged, and a null value stays
            // null.
            double? valueY = DataValue;
            // The limits are read on each call, so changed presentation settings take effect on
            // the next call.
            PresentationSettings presentation = SettingsLocator.Instance.GetSettings<PresentationSettings>();
            switch (ValueType)
            {
                case GraphDataValueType.XyPoissonsEffect:
                case GraphDataValueType.YxPoissonRatio:
                case GraphDataValueType.UxPoissonRatio:
                    // All three Poisson value types share one range.
                    valueY = InvalidateValueIfNeeded(valueY, presentation.GraphParameters.PoissonRatioMin, presentation.GraphParameters.PoissonRatioMax);
                    break;
                case GraphDataValueType.PlasticStrainRatio:
                    valueY = InvalidateValueIfNeeded(valueY, presentation.GraphParameters.PlasticStrainRatioMin, presentation.GraphParameters.PlasticStrainRatioMax);
                    break;
            }

            return new DoublePoint(xValue, valueY);
        }
        
        /// <summary>
        /// Returns null when the value lies outside [min, max], with both bounds inclusive.
        /// Example: with min 0 and max 0.5, the value 0.5 is kept and 0.51 becomes null.
        /// </summary>
        private static double? InvalidateValueIfNeeded(double? value, double min, double max)
        {
            if (value.HasValue && (min > value.Value || max < value.Value))
            {
                return null;
            }

            return value;
        }
        #endregion
    }
}
