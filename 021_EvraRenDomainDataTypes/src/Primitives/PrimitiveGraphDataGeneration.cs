/*
 * Builds arrays of PrimitiveGraphDataUnit records for a reference primitive's point, line, width
 * and stress measurements. Each record pairs one value with a GraphDataValueType, the source
 * primitive, the pixel geometry it was measured on and an optional selector. The private helpers
 * map a list of value types onto an IGraphDataProvider, asking it for one value per type. The
 * internal entry points choose which type list to use. For Cartesian lines, widths and stresses
 * they also append values derived by comparing a deformed vector with a reference vector.
 * GetStressStrainLambda supplies the stretch ratio used by both the line true-strain unit and the
 * true-stress units.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.Primitives
{
    static class PrimitiveGraphDataGeneration
    {

        /// <summary>
        /// Produces one unit per entry of typesToGet, in the same order, all sharing the same
        /// primitive, pixel point and selector. ToArray queries the provider for every type
        /// immediately, and an empty type array yields an empty result.
        /// </summary>
        static ICollection<PrimitiveGraphDataUnit> GetPointGraphDataUnits(IGraphDataProvider value, GraphDataValueType[] typesToGet, ReferencePrimitiveBase sourcePrimitive, DoublePoint sourcePointPx, GraphDataSelectorType selectorType = GraphDataSelectorType.None, string selectorDescriptor = null)
        {
            return typesToGet.Select(graphType =>
            {
                var valForTypeInfo = value.GetGraphDataValue(graphType);
                return new PrimitiveGraphDataUnit(valForTypeInfo, graphType, sourcePrimitive, sourcePointPx, selectorType, selectorDescriptor);
             }
            ).ToArray();
        }

        /// <summary>
        /// Same mapping as the point helper but tagged with pixel line geometry. It shares its name
        /// with the internal line overload below, and C# picks between them by argument types (a
        /// provider plus a type array versus two DoublePoint vectors).
        /// </summary>
        static ICollection<PrimitiveGraphDataUnit> GetLineGraphDataUnits(IGraphDataProvider value, GraphDataValueType[] typesToGet, ReferencePrimitiveBase sourcePrimitive, DoubleLine sourceLinePx, GraphDataSelectorType selectorType = GraphDataSelectorType.None, string selectorDescriptor = null)
        {
            return typesToGet.Select(graphType =>
            {
                var valForTypeInfo = value.GetGraphDataValue(graphType);
                return new PrimitiveGraphDataUnit(valForTypeInfo, graphType, sourcePrimitive, sourceLinePx, selectorType, selectorDescriptor);
            }
            ).ToArray();
        }

        /// <summary>
        /// Every point wrapper differs only in the input vector type and the value-type list it
        /// passes to the point helper.
        /// </summary>
        internal static ICollection<PrimitiveGraphDataUnit> GetPositionGraphDataUnits(DoublePoint position, ReferencePrimitiveBase sourcePrimitive, DoublePoint sourcePointPx, GraphDataSelectorType selectorType = GraphDataSelectorType.None, string selectorDescriptor = null)
        {
            return GetPointGraphDataUnits(position, GraphDataValueTypeExtensions.Positions, sourcePrimitive, sourcePointPx, selectorType, selectorDescriptor);
        }

        internal static ICollection<PrimitiveGraphDataUnit> GetPolarPositionGraphDataUnits(PolarDoublePoint position, ReferencePrimitiveBase sourcePrimitive, DoublePoint sourcePointPx, GraphDataSelectorType selectorType = GraphDataSelectorType.None, string selectorDescriptor = null)
        {
            return GetPointGraphDataUnits(position, GraphDataValueTypeExtensions.PolarPositions, sourcePrimitive, sourcePointPx, selectorType, selectorDescriptor);
        }

        internal static ICollection<PrimitiveGraphDataUnit> GetDisplacementGraphDataUnits(DoublePoint displacement, ReferencePrimitiveBase sourcePrimitive, DoublePoint sourcePointPx, GraphDataSelectorType selectorType = GraphDataSelectorType.None, string selectorDescriptor = null)
        {
            return GetPointGraphDataUnits(displacement, GraphDataValueTypeExtensions.Displacements, sourcePrimitive, sourcePointPx, selectorType, selectorDescriptor);
        }

        internal static ICollection<PrimitiveGraphDataUnit> GetPolarDisplacementGraphDataUnits(PolarDoublePoint displacement, ReferencePrimitiveBase sourcePrimitive, DoublePoint sourcePointPx, GraphDataSelectorType selectorType = GraphDataSelectorType.None, string selectorDescriptor = null)
        {
            return GetPointGraphDataUnits(displacement, GraphDataValueTypeExtensions.PolarDisplacements, sourcePrimitive, sourcePointPx, selectorType, selectorDescriptor);
        }

        internal static ICollection<PrimitiveGraphDataUnit> GetLineGraphDataUnits(DoublePoint lineVector, DoublePoint referenceLineVector, ReferencePrimitiveBase sourcePrimitive, DoubleLine sourceLinePx, GraphDataSelectorType selectorType = GraphDataSelectorType.None, string selectorDescriptor = null)
        {
            // The reference vector's absolute components are subtracted from the line's, so an
            // axis whose component magnitude grew gives a positive change.
            var lineChangeComponents = lineVector.GetElementwiseAbs() - referenceLineVector.GetElementwiseAbs();

            // extension in mm = line length - reference line length;
            var lengthExtensionInmm = lineVector.NullableLength() - referenceLineVector.NullableLength();

            // extension in percentage = extension / reference line length * 100
            double _100 = 100;
            // Example: a reference length of 50 and a line length of 55 give 5 mm and 10 percent.
            // A null length makes both results null, and a zero reference length produces an
            // infinite or NaN double rather than an exception.
            var lengthExtensionPercentage = _100 * (lengthExtensionInmm / referenceLineVector.NullableLength());

            // True strain = 100 * ln(lambda), where lambda = 1 + extension / reference line length.
            var lambdaNullable = GetStressStrainLambda(lineVector, referenceLineVector);
            // The log is only taken for a positive, non-null lambda. A NaN lambda also fails the >
            // 0 test and yields null. Example: lambda 1.1 gives 100 * ln(1.1), about 9.53.
            var trueStrain = (lambdaNullable == null || !(lambdaNullable > 0) )? null :
                                                            (100 * Math.Log(lambdaNullable.Value)) as double?;

            // based on the above four, in addition to:
            // x-displacement at the end of the line
            // y-displacemnet at the end of the line
            return GetLineGraphDataUnits(lineVector, GraphDataValueTypeExtensions.Lengths, sourcePrimitive, sourceLinePx, selectorType, selectorDescriptor)
                .Concat(GetLineGraphDataUnits(lineChangeComponents, GraphDataValueTypeExtensions.LengthAxisAlignedAbsoluteChanges, sourcePrimitive, sourceLinePx, selectorType, selectorDescriptor))
                .ConcatOne(new PrimitiveGraphDataUnit(lengthExtensionInmm, GraphDataValueType.LengthExtensionMm, sourcePrimitive, sourceLinePx, selectorType, selectorDescriptor))
                .ConcatOne(new PrimitiveGraphDataUnit(lengthExtensionPercentage, GraphDataValueType.LengthExtensionPercentage, sourcePrimitive, sourceLinePx, selectorType, selectorDescriptor))
                .ConcatOne(new PrimitiveGraphDataUnit(trueStrain, GraphDataValueType.TrueStrain, sourcePrimitive, sourceLinePx, selectorType, selectorDescriptor))
                .ToArray();
        }

        internal static ICollection<PrimitiveGraphDataUnit> GetPolarLineGraphDataUnits(PolarDoublePoint lineVector, PolarDoublePoint referenceLineVector, ReferencePrimitiveBase sourcePrimitive, DoubleLine sourceLinePx, GraphDataSelectorType selectorType = GraphDataSelectorType.None, string selectorDescriptor = null)
        {
            // The polar form emits only the vector values and their component changes, with no
            // extension or strain units.
            var lineChangeComponents = lineVector.GetElementwiseAbs() - referenceLineVector.GetElementwiseAbs();

            return GetLineGraphDataUnits(lineVector, GraphDataValueTypeExtensions.PolarLengths, sourcePrimitive, sourceLinePx, selectorType, selectorDescriptor)
                .Concat(GetLineGraphDataUnits(lineChangeComponents, GraphDataValueTypeExtensions.PolarLengthChanges, sourcePrimitive, sourceLinePx, selectorType, selectorDescriptor))
                .ToArray();
        }

        internal static ICollection<PrimitiveGraphDataUnit> GetWidthGraphDataUnits(DoublePoint widthVector, DoublePoint referenceWidthVector, ReferencePrimitiveBase sourcePrimitive, DoubleLine sourceWidthPx, GraphDataSelectorType selectorType = GraphDataSelectorType.None, string selectorDescriptor = null)
        {
            // the rest are just like the line -- the width is a line that's unrelated to the end user
            // extension in mm = width - reference width;
            var widthExtensionInmm = widthVector.NullableLength() - referenceWidthVector.NullableLength();

            // extension in percentage = extension / reference width * 100
            double _100 = 100;
            // Uses the same nullable arithmetic as the line percentage, so a null or zero
            // reference width is handled the same way.
            var widthExtensionPercentage = _100 * (widthExtensionInmm / referenceWidthVector.NullableLength());

            // The width values come first, followed by the millimetre extension and then the
            // percentage extension.
            return GetLineGraphDataUnits(widthVector, GraphDataValueTypeExtensions.Widths, sourcePrimitive, sourceWidthPx, selectorType, selectorDescriptor)
                .ConcatOne(new PrimitiveGraphDataUnit(widthExtensionInmm, GraphDataValueType.WidthExtensionMm, sourcePrimitive, sourceWidthPx, selectorType, selectorDescriptor))
                .ConcatOne(new PrimitiveGraphDataUnit(widthExtensionPercentage, GraphDataValueType.WidthExtensionPercentage, sourcePrimitive, sourceWidthPx, selectorType, selectorDescriptor))
                .ToArray();
        }

        /// <summary>
        /// No reference width is taken here, so only the polar width values themselves are
        /// produced.
        /// </summary>
        internal static ICollection<PrimitiveGraphDataUnit> GetPolarWidthGraphDataUnits(PolarDoublePoint widthVector, ReferencePrimitiveBase sourcePrimitive, DoubleLine sourceWidthPx, GraphDataSelectorType selectorType = GraphDataSelectorType.None, string selectorDescriptor = null)
        {
            return GetLineGraphDataUnits(widthVector, GraphDataValueTypeExtensions.PolarWidths, sourcePrimitive, sourceWidthPx, selectorType, selectorDescriptor);
        }

        internal static ICollection<PrimitiveGraphDataUnit> GetStressGraphDataUnits(ValueNamePair[] stressValues, DoublePoint defLineVector, DoublePoint refLineVector, ReferencePrimitiveBase sourcePrimitive, DoubleLine sourceLinePx, GraphDataSelectorType selectorType = GraphDataSelectorType.None, string selectorDescriptor = null)
        {
            var result = new List<PrimitiveGraphDataUnit>();

            // Always add 'total stress' ( aka the stress receiver) using the stress value from the blank name only
            var stressStrainLambda = GetStressStrainLambda(defLineVector, refLineVector);
            // The unnamed entry is treated as the total stress. Only the first empty-named entry
            // is used, and any later empty-named entries are ignored.
            var blankStressValue = stressValues.FirstOrDefault(item => String.IsNullOrEmpty(item.Name));


            result.Add(new PrimitiveGraphDataUnit(blankStressValue.Value, GraphDataValueType.Stress, sourcePrimitive, sourceLinePx, selectorType, selectorDescriptor));
            // True stress is the stress scaled by lambda. Example: a stress of 20 with lambda 1.1
            // gives 22. A null lambda makes the true-stress value null.
            result.Add(new PrimitiveGraphDataUnit(blankStressValue.Value * stressStrainLambda, GraphDataValueType.TrueStress, sourcePrimitive, sourceLinePx, selectorType, selectorDescriptor));

            // Add a stress selector graph unit for each of the other stress values
            if (selectorType == GraphDataSelectorType.None)
            {
                // Named breakdowns are only added when the caller did not request a specific
                // selector. Each named entry gets its own Stress and TrueStress pair, tagged with
                // StressSource and its name, and uses the same lambda as the total.
                foreach (var item in stressValues)
                {
                    // Blank-named entries are skipped here because the blank one was already
                    // emitted as the total above.
                    if (String.IsNullOrEmpty(item.Name))
                        continue;

                    result.Add(new PrimitiveGraphDataUnit(item.Value, GraphDataValueType.Stress, sourcePrimitive, sourceLinePx, GraphDataSelectorType.StressSource, item.Name));
                    result.Add(new PrimitiveGraphDataUnit(item.Value * stressStrainLambda, GraphDataValueType.TrueStress, sourcePrimitive, sourceLinePx, GraphDataSelectorType.StressSource, item.Name));
                }
            }

            // Order of the result: the total Stress and TrueStress pair first, then one pair per
            // named entry in input order.
            return result;
        }

        /// <summary>
        /// Lambda is 1 plus the length change divided by the reference length, which equals the
        /// deformed length over the reference length. Example: reference 50 and deformed 55 give a
        /// delta of 5, a ratio of 0.1 and lambda 1.1. A null length on either side yields null.
        /// </summary>
        internal static double? GetStressStrainLambda(DoublePoint defLineVector, DoublePoint refLineVector)
        {

            var deltaLineVectorLength = defLineVector.NullableLength() - refLineVector.NullableLength();
            var deltaLineStrainRatio = deltaLineVectorLength / refLineVector.NullableLength();

            return 1 + deltaLineStrainRatio;
        }


    }
}
