/*
 * Holds fixed lookup tables about graph data value types for the work done after correlation. They
 * give a reference value for each type, the types that carry vectors, the strain types named as
 * starting at one for a deformation tensor, and the types each type is computed from. The tables
 * are built once, when the class is first touched, and nothing here computes or changes them
 * afterwards. The tables overlap: StrainE1 has a zero entry in the reference map, sits in both
 * arrays and is an input in the dependency map, so a change to one type may need edits in several
 * tables.
 */
using System.Collections.Generic;
using EvraRen.Domain.DataTypes.GraphData;

namespace EvraRen.Domain.Computation.Computers
{
    /// <summary>
    /// Static and internal, so the class keeps no instance state and is reachable only inside its
    /// assembly. Readonly guards only the fields themselves, so any code in the assembly can still
    /// alter the dictionaries and arrays they point to.
    /// </summary>
    internal static class PostCorrelationHelper
    {
        /// <summary>
        /// Maps each listed type to its reference value, and every entry here is 0. Types with no
        /// entry get no value from this map; examples are Thickness, TemperatureAveragePlot and
        /// MeasurementPointCoordinatesDisplay. For those types the indexer throws
        /// KeyNotFoundException and TryGetValue returns false. The collection initializer calls Add
        /// for each pair, so listing a key twice makes the static initializer throw
        /// ArgumentException. That error then surfaces as a TypeInitializationException on the
        /// first use of the class.
        /// </summary>
        internal static readonly IDictionary<GraphDataValueType, double> ReferenceValuesByGraphDataType = new Dictionary<GraphDataValueType, double>
        {
            {GraphDataValueType.UAvgPlotPort, 0},
            {GraphDataValueType.VAvgPlotPort, 0},
            {GraphDataValueType.PolarAngleAvgPlotPort, 0},
            {GraphDataValueType.CoordinateXPlotPort, 0},
            {GraphDataValueType.CoordinateYPlotPort, 0},
            {GraphDataValueType.CoordinateDisplacementPlotPort, 0},
            {GraphDataValueType.AverageStrain, 0},
            {GraphDataValueType.AverageStrainE1, 0},
            {GraphDataValueType.AverageStrainE2, 0},
            {GraphDataValueType.StrainS11, 0},
            {GraphDataValueType.StrainS12, 0},
            {GraphDataValueType.StrainS13, 0},
            {GraphDataValueType.StrainS21, 0},
            {GraphDataValueType.StrainS22, 0},
            {GraphDataValueType.StrainS23, 0},
            {GraphDataValueType.StrainS31, 0},
            {GraphDataValueType.StrainS32, 0},
            {GraphDataValueType.StrainS33, 0},
            {GraphDataValueType.AverageStrainE1Displacement, 0},
            {GraphDataValueType.AverageStrainE2Displacement, 0},
            {GraphDataValueType.CoordinateRotationAroundX, 0},
            {GraphDataValueType.CoordinateRotationAroundY, 0},
            {GraphDataValueType.CoordinateRotationAroundZ, 0},
            {GraphDataValueType.CoordinateMagnificationPlot, 0},
            {GraphDataValueType.CoordinateMagnificationPlotRatio, 0},
            {GraphDataValueType.CoordinateMagnificationFFT, 0},
            {GraphDataValueType.VelocityU, 0},
            {GraphDataValueType.VelocityV, 0},
            {GraphDataValueType.VelocityPolarAngle, 0},
            {GraphDataValueType.VelocityMagnitude, 0},
            {GraphDataValueType.VelocityDirection, 0},
            // The quantities as the graphs name them: displacements, their time derivatives, strains, strain rates,
            // stresses and thickness changes all start from zero.
            {GraphDataValueType.DisplacementInX, 0},
            {GraphDataValueType.DisplacementInY, 0},
            {GraphDataValueType.DisplacementInZ, 0},
            {GraphDataValueType.DisplacementEuclidean, 0},
            {GraphDataValueType.VelocityX, 0},
            {GraphDataValueType.VelocityY, 0},
            {GraphDataValueType.VelocityZ, 0},
            {GraphDataValueType.Velocity, 0},
            {GraphDataValueType.StrainE1, 0},
            {GraphDataValueType.StrainE2, 0},
            {GraphDataValueType.StrainE3, 0},
            {GraphDataValueType.StrainExx, 0},
            {GraphDataValueType.StrainEyy, 0},
            {GraphDataValueType.StrainEzz, 0},
            {GraphDataValueType.StrainExy, 0},
            {GraphDataValueType.StrainExz, 0},
            {GraphDataValueType.StrainEyz, 0},
            {GraphDataValueType.TrescaStrain, 0},
            {GraphDataValueType.VonMisesStrain, 0},
            {GraphDataValueType.StrainE1Rate, 0},
            {GraphDataValueType.StrainE2Rate, 0},
            {GraphDataValueType.StrainE3Rate, 0},
            {GraphDataValueType.TrescaStrainRate, 0},
            {GraphDataValueType.VonMisesStrainRate, 0},
            {GraphDataValueType.Stress1, 0},
            {GraphDataValueType.Stress2, 0},
            {GraphDataValueType.StressX, 0},
            {GraphDataValueType.StressY, 0},
            {GraphDataValueType.StressXy, 0},
            {GraphDataValueType.TrescaStress, 0},
            {GraphDataValueType.VonMisesStress, 0},
            {GraphDataValueType.ThicknessChange, 0},
            {GraphDataValueType.ThicknessReduction, 0}
        };

