/*
 * Ties each graph physical unit to the data categories it may be shown under, and builds a unit
 * and category pair only after checking the category against that table. Properties are read-only
 * and set only in the constructor, so an instance holds a pairing that the map allowed when it was
 * built.
 */
using System;
using System.Collections.Generic;

namespace EvraRen.Domain.DataTypes.GraphData
{
    public class CategorizedGraphPhysicalUnit
    {
        public GraphPhysicalUnit Unit { get; }

        public GraphDataCategoryType Category { get; }

        public CategorizedGraphPhysicalUnit(GraphPhysicalUnit unit, GraphDataCategoryType category)
        {
            // HasFlag passes only when every bit of category is set in the unit's entry.
            // Millimeter maps to Relative | Absolute, so Relative, Absolute or both together are
            // accepted. A unit with no entry makes the dictionary indexer throw
            // KeyNotFoundException before this check runs.
            if (!PhysicalUnitToCategories[unit].HasFlag(category))
            {
                throw new ArgumentException("Invalid category type for the given unit");
            }

            Unit = unit;
            Category = category;
        }

        /// <summary>
        /// Allowed category flags per unit. Several units admit more than one flag combined with |,
        /// and Arbitrary is the only unit listed with Expressions.
        /// </summary>
        public static readonly Dictionary<GraphPhysicalUnit, GraphDataCategoryType> PhysicalUnitToCategories =
            new Dictionary<GraphPhysicalUnit, GraphDataCategoryType>
            {
                [GraphPhysicalUnit.Hertz] = GraphDataCategoryType.None,
                [GraphPhysicalUnit.MegaPascal] = GraphDataCategoryType.None,
                [GraphPhysicalUnit.Millimeter] = GraphDataCategoryType.Relative | GraphDataCategoryType.Absolute,
                [GraphPhysicalUnit.MillimeterPerSecond] = GraphDataCategoryType.None,
                [GraphPhysicalUnit.MillimeterPerSecondSquared] = GraphDataCategoryType.None,
                [GraphPhysicalUnit.MillimeterSquared] = GraphDataCategoryType.None,
                [GraphPhysicalUnit.Newton] = GraphDataCategoryType.None,
                [GraphPhysicalUnit.NonDimensional] = GraphDataCategoryType.None,
                [GraphPhysicalUnit.Percentage] = GraphDataCategoryType.None | GraphDataCategoryType.Strain,
                [GraphPhysicalUnit.Second] = GraphDataCategoryType.None,
                [GraphPhysicalUnit.Degree] = GraphDataCategoryType.Relative | GraphDataCategoryType.Absolute,
                [GraphPhysicalUnit.Radian] = GraphDataCategoryType.Relative | GraphDataCategoryType.Absolute,
                [GraphPhysicalUnit.DegreePerSecond] = GraphDataCategoryType.None,
                [GraphPhysicalUnit.DegreePerSecondSquared] = GraphDataCategoryType.None,
                [GraphPhysicalUnit.RadianPerSecond] = GraphDataCategoryType.None,
                [GraphPhysicalUnit.RadianPerSecondSquared] = GraphDataCategoryType.None,
                [GraphPhysicalUnit.DegreeCelsius] = GraphDataCategoryType.Relative | GraphDataCategoryType.Absolute,
                [GraphPhysicalUnit.InverseSecond] = GraphDataCategoryType.None,
                [GraphPhysicalUnit.Arbitrary] = GraphDataCategoryType.Expressions,
            };
    }
}
