/*
 * Maps each graph value kind to a physical unit and a data category, and sorts the kinds into
 * named groups that callers can test membership against or iterate over. The unit table is a
 * static dictionary built once, when the class is first used. Its strain entries get their unit
 * from StrainGraphPhysicalUnit at that moment, which reads the computation settings and falls back
 * to non-dimensional if they can't be read. IsInMmUnits and GetValueQuantityDescription both index
 * that table directly, so HasUnit is the check to make first for a kind that may lack an entry.
 * As2D trims any group by removing every kind listed in the private CoordZTypes array, and a
 * second table translates legacy kinds to current ones by name.
 */
using System.Collections.Generic;
using System.Linq;
using EvraRen.Utilities;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Domain.DataTypes.GraphData
{
    /// <summary>
    /// Holds only static readonly fields, all set by the type initializer, so no member here
    /// depends on another being called first.
    /// </summary>
    public static class GraphDataValueTypeExtensions
    {
        /// <summary>
        /// Gives the unit for the settings-driven strain kinds: Percentage when the computation
        /// settings choose percentage strain values, NonDimensional for any other choice. The table
        /// initializer below calls it once for each strain entry, so the table keeps whatever the
        /// settings said when the class was first touched. Changing the setting afterwards does not
        /// change the units stored in the table.
        /// </summary>
        private static GraphPhysicalUnit StrainGraphPhysicalUnit
        {
            get
            {
                // Any exception thrown while fetching the settings or reading the chained
                // properties lands in the catch below, including a null reference anywhere along
                // the chain.
                try
                {
                    // Only the exact Percentage choice yields Percentage; every other
                    // StrainDataValueTypes value yields NonDimensional.
                    return SettingsLocator.Instance.GetSettings<ComputationSettings>().StrainValuesParameters.StrainDataValueTypes ==
                           StrainDataValueTypes.Percentage
                               ? GraphPhysicalUnit.Percentage
                               : GraphPhysicalUnit.NonDimensional;
                }
                catch
                {
                    // Returning a fallback instead of rethrowing keeps a failed settings read from
                    // aborting the table build, which runs inside the type initializer. The cost
                    // is that such a failure quietly fixes every settings-driven strain entry at
                    // NonDimensional.
                    return GraphPhysicalUnit.NonDimensional;
                }
            }
        }

        /// <summary>
        /// Tells whether a kind's unit is millimeter-based: plain millimeters, millimeters per
        /// second, per second squared, or squared millimeters. Strain kinds answer false whatever
        /// the strain setting, because their unit is Percentage or NonDimensional.
        /// </summary>
        public static bool IsInMmUnits(this GraphDataValueType type)
        {
            // The dictionary indexer throws KeyNotFoundException for a kind without a table entry,
            // such as one added to the enum but not to the table; call HasUnit first when that can
            // happen.
            var unit = ValueTypeToCategorizedUnit[type].Unit;
            // For example, VelocityRho maps to MillimeterPerSecond and returns true, while
            // VelocityPhiRadians maps to RadianPerSecond and returns false.
            return unit == GraphPhysicalUnit.Millimeter || unit == GraphPhysicalUnit.MillimeterPerSecond || unit == GraphPhysicalUnit.MillimeterPerSecondSquared || unit == GraphPhysicalUnit.MillimeterSquared;
        }

        /// <summary>
        /// Returns the text that the unit enum's GetDescription extension gives for the kind's
        /// unit. Kinds that share a unit therefore share the text, and the strain kinds' text
        /// follows whichever strain unit was fixed when the table was built.
        /// </summary>
        public static string GetValueQuantityDescription(this GraphDataValueType type)
        {
            // Follows the same lookup rule as IsInMmUnits: a kind missing from the table throws
            // instead of producing any description.
            return ValueTypeToCategorizedUnit[type].Unit.GetDescription();
        }

        /// <summary>
        /// Tells whether a kind has its unit in the table (the kinds that the grids compute do).
        /// </summary>
        public static bool HasUnit(this GraphDataValueType type) => ValueTypeToCategorizedUnit.ContainsKey(type);

        /// <summary>
        /// These are the kinds that As2D drops. They are the Z components of positions,
        /// displacements, lengths, length changes, velocities, accelerations and standard
        /// deviation, plus StrainE3, the xz, yz and zz strains, the Tresca and von Mises strains
        /// and the E3, Tresca and von Mises strain rates. Magnitudes such as Velocity, Acceleration
        /// and DisplacementEuclidean are not listed, so As2D keeps them. Being private, this array
        /// is reached only through As2D.
        /// </summary>
        private static readonly GraphDataValueType[] CoordZTypes =
        {
            GraphDataValueType.PositionZ, GraphDataValueType.DisplacementInZ, GraphDataValueType.LengthInZ,
            GraphDataValueType.LengthChangeInZ, GraphDataValueType.AccelerationZ, GraphDataValueType.VelocityZ, GraphDataValueType.StrainE3, GraphDataValueType.StrainExz, GraphDataValueType.StrainEyz,
            GraphDataValueType.StrainEzz, GraphDataValueType.TrescaStrain, GraphDataValueType.VonMisesStrain, GraphDataValueType.StrainE3Rate, GraphDataValueType.TrescaStrainRate, GraphDataValueType.VonMisesStrainRate,
            GraphDataValueType.StandardDeviationInZ
        };

        /// <summary>
        /// Every kind listed in any of the groups below has an entry in ValueTypeToCategorizedUnit,
        /// so IsInMmUnits and GetValueQuantityDescription succeed on any group member.
        /// </summary>
        public static readonly GraphDataValueType[] Positions = new[] {GraphDataValueType.PositionX, GraphDataValueType.PositionY, GraphDataValueType.PositionZ};
        /// <summary>
        /// Each polar group pairs one radial kind in millimeters with one angular kind in degrees
        /// and one in radians. PolarPositions, PolarDisplacements, PolarLengths, PolarLengthChanges
        /// and PolarWidths all have this shape, so IsInMmUnits is true only for their Rho member.
        /// </summary>
        public static readonly GraphDataValueType[] PolarPositions = new[] {GraphDataValueType.PositionRho, GraphDataValueType.PositionPhiDegrees, GraphDataValueType.PositionPhiRadians};
        /// <summary>
        /// Lists the Cartesian displacements with the Euclidean magnitude last; all are Relative in
        /// the table, and As2D keeps DisplacementInX, DisplacementInY and DisplacementEuclidean.
        /// </summary>
        public static readonly GraphDataValueType[] Displacements = new[] {GraphDataValueType.DisplacementInX, GraphDataValueType.DisplacementInY, GraphDataValueType.DisplacementInZ, GraphDataValueType.DisplacementEuclidean};
        public static readonly GraphDataValueType[] PolarDisplacements = new[] {GraphDataValueType.DisplacementInRho, GraphDataValueType.DisplacementInPhiDegrees, GraphDataValueType.DisplacementInPhiRadians};
        /// <summary>
        /// Unlike Positions and Displacements, this array puts the Euclidean kind first; code that
        /// picks members by index must follow each array's own order.
        /// </summary>
        public static readonly GraphDataValueType[] Lengths = new[] {GraphDataValueType.LengthEuclidean, GraphDataValueType.LengthInX, GraphDataValueType.LengthInY, GraphDataValueType.LengthInZ};
        public static readonly GraphDataValueType[] PolarLengths = new[] {GraphDataValueType.LengthInRho, GraphDataValueType.LengthInPhiDegrees, GraphDataValueType.LengthInPhiRadians};
        /// <summary>
        /// Holds only the three axis-aligned length changes. LengthChanges repeats them and adds
        /// the extension and true-strain kinds.
        /// </summary>
        public static readonly GraphDataValueType[] LengthAxisAlignedAbsoluteChanges = new[] {GraphDataValueType.LengthChangeInX, GraphDataValueType.LengthChangeInY, GraphDataValueType.LengthChangeInZ};
        /// <summary>
        /// Mixes units. LengthExtensionMm and the three axis changes are in millimeters, while
        /// LengthExtensionPercentage and TrueStrain are in Percentage and carry the Strain category
        /// flag, so no single unit holds for the group. As2D on this array drops only
        /// LengthChangeInZ.
        /// </summary>
        public static readonly GraphDataValueType[] LengthChanges = new[]
        {
            GraphDataValueType.LengthExtensionMm, GraphDataValueType.LengthChangeInX, GraphDataValueType.LengthChangeInY, GraphDataValueType.LengthChangeInZ,
            GraphDataValueType.LengthExtensionPercentage, GraphDataValueType.TrueStrain
        };
        public static readonly GraphDataValueType[] PolarLengthChanges = new[] {GraphDataValueType.LengthChangeInRho, GraphDataValueType.LengthChangeInPhiDegrees, GraphDataValueType.LengthChangeInPhiRadians};
        /// <summary>
        /// No width kind appears in CoordZTypes, so As2D leaves Widths, WidthChanges, PolarWidths
        /// and AllWidthTypes unchanged.
        /// </summary>
        public static readonly GraphDataValueType[] Widths = new[] {GraphDataValueType.WidthEuclidean, GraphDataValueType.WidthInX, GraphDataValueType.WidthInY};
        public static readonly GraphDataValueType[] WidthChanges = new[] {GraphDataValueType.WidthExtensionMm, GraphDataValueType.WidthExtensionPercentage};
        public static readonly GraphDataValueType[] PolarWidths = new[] {GraphDataValueType.WidthInRho, GraphDataValueType.WidthInPhiDegrees, GraphDataValueType.WidthInPhiRadians};
        /// <summary>
        /// The union of Widths, WidthChanges and PolarWidths in that order, plus PoissonRatio and
        /// PlasticStrainRatio, which are NonDimensional. A width kind added to one of the smaller
        /// groups must also be added here to appear in this group.
        /// </summary>
        public static readonly GraphDataValueType[] AllWidthTypes = new[]
        {
            GraphDataValueType.WidthEuclidean, GraphDataValueType.WidthInX, GraphDataValueType.WidthInY, GraphDataValueType.WidthExtensionMm,
            GraphDataValueType.WidthExtensionPercentage, GraphDataValueType.WidthInRho, GraphDataValueType.WidthInPhiDegrees, GraphDataValueType.WidthInPhiRadians,
            GraphDataValueType.PoissonRatio, GraphDataValueType.PlasticStrainRatio
        };

        /// <summary>
        /// These are exactly the eleven kinds whose table unit comes from StrainGraphPhysicalUnit,
        /// so their unit follows the strain setting read when the table was built. StrainE3Plastic,
        /// TrueStrain and ShearStrain are not included and have fixed units. As2D on this array
        /// leaves StrainE1, StrainE2, StrainExx, StrainExy and StrainEyy.
        /// </summary>
        public static readonly GraphDataValueType[] Strains = new[]
        {
            GraphDataValueType.StrainE1, GraphDataValueType.StrainE2, GraphDataValueType.StrainExx, GraphDataValueType.StrainExy,
            GraphDataValueType.StrainEyy, GraphDataValueType.StrainE3, GraphDataValueType.StrainExz, GraphDataValueType.StrainEyz,
            GraphDataValueType.StrainEzz, GraphDataValueType.TrescaStrain, GraphDataValueType.VonMisesStrain
        };

        /// <summary>
        /// A two-member subset of Strains holding E1 and E2, which As2D leaves intact.
        /// </summary>
        public static readonly GraphDataValueType[] FlcStrains = new[] {GraphDataValueType.StrainE1, GraphDataValueType.StrainE2};
        /// <summary>
        /// All five rates are in InverseSecond whatever the strain setting, unlike the strains
        /// themselves. As2D keeps only StrainE1Rate and StrainE2Rate.
        /// </summary>
        public static readonly GraphDataValueType[] StrainRates = new[] {GraphDataValueType.StrainE1Rate, GraphDataValueType.StrainE2Rate, GraphDataValueType.StrainE3Rate, GraphDataValueType.TrescaStrainRate, GraphDataValueType.VonMisesStrainRate};
        /// <summary>
        /// Velocities and Accelerations each list X, Y and Z, then the magnitude. As2D removes only
        /// the Z member, so for example Velocities becomes VelocityX, VelocityY, Velocity.
        /// </summary>
        public static readonly GraphDataValueType[] Velocities = new[] {GraphDataValueType.VelocityX, GraphDataValueType.VelocityY, GraphDataValueType.VelocityZ, GraphDataValueType.Velocity};
        public static readonly GraphDataValueType[] PolarVelocities = new[] {GraphDataValueType.VelocityRho, GraphDataValueType.VelocityPhiDegrees, GraphDataValueType.VelocityPhiRadians};
        public static readonly GraphDataValueType[] Accelerations = new[] {GraphDataValueType.AccelerationX, GraphDataValueType.AccelerationY, GraphDataValueType.AccelerationZ, GraphDataValueType.Acceleration};
        public static readonly GraphDataValueType[] PolarAccelerations = new[] {GraphDataValueType.AccelerationRho, GraphDataValueType.AccelerationPhiDegrees, GraphDataValueType.AccelerationPhiRadians};

        /// <summary>
        /// The concatenation of Velocities and Accelerations in the same order. A kind added to
        /// either of those arrays is not added here automatically.
        /// </summary>
        public static readonly GraphDataValueType[] TimeDerivatives = new[]
        {
            GraphDataValueType.VelocityX, GraphDataValueType.VelocityY, GraphDataValueType.VelocityZ, GraphDataValueType.Velocity,
            GraphDataValueType.AccelerationX, GraphDataValueType.AccelerationY, GraphDataValueType.AccelerationZ, GraphDataValueType.Acceleration
        };
        /// <summary>
        /// The concatenation of PolarVelocities and PolarAccelerations. The two Rho members are
        /// millimeter-based, so IsInMmUnits is true for them and false for the four angular
        /// members.
        /// </summary>
        public static readonly GraphDataValueType[] PolarTimeDerivatives = new[]
        {
            GraphDataValueType.VelocityRho, GraphDataValueType.VelocityPhiDegrees, GraphDataValueType.VelocityPhiRadians,
            GraphDataValueType.AccelerationRho, GraphDataValueType.AccelerationPhiDegrees, GraphDataValueType.AccelerationPhiRadians
        };

        /// <summary>
        /// Holds the E1, E2 and E3 strain kinds; As2D on this array leaves E1 and E2.
        /// </summary>
        public static readonly GraphDataValueType[] ValueTypesWithBidirectionalVectors = new[] {GraphDataValueType.StrainE1, GraphDataValueType.StrainE2, GraphDataValueType.StrainE3};
        /// <summary>
        /// Each angle-related pair lists the degree kind first and the radian kind second. In the
        /// table, the plain angles and the angles to the X axis are Absolute, while AngleChanges
        /// are Relative.
        /// </summary>
        public static readonly GraphDataValueType[] Angles = new[] {GraphDataValueType.AngleDegrees, GraphDataValueType.AngleRadians};
        public static readonly GraphDataValueType[] AnglesToXAxis = new[] {GraphDataValueType.AngleToXAxisDegrees, GraphDataValueType.AngleToXAxisRadians};
        public static readonly GraphDataValueType[] AngleChanges = new[] {GraphDataValueType.AngleChangeDegrees, GraphDataValueType.AngleChangeRadians};
        public static readonly GraphDataValueType[] AngularVelocities = new[] {GraphDataValueType.AngularVelocityDegrees, GraphDataValueType.AngularVelocityRadians};
        public static readonly GraphDataValueType[] AngularAccelerations = new[] {GraphDataValueType.AngularAccelerationDegrees, GraphDataValueType.AngularAccelerationRadians};

        /// <summary>
        /// Lists absolute curvature in degrees and radians, then the Relative curvature changes in
        /// the same two units. RadiusOfCurvature, in millimeters, has a table entry but is not in
        /// this group.
        /// </summary>
        public static readonly GraphDataValueType[] Curvatures = new[]
        {
            GraphDataValueType.CurvatureDegrees, GraphDataValueType.CurvatureRadians, GraphDataValueType.CurvatureChangeDegrees,
            GraphDataValueType.CurvatureChangeRadians
        };

        /// <summary>
        /// All seven are in MegaPascal. Stress, TrueStress, BiaxialTrueStress and TsaStress share
        /// that unit but are not in this group.
        /// </summary>
        public static readonly GraphDataValueType[] Stresses = new[]
        {
            GraphDataValueType.Stress1, GraphDataValueType.Stress2, GraphDataValueType.StressX,
            GraphDataValueType.StressY, GraphDataValueType.StressXy, GraphDataValueType.TrescaStress, GraphDataValueType.VonMisesStress
        };

        /// <summary>
        /// Mixes units: Thickness (Absolute) and ThicknessChange (Relative) are in millimeters,
        /// while ThicknessReduction is in Percentage.
        /// </summary>
        public static readonly GraphDataValueType[] Thicknesses = new[] {GraphDataValueType.Thickness, GraphDataValueType.ThicknessChange, GraphDataValueType.ThicknessReduction};
        public static readonly GraphDataValueType[] SpecialStresses = new[] {GraphDataValueType.BiaxialTrueStress};
        /// <summary>
        /// StrainE3Plastic is fixed at NonDimensional in the table instead of following the strain
        /// setting, which is why it sits apart from Strains.
        /// </summary>
        public static readonly GraphDataValueType[] SpecialStrains = new[] {GraphDataValueType.StrainE3Plastic};
        /// <summary>
        /// All four are in millimeters with the Relative category; As2D keeps the first three.
        /// </summary>
        public static readonly GraphDataValueType[] StandardDeviations = new[] {GraphDataValueType.StandardDeviation, GraphDataValueType.StandardDeviationInX, GraphDataValueType.StandardDeviationInY, GraphDataValueType.StandardDeviationInZ};
        /// <summary>
        /// Both are in degrees Celsius: the reading is Absolute and the change is Relative.
        /// </summary>
        public static readonly GraphDataValueType[] Temperatures = new[] {GraphDataValueType.TemperatureCelsius, GraphDataValueType.TemperatureChangeCelsius};
        /// <summary>
        /// TsaStrain is NonDimensional and TsaStress is in MegaPascal; neither appears in Strains
        /// or Stresses.
        /// </summary>
        public static readonly GraphDataValueType[] TsaData = new[] {GraphDataValueType.TsaStrain, GraphDataValueType.TsaStress};
        /// <summary>
        /// Degree and radian kinds alternate here: the difference angle first, then the start
        /// angle, then the end angle. Every one is Absolute in the table, the difference angle
        /// included.
        /// </summary>
        public static readonly GraphDataValueType[] Twist = new[]
        {
            GraphDataValueType.TwistDiffAngleDegree,GraphDataValueType.TwistDiffAngleRad,
            GraphDataValueType.StartTwistAngleDegree, GraphDataValueType.StartTwistAngleRad,
            GraphDataValueType.EndTwistAngleDegree, GraphDataValueType.EndTwistAngleRad
        };

        /// <summary>
        /// Returns a new array with every CoordZTypes kind removed. Except uses set semantics, so
        /// repeated input kinds also collapse into one, and a null array makes Except throw
        /// ArgumentNullException. For example, Positions.As2D() gives PositionX, PositionY.
        /// </summary>
        public static GraphDataValueType[] As2D(this GraphDataValueType[] graphDataTypes) => graphDataTypes.Except(CoordZTypes).ToArray();

        /// <summary>
        /// Stores the unit and category for each kind and is built once in the type initializer.
        /// Every entry goes through Add, so listing a kind twice throws during initialization and
        /// makes every member of this class unusable. Leaving a kind out makes IsInMmUnits and
        /// GetValueQuantityDescription throw for it and HasUnit return false. Plain positions,
        /// lengths, widths and angles are Absolute; displacements and millimeter or angle changes
        /// are Relative. Percentage-based changes, velocities, accelerations, strains, strain rates
        /// and stresses are None, and LengthExtensionPercentage and TrueStrain carry the Strain
        /// flag.
        /// </summary>
        internal static readonly Dictionary<GraphDataValueType, CategorizedGraphPhysicalUnit> ValueTypeToCategorizedUnit = new Dictionary<GraphDataValueType, CategorizedGraphPhysicalUnit>
        {
            // x y z
            { GraphDataValueType.PositionX, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.Millimeter, GraphDataCategoryType.Absolute) },
            { GraphDataValueType.PositionY, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.Millimeter, GraphDataCategoryType.Absolute) },
            { GraphDataValueType.PositionZ, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.Millimeter, GraphDataCategoryType.Absolute) },

            { GraphDataValueType.DisplacementEuclidean, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.Millimeter, GraphDataCategoryType.Relative) },
            { GraphDataValueType.DisplacementInX, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.Millimeter, GraphDataCategoryType.Relative) },
            { GraphDataValueType.DisplacementInY, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.Millimeter, GraphDataCategoryType.Relative) },
            { GraphDataValueType.DisplacementInZ, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.Millimeter, GraphDataCategoryType.Relative) },

            { GraphDataValueType.LengthEuclidean, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.Millimeter, GraphDataCategoryType.Absolute) },
            { GraphDataValueType.LengthInX, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.Millimeter, GraphDataCategoryType.Absolute) },
            { GraphDataValueType.LengthInY, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.Millimeter, GraphDataCategoryType.Absolute) },
            { GraphDataValueType.LengthInZ, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.Millimeter, GraphDataCategoryType.Absolute) },

            { GraphDataValueType.LengthExtensionMm, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.Millimeter, GraphDataCategoryType.Relative) },
            { GraphDataValueType.LengthExtensionPercentage, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.Percentage, GraphDataCategoryType.None | GraphDataCategoryType.Strain) },

            { GraphDataValueType.LengthChangeInX, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.Millimeter, GraphDataCategoryType.Relative) },
            { GraphDataValueType.LengthChangeInY, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.Millimeter, GraphDataCategoryType.Relative) },
            { GraphDataValueType.LengthChangeInZ, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.Millimeter, GraphDataCategoryType.Relative) },

            { GraphDataValueType.WidthEuclidean, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.Millimeter, GraphDataCategoryType.Absolute) },
            { GraphDataValueType.WidthInX, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.Millimeter, GraphDataCategoryType.Absolute) },
            { GraphDataValueType.WidthInY, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.Millimeter, GraphDataCategoryType.Absolute) },

            { GraphDataValueType.WidthExtensionMm, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.Millimeter, GraphDataCategoryType.Relative) },
            { GraphDataValueType.WidthExtensionPercentage, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.Percentage, GraphDataCategoryType.None) },

            // strains
            { GraphDataValueType.StrainE1, new CategorizedGraphPhysicalUnit(StrainGraphPhysicalUnit, GraphDataCategoryType.None) },
            { GraphDataValueType.StrainE2, new CategorizedGraphPhysicalUnit(StrainGraphPhysicalUnit, GraphDataCategoryType.None) },
            { GraphDataValueType.StrainE3, new CategorizedGraphPhysicalUnit(StrainGraphPhysicalUnit, GraphDataCategoryType.None) },

            { GraphDataValueType.StrainExx, new CategorizedGraphPhysicalUnit(StrainGraphPhysicalUnit, GraphDataCategoryType.None) },
            { GraphDataValueType.StrainEyy, new CategorizedGraphPhysicalUnit(StrainGraphPhysicalUnit, GraphDataCategoryType.None) },
            { GraphDataValueType.StrainExy, new CategorizedGraphPhysicalUnit(StrainGraphPhysicalUnit, GraphDataCategoryType.None) },

            { GraphDataValueType.StrainExz, new CategorizedGraphPhysicalUnit(StrainGraphPhysicalUnit, GraphDataCategoryType.None) },
            { GraphDataValueType.StrainEyz, new CategorizedGraphPhysicalUnit(StrainGraphPhysicalUnit, GraphDataCategoryType.None) },
            { GraphDataValueType.StrainEzz, new CategorizedGraphPhysicalUnit(StrainGraphPhysicalUnit, GraphDataCategoryType.None) },

            { GraphDataValueType.StrainE3Plastic, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.NonDimensional, GraphDataCategoryType.None) },

            { GraphDataValueType.PoissonRatio, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.NonDimensional, GraphDataCategoryType.None) },
            { GraphDataValueType.PoissonRatioXy, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.NonDimensional, GraphDataCategoryType.None) },
            { GraphDataValueType.PoissonRatioYx, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.NonDimensional, GraphDataCategoryType.None) },

            { GraphDataValueType.VelocityX, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.MillimeterPerSecond, GraphDataCategoryType.None) },
            { GraphDataValueType.VelocityY, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.MillimeterPerSecond, GraphDataCategoryType.None) },
            { GraphDataValueType.VelocityZ, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.MillimeterPerSecond, GraphDataCategoryType.None) },
            { GraphDataValueType.Velocity, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.MillimeterPerSecond, GraphDataCategoryType.None) },

            { GraphDataValueType.AccelerationX, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.MillimeterPerSecondSquared, GraphDataCategoryType.None) },
            { GraphDataValueType.AccelerationY, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.MillimeterPerSecondSquared, GraphDataCategoryType.None) },
            { GraphDataValueType.AccelerationZ, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.MillimeterPerSecondSquared, GraphDataCategoryType.None) },
            { GraphDataValueType.Acceleration, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.MillimeterPerSecondSquared, GraphDataCategoryType.None) },

            { GraphDataValueType.Force, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.Newton, GraphDataCategoryType.None) },
            { GraphDataValueType.Stress, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.MegaPascal, GraphDataCategoryType.None) },
            { GraphDataValueType.TrueStress, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.MegaPascal, GraphDataCategoryType.None) },
            { GraphDataValueType.TrueStrain, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.Percentage, GraphDataCategoryType.Strain) },

            { GraphDataValueType.MaximumDeflection, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.Millimeter, GraphDataCategoryType.Relative) },

            { GraphDataValueType.AngleToXAxisDegrees, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.Degree, GraphDataCategoryType.Absolute) },
            { GraphDataValueType.AngleToXAxisRadians, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.Radian, GraphDataCategoryType.Absolute) },
            { GraphDataValueType.AngleChangeDegrees, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.Degree, GraphDataCategoryType.Relative) },
            { GraphDataValueType.AngleChangeRadians, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.Radian, GraphDataCategoryType.Relative) },

            { GraphDataValueType.AngularVelocityDegrees, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.DegreePerSecond, GraphDataCategoryType.None) },
            { GraphDataValueType.AngularVelocityRadians, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.RadianPerSecond, GraphDataCategoryType.None) },
            { GraphDataValueType.AngularAccelerationDegrees, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.DegreePerSecondSquared, GraphDataCategoryType.None) },
            { GraphDataValueType.AngularAccelerationRadians, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.RadianPerSecondSquared, GraphDataCategoryType.None) },

            { GraphDataValueType.CurvatureDegrees, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.Degree, GraphDataCategoryType.Absolute) },
            { GraphDataValueType.CurvatureRadians, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.Radian, GraphDataCategoryType.Absolute) },
            { GraphDataValueType.CurvatureChangeDegrees, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.Degree, GraphDataCategoryType.Relative) },
            { GraphDataValueType.CurvatureChangeRadians, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.Radian, GraphDataCategoryType.Relative) },

            { GraphDataValueType.Stress1, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.MegaPascal, GraphDataCategoryType.None) },
            { GraphDataValueType.Stress2, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.MegaPascal, GraphDataCategoryType.None) },
            { GraphDataValueType.StressX, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.MegaPascal, GraphDataCategoryType.None) },
            { GraphDataValueType.StressY, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.MegaPascal, GraphDataCategoryType.None) },
            { GraphDataValueType.StressXy, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.MegaPascal, GraphDataCategoryType.None) },

            { GraphDataValueType.PositionRho, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.Millimeter, GraphDataCategoryType.Absolute) },
            { GraphDataValueType.PositionPhiDegrees, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.Degree, GraphDataCategoryType.Absolute) },
            { GraphDataValueType.PositionPhiRadians, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.Radian, GraphDataCategoryType.Absolute) },

            { GraphDataValueType.DisplacementInRho, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.Millimeter, GraphDataCategoryType.Relative) },
            { GraphDataValueType.DisplacementInPhiDegrees, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.Degree, GraphDataCategoryType.Relative) },
            { GraphDataValueType.DisplacementInPhiRadians, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.Radian, GraphDataCategoryType.Relative) },

            { GraphDataValueType.LengthInRho, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.Millimeter, GraphDataCategoryType.Absolute) },
            { GraphDataValueType.LengthInPhiDegrees, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.Degree, GraphDataCategoryType.Absolute) },
            { GraphDataValueType.LengthInPhiRadians, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.Radian, GraphDataCategoryType.Absolute) },

            { GraphDataValueType.LengthChangeInRho, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.Millimeter, GraphDataCategoryType.Relative) },
            { GraphDataValueType.LengthChangeInPhiDegrees, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.Degree, GraphDataCategoryType.Relative) },
            { GraphDataValueType.LengthChangeInPhiRadians, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.Radian, GraphDataCategoryType.Relative) },

            { GraphDataValueType.WidthInRho, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.Millimeter, GraphDataCategoryType.Absolute) },
            { GraphDataValueType.WidthInPhiDegrees, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.Degree, GraphDataCategoryType.Absolute) },
            { GraphDataValueType.WidthInPhiRadians, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.Radian, GraphDataCategoryType.Absolute) },

            { GraphDataValueType.VelocityRho, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.MillimeterPerSecond, GraphDataCategoryType.None) },
            { GraphDataValueType.VelocityPhiDegrees, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.DegreePerSecond, GraphDataCategoryType.None) },
            { GraphDataValueType.VelocityPhiRadians, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.RadianPerSecond, GraphDataCategoryType.None) },

            { GraphDataValueType.AccelerationRho, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.MillimeterPerSecondSquared, GraphDataCategoryType.None) },
            { GraphDataValueType.AccelerationPhiDegrees, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.DegreePerSecondSquared, GraphDataCategoryType.None) },
            { GraphDataValueType.AccelerationPhiRadians, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.RadianPerSecondSquared, GraphDataCategoryType.None) },
            { GraphDataValueType.TrescaStress, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.MegaPascal, GraphDataCategoryType.None) },
            { GraphDataValueType.VonMisesStress, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.MegaPascal, GraphDataCategoryType.None) },
            { GraphDataValueType.BiaxialTrueStress, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.MegaPascal, GraphDataCategoryType.None) },
            { GraphDataValueType.TemperatureCelsius, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.DegreeCelsius, GraphDataCategoryType.Absolute) },
            { GraphDataValueType.DistanceFromStartPoint, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.Millimeter, GraphDataCategoryType.Absolute) },
            { GraphDataValueType.DistanceFromEndPoint, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.Millimeter, GraphDataCategoryType.Absolute) },
            { GraphDataValueType.PlasticStrainRatio, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.NonDimensional, GraphDataCategoryType.None) },
            { GraphDataValueType.AngleDegrees, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.Degree, GraphDataCategoryType.Absolute) },
            { GraphDataValueType.AngleRadians, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.Radian, GraphDataCategoryType.Absolute) },
            { GraphDataValueType.ShearStrain, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.Percentage, GraphDataCategoryType.None) },
            { GraphDataValueType.Thickness, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.Millimeter, GraphDataCategoryType.Absolute) },
            { GraphDataValueType.ThicknessChange, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.Millimeter, GraphDataCategoryType.Relative) },
            { GraphDataValueType.ThicknessReduction, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.Percentage, GraphDataCategoryType.None) },
            { GraphDataValueType.TrescaStrain, new CategorizedGraphPhysicalUnit(StrainGraphPhysicalUnit, GraphDataCategoryType.None) },
            { GraphDataValueType.VonMisesStrain, new CategorizedGraphPhysicalUnit(StrainGraphPhysicalUnit, GraphDataCategoryType.None) },
            { GraphDataValueType.RadiusOfCurvature, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.Millimeter, GraphDataCategoryType.Absolute) },
            { GraphDataValueType.TemperatureChangeCelsius, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.DegreeCelsius, GraphDataCategoryType.Relative) },
            { GraphDataValueType.TsaStrain, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.NonDimensional, GraphDataCategoryType.None) },
            { GraphDataValueType.StrainE1Rate, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.InverseSecond, GraphDataCategoryType.None) },
            { GraphDataValueType.StrainE2Rate, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.InverseSecond, GraphDataCategoryType.None) },
            { GraphDataValueType.StrainE3Rate, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.InverseSecond, GraphDataCategoryType.None) },

            { GraphDataValueType.TrescaStrainRate, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.InverseSecond, GraphDataCategoryType.None) },
            { GraphDataValueType.VonMisesStrainRate, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.InverseSecond, GraphDataCategoryType.None) },

            { GraphDataValueType.StandardDeviation, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.Millimeter, GraphDataCategoryType.Relative) },
            { GraphDataValueType.StandardDeviationInX, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.Millimeter, GraphDataCategoryType.Relative) },
            { GraphDataValueType.StandardDeviationInY, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.Millimeter, GraphDataCategoryType.Relative) },
            { GraphDataValueType.StandardDeviationInZ, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.Millimeter, GraphDataCategoryType.Relative) },
            { GraphDataValueType.TsaStress, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.MegaPascal, GraphDataCategoryType.None) },

            { GraphDataValueType.StartTwistAngleDegree, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.Degree, GraphDataCategoryType.Absolute) },
            { GraphDataValueType.EndTwistAngleDegree, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.Degree, GraphDataCategoryType.Absolute) },
            { GraphDataValueType.StartTwistAngleRad, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.Radian, GraphDataCategoryType.Absolute) },
            { GraphDataValueType.EndTwistAngleRad, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.Radian, GraphDataCategoryType.Absolute) },
            { GraphDataValueType.TwistDiffAngleDegree, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.Degree, GraphDataCategoryType.Absolute) },
            { GraphDataValueType.TwistDiffAngleRad, new CategorizedGraphPhysicalUnit(GraphPhysicalUnit.Radian, GraphDataCategoryType.Absolute) },
        };

        /// <summary>
        /// Translates each legacy kind to the current kind of the same name. Only position,
        /// displacement, length, width, strain, Poisson ratio, velocity, acceleration, force,
        /// stress, true stress, true strain and maximum deflection kinds have entries, so a legacy
        /// kind outside these has no translation here. Like the unit table, it is filled with Add
        /// in the type initializer, so a repeated legacy key breaks the whole class.
        /// </summary>
        internal static readonly Dictionary<LegacyGraphDataValueType, GraphDataValueType> LegacyGraphDataValueTypeUpdate = new Dictionary<LegacyGraphDataValueType, GraphDataValueType>
        {
            { LegacyGraphDataValueType.PositionX, GraphDataValueType.PositionX },
            { LegacyGraphDataValueType.PositionY, GraphDataValueType.PositionY },
            { LegacyGraphDataValueType.PositionZ, GraphDataValueType.PositionZ },

            { LegacyGraphDataValueType.DisplacementEuclidean, GraphDataValueType.DisplacementEuclidean },
            { LegacyGraphDataValueType.DisplacementInX, GraphDataValueType.DisplacementInX },
            { LegacyGraphDataValueType.DisplacementInY, GraphDataValueType.DisplacementInY },
            { LegacyGraphDataValueType.DisplacementInZ, GraphDataValueType.DisplacementInZ },

            { LegacyGraphDataValueType.LengthEuclidean, GraphDataValueType.LengthEuclidean },
            { LegacyGraphDataValueType.LengthInX, GraphDataValueType.LengthInX },
            { LegacyGraphDataValueType.LengthInY, GraphDataValueType.LengthInY },
            { LegacyGraphDataValueType.LengthInZ, GraphDataValueType.LengthInZ },

            { LegacyGraphDataValueType.LengthExtensionMm, GraphDataValueType.LengthExtensionMm },
            { LegacyGraphDataValueType.LengthExtensionPercentage, GraphDataValueType.LengthExtensionPercentage },

            { LegacyGraphDataValueType.LengthChangeInX, GraphDataValueType.LengthChangeInX },
            { LegacyGraphDataValueType.LengthChangeInY, GraphDataValueType.LengthChangeInY },
            { LegacyGraphDataValueType.LengthChangeInZ, GraphDataValueType.LengthChangeInZ },

            { LegacyGraphDataValueType.WidthEuclidean, GraphDataValueType.WidthEuclidean },
            { LegacyGraphDataValueType.WidthInX, GraphDataValueType.WidthInX },
            { LegacyGraphDataValueType.WidthInY, GraphDataValueType.WidthInY },

            { LegacyGraphDataValueType.WidthExtensionMm, GraphDataValueType.WidthExtensionMm },
            { LegacyGraphDataValueType.WidthExtensionPercentage, GraphDataValueType.WidthExtensionPercentage },

            { LegacyGraphDataValueType.StrainE1, GraphDataValueType.StrainE1 },
            { LegacyGraphDataValueType.StrainE2, GraphDataValueType.StrainE2 },
            { LegacyGraphDataValueType.StrainE3, GraphDataValueType.StrainE3 },

            { LegacyGraphDataValueType.StrainExx, GraphDataValueType.StrainExx },
            { LegacyGraphDataValueType.StrainEyy, GraphDataValueType.StrainEyy },
            { LegacyGraphDataValueType.StrainExy, GraphDataValueType.StrainExy },

            { LegacyGraphDataValueType.StrainExz, GraphDataValueType.StrainExz },
            { LegacyGraphDataValueType.StrainEyz, GraphDataValueType.StrainEyz },
            { LegacyGraphDataValueType.StrainEzz, GraphDataValueType.StrainEzz },

            { LegacyGraphDataValueType.PoissonRatio, GraphDataValueType.PoissonRatio },
            { LegacyGraphDataValueType.PoissonRatioXy, GraphDataValueType.PoissonRatioXy },
            { LegacyGraphDataValueType.PoissonRatioYx, GraphDataValueType.PoissonRatioYx },

            { LegacyGraphDataValueType.VelocityX, GraphDataValueType.VelocityX },
            { LegacyGraphDataValueType.VelocityY, GraphDataValueType.VelocityY },
            { LegacyGraphDataValueType.VelocityZ, GraphDataValueType.VelocityZ },
            { LegacyGraphDataValueType.Velocity, GraphDataValueType.Velocity },

            { LegacyGraphDataValueType.AccelerationX, GraphDataValueType.AccelerationX },
            { LegacyGraphDataValueType.AccelerationY, GraphDataValueType.AccelerationY },
            { LegacyGraphDataValueType.AccelerationZ, GraphDataValueType.AccelerationZ },
            { LegacyGraphDataValueType.Acceleration, GraphDataValueType.Acceleration },

            { LegacyGraphDataValueType.Force, GraphDataValueType.Force },
            { LegacyGraphDataValueType.Stress, GraphDataValueType.Stress },
            { LegacyGraphDataValueType.TrueStress, GraphDataValueType.TrueStress },
            { LegacyGraphDataValueType.TrueStrain, GraphDataValueType.TrueStrain },
            { LegacyGraphDataValueType.MaximumDeflection, GraphDataValueType.MaximumDeflection },
        };
    }
}