        /// <summary>
        /// Lists the types whose data carries vectors. Four of them have no entry in
        /// ReferenceValuesByGraphDataType: the two measurement point coordinate display types,
        /// PointBasedVelocities and PointBasedAccelerations. AverageStrain, AverageStrainE1,
        /// AverageStrainE2, StrainS11 and StrainE1 to StrainE3 do have entries. Unlike the
        /// dictionaries, an array accepts a repeated element without error.
        /// </summary>
        internal static readonly GraphDataValueType[] GraphDataTypesWithVectors =
        {
            GraphDataValueType.MeasurementPointCoordinatesDisplay,
            GraphDataValueType.MeasurementPointCoordinatesPolarAnglesDisplay,
            GraphDataValueType.AverageStrain,
            GraphDataValueType.AverageStrainE1,
            GraphDataValueType.AverageStrainE2,
            GraphDataValueType.StrainS11,
            GraphDataValueType.StrainE1,
            GraphDataValueType.StrainE2,
            GraphDataValueType.StrainE3,
            GraphDataValueType.PointBasedVelocities,
            GraphDataValueType.PointBasedAccelerations
        };

        /// <summary>
        /// Names the twelve strain types listed as starting at one when the strain is given as a
        /// deformation tensor. All twelve also have a 0 entry in ReferenceValuesByGraphDataType, so
        /// code that needs the tensor start value has to check this array as well as that map.
        /// Nothing in this class combines the two. Six of these types also appear in
        /// GraphDataTypesWithVectors.
        /// </summary>
        internal static readonly GraphDataValueType[] StrainTypesWhichStartAsOneIfDeformationTensor =
        {
            GraphDataValueType.AverageStrainE1,
            GraphDataValueType.AverageStrainE2,
            GraphDataValueType.StrainS11,
            GraphDataValueType.StrainS12,
            GraphDataValueType.StrainS13,
            GraphDataValueType.StrainS21,
            GraphDataValueType.StrainE1,
            GraphDataValueType.StrainE2,
            GraphDataValueType.StrainE3,
            GraphDataValueType.StrainExx,
            GraphDataValueType.StrainEyy,
            GraphDataValueType.StrainEzz
        };

        /// <summary>
        /// Maps a type to the types it is directly computed from, one level only, so reaching every
        /// input means following entries further. For example, VelocityDirection lists
        /// CoordinateMagnificationPlot, whose entry lists TemperatureAveragePlot, whose entry lists
        /// StrainS11: three steps. StrainE3Plastic reaches StrainE3 both directly and through
        /// BiaxialTrueStress and Thickness, so the same input can be met twice. As listed, the
        /// entries form no cycle. Types such as StrainE1 or TemperatureCorrelation appear only as
        /// inputs and have no entry of their own.
        /// </summary>
        internal static readonly IDictionary<GraphDataValueType, GraphDataValueType[]> GraphDataValueDependencies =
            new Dictionary<GraphDataValueType, GraphDataValueType[]>
            {
                {GraphDataValueType.MeanDisplacement, new[] {GraphDataValueType.StrainS12, GraphDataValueType.StrainS13}},
                {GraphDataValueType.AverageStrainS11, new[] {GraphDataValueType.StrainS12, GraphDataValueType.StrainS13}},
                {GraphDataValueType.StrainS32, new[] {GraphDataValueType.AverageStrainE1, GraphDataValueType.AverageStrainE2}},
                {GraphDataValueType.StrainS33, new[] {GraphDataValueType.AverageStrainE1, GraphDataValueType.AverageStrainE2}},
                {GraphDataValueType.AverageStrainE1Displacement, new[] {GraphDataValueType.StrainS12, GraphDataValueType.StrainS13}},
                {GraphDataValueType.AverageStrainE2Displacement, new[] {GraphDataValueType.StrainS12, GraphDataValueType.StrainS13}},
                {GraphDataValueType.CoordinateRotationAroundX, new[] {GraphDataValueType.StrainS22}},
                {GraphDataValueType.CoordinateRotationAroundY, new[] {GraphDataValueType.StrainS32, GraphDataValueType.StrainS33, GraphDataValueType.AverageStrainE1, GraphDataValueType.AverageStrainE2}},
                {GraphDataValueType.CoordinateRotationAroundZ, new[] {GraphDataValueType.StrainS32, GraphDataValueType.StrainS33, GraphDataValueType.AverageStrainE1, GraphDataValueType.AverageStrainE2}},
                {GraphDataValueType.TemperatureAveragePlot, new[] {GraphDataValueType.StrainS11}},
                {GraphDataValueType.VelocityU, new[] {GraphDataValueType.StrainS11, GraphDataValueType.TemperatureAveragePlot}},
                {GraphDataValueType.VelocityV, new[] {GraphDataValueType.StrainS11, GraphDataValueType.TemperatureAveragePlot}},
                {GraphDataValueType.VelocityPolarAngle, new[] {GraphDataValueType.AverageStrainE1, GraphDataValueType.StrainS11}},
                {GraphDataValueType.VelocityMagnitude, new[] {GraphDataValueType.AverageStrainE1, GraphDataValueType.AverageStrainE2, GraphDataValueType.StrainS11}},
                {GraphDataValueType.CoordinateMagnificationPlot, new[] {GraphDataValueType.StrainS11, GraphDataValueType.TemperatureAveragePlot, GraphDataValueType.TemperatureCorrelation }},
                {GraphDataValueType.VelocityDirection, new[] {GraphDataValueType.StrainS11, GraphDataValueType.TemperatureAveragePlot, GraphDataValueType.CoordinateMagnificationPlot }},
                {GraphDataValueType.Exx, new[] { GraphDataValueType.AverageStrainE1 }},
                {GraphDataValueType.Eyy, new[] { GraphDataValueType.AverageStrainE2 }},
                {GraphDataValueType.Exy, new[] { GraphDataValueType.StrainS11 }},
                {GraphDataValueType.StrainRateShear, new[] { GraphDataValueType.VelocityPolarAngle }},
                {GraphDataValueType.StrainRateShearNorm, new[] { GraphDataValueType.VelocityMagnitude }},
                // Each strain rate derives from its strain; stresses from strains (Hooke's law for plane stress) and
                // the equivalent stresses from the principal ones; thickness from the height strain.
                {GraphDataValueType.StrainE1Rate, new[] { GraphDataValueType.StrainE1 }},
                {GraphDataValueType.StrainE2Rate, new[] { GraphDataValueType.StrainE2 }},
                {GraphDataValueType.StrainE3Rate, new[] { GraphDataValueType.StrainE3 }},
                {GraphDataValueType.TrescaStrainRate, new[] { GraphDataValueType.TrescaStrain }},
                {GraphDataValueType.VonMisesStrainRate, new[] { GraphDataValueType.VonMisesStrain }},
                {GraphDataValueType.Stress1, new[] { GraphDataValueType.StrainE1, GraphDataValueType.StrainE2 }},
                {GraphDataValueType.Stress2, new[] { GraphDataValueType.StrainE1, GraphDataValueType.StrainE2 }},
                {GraphDataValueType.StressX, new[] { GraphDataValueType.StrainExx, GraphDataValueType.StrainEyy }},
                {GraphDataValueType.StressY, new[] { GraphDataValueType.StrainExx, GraphDataValueType.StrainEyy }},
                {GraphDataValueType.StressXy, new[] { GraphDataValueType.StrainExy }},
                {GraphDataValueType.TrescaStress, new[] { GraphDataValueType.Stress1, GraphDataValueType.Stress2 }},
                {GraphDataValueType.VonMisesStress, new[] { GraphDataValueType.Stress1, GraphDataValueType.Stress2 }},
                {GraphDataValueType.Thickness, new[] { GraphDataValueType.StrainE3 }},
                {GraphDataValueType.ThicknessChange, new[] { GraphDataValueType.Thickness }},
                {GraphDataValueType.ThicknessReduction, new[] { GraphDataValueType.Thickness }},
                {GraphDataValueType.BiaxialTrueStress, new[] { GraphDataValueType.Thickness }},
                {GraphDataValueType.StrainE3Plastic, new[] { GraphDataValueType.StrainE3, GraphDataValueType.BiaxialTrueStress }}
        };
    }
}
