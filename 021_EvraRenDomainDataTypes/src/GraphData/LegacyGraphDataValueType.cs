/*
 * Defines graph data value kinds as bit flags over a 64-bit long, so several kinds can be selected
 * in one value by OR-ing them together. Each of the 46 named members holds a distinct single bit,
 * running without gaps from 0x01 (bit 0) to 0x200000000000 (bit 45), and None is the empty set.
 * The data contract name GDV and the short EnumMember codes set the serialized form. Each
 * LocalizedDescription key names an entry in the DataTypes resources.
 */
using System;
using System.Runtime.Serialization;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.GraphData
{
    [Flags]
    [DataContract(Name = "GDV")]
    public enum LegacyGraphDataValueType : long
    {
        /// <summary>
        /// Zero means no kind is selected; it carries no EnumMember attribute, unlike every other
        /// member, so it is not one of the contract's named values.
        /// </summary>
        None                        = 0x0,

        /// <summary>
        /// Serialized as its code, not its member name; for a combined value DataContractSerializer
        /// writes the codes of the set bits separated by spaces, e.g. PositionX | PositionY = 0x03
        /// becomes "PX PY". Renaming a code or moving a bit changes what is written and what stored
        /// data reads back as.
        /// </summary>
        [EnumMember(Value="PX")]
        [LocalizedDescription(ResourceType.DataTypes, "positionX")]
        PositionX                    = 0x01,
        [EnumMember(Value="PY")]
        [LocalizedDescription(ResourceType.DataTypes, "positionY")]
        PositionY                    = 0x02,
        [EnumMember(Value="PZ")]
        [LocalizedDescription(ResourceType.DataTypes, "positionZ")]
        PositionZ                    = 0x04,

        /// <summary>
        /// The displacement group takes bits 3 to 6; DisplacementInZ is 0x40 = 1 &lt;&lt; 6.
        /// </summary>
        [EnumMember(Value="DE")]
        [LocalizedDescription(ResourceType.DataTypes, "displacementEuclidean")]
        DisplacementEuclidean        = 0x08,
        [EnumMember(Value="DX")]
        [LocalizedDescription(ResourceType.DataTypes, "displacementInX")]
        DisplacementInX              = 0x10,
        [EnumMember(Value="DY")]
        [LocalizedDescription(ResourceType.DataTypes, "displacementInY")]
        DisplacementInY              = 0x20,
        [EnumMember(Value="DZ")]
        [LocalizedDescription(ResourceType.DataTypes, "displacementInZ")]
        DisplacementInZ              = 0x40,

        /// <summary>
        /// The length group takes bits 7 to 12, 0x80 through 0x1000.
        /// </summary>
        [EnumMember(Value="LE")]
        [LocalizedDescription(ResourceType.DataTypes, "lengthEuclidean")]
        LengthEuclidean              = 0x80,
        [EnumMember(Value="LX")]
        [LocalizedDescription(ResourceType.DataTypes, "lengthInX")]
        LengthInX                    = 0x100,
        [EnumMember(Value="LY")]
        [LocalizedDescription(ResourceType.DataTypes, "lengthInY")]
        LengthInY                    = 0x200,
        [EnumMember(Value="LZ")]
        [LocalizedDescription(ResourceType.DataTypes, "lengthInZ")]
        LengthInZ                    = 0x400,
        /// <summary>
        /// LengthExtensionMm and LengthExtensionPercentage share the description key
        /// lengthExtension; only their codes LA and LR and their bits tell them apart.
        /// </summary>
        [EnumMember(Value="LA")]
        [LocalizedDescription(ResourceType.DataTypes, "lengthExtension")]
        LengthExtensionMm            = 0x800,
        [EnumMember(Value="LR")]
        [LocalizedDescription(ResourceType.DataTypes, "lengthExtension")]
        LengthExtensionPercentage    = 0x1000,

        /// <summary>
        /// Codes here have three letters; the serializer matches whole codes, so LCX stays distinct
        /// from LX.
        /// </summary>
        [EnumMember(Value="LCX")]
        [LocalizedDescription(ResourceType.DataTypes, "lengthChangeInX")]
        LengthChangeInX              = 0x2000,
        [EnumMember(Value="LCY")]
        [LocalizedDescription(ResourceType.DataTypes, "lengthChangeInY")]
        LengthChangeInY              = 0x4000,
        [EnumMember(Value="LCZ")]
        [LocalizedDescription(ResourceType.DataTypes, "lengthChangeInZ")]
        LengthChangeInZ              = 0x8000,

        [EnumMember(Value="WE")]
        [LocalizedDescription(ResourceType.DataTypes, "widthEuclidean")]
        WidthEuclidean               = 0x10000,
        [EnumMember(Value="WX")]
        [LocalizedDescription(ResourceType.DataTypes, "widthInX")]
        WidthInX                     = 0x20000,
        [EnumMember(Value="WY")]
        [LocalizedDescription(ResourceType.DataTypes, "widthInY")]
        WidthInY                     = 0x40000,
        /// <summary>
        /// Same pattern as the length extensions: WidthExtensionMm and WidthExtensionPercentage
        /// share widthExtension and differ by code, WA versus WR.
        /// </summary>
        [EnumMember(Value="WA")]
        [LocalizedDescription(ResourceType.DataTypes, "widthExtension")]
        WidthExtensionMm             = 0x80000,
        [EnumMember(Value="WR")]
        [LocalizedDescription(ResourceType.DataTypes, "widthExtension")]
        WidthExtensionPercentage     = 0x100000,

        // Strains
        [EnumMember(Value="T1")] // 'T' is for Tensor, finished as 'T1' to avoid conversions

        [LocalizedDescription(ResourceType.DataTypes, "strainE1")]
        StrainE1                     = 0x200000,
        [EnumMember(Value="T2")]
        [LocalizedDescription(ResourceType.DataTypes, "strainE2")]
        StrainE2                     = 0x400000,
        [EnumMember(Value="T3")]
        [LocalizedDescription(ResourceType.DataTypes, "strainE3")]
        StrainE3                     = 0x800000,
        /// <summary>
        /// The tensor components after the principal strains take bits 24 to 29 (0x1000000 to
        /// 0x20000000).
        /// </summary>
        [EnumMember(Value="TXX")]
        [LocalizedDescription(ResourceType.DataTypes, "strainEXX")]
        StrainExx                    = 0x1000000,
        [EnumMember(Value="TYY")]
        [LocalizedDescription(ResourceType.DataTypes, "strainEYY")]
        StrainEyy                    = 0x2000000,
        [EnumMember(Value="TZZ")]
        [LocalizedDescription(ResourceType.DataTypes, "strainEZZ")]
        StrainEzz                    = 0x4000000,
        [EnumMember(Value="TXY")]
        [LocalizedDescription(ResourceType.DataTypes, "strainEXY")]
        StrainExy                    = 0x8000000,
        [EnumMember(Value="TXZ")]
        [LocalizedDescription(ResourceType.DataTypes, "strainEXZ")]
        StrainExz                    = 0x10000000,
        [EnumMember(Value="TYZ")]
        [LocalizedDescription(ResourceType.DataTypes, "strainEYZ")]
        StrainEyz                    = 0x20000000,

        // Poisson ratios
        [EnumMember(Value="PR")]
        [LocalizedDescription(ResourceType.DataTypes, "poissonRatio")]
        PoissonRatio                 = 0x40000000,
        /// <summary>
        /// 0x80000000 is 2^31, one past int.MaxValue, which is why the enum is based on long; an
        /// int-based enum could not hold this member or any later one.
        /// </summary>
        [EnumMember(Value="PXY")]
        [LocalizedDescription(ResourceType.DataTypes, "poissonRatioXY")]
        PoissonRatioXy               = 0x80000000,
        /// <summary>
        /// Bit 32; the codes PYX and PXY differ only in letter order, and PX is a different member
        /// (PositionX).
        /// </summary>
        [EnumMember(Value="PYX")]
        [LocalizedDescription(ResourceType.DataTypes, "poissonRatioYX")]
        PoissonRatioYx               = 0x100000000,

        // Velocities
        [EnumMember(Value="V")]
        [LocalizedDescription(ResourceType.DataTypes, "velocity")]
        Velocity                     = 0x200000000,
        [EnumMember(Value="VX")]
        [LocalizedDescription(ResourceType.DataTypes, "velocityX")]
        VelocityX                    = 0x400000000,
        [EnumMember(Value="VY")]
        [LocalizedDescription(ResourceType.DataTypes, "velocityY")]
        VelocityY                    = 0x800000000,
        [EnumMember(Value="VZ")]
        [LocalizedDescription(ResourceType.DataTypes, "velocityZ")]
        VelocityZ                    = 0x1000000000,

        // Accelerations
        [EnumMember(Value="A")]
        [LocalizedDescription(ResourceType.DataTypes, "acceleration")]
        Acceleration                 = 0x2000000000,
        [EnumMember(Value="AX")]
        [LocalizedDescription(ResourceType.DataTypes, "accelerationX")]
        AccelerationX                = 0x4000000000,
        [EnumMember(Value="AY")]
        [LocalizedDescription(ResourceType.DataTypes, "accelerationY")]
        AccelerationY                = 0x8000000000,
        [EnumMember(Value="AZ")]
        [LocalizedDescription(ResourceType.DataTypes, "accelerationZ")]
        AccelerationZ                = 0x10000000000,

        [EnumMember(Value="S")]
        [LocalizedDescription(ResourceType.DataTypes, "stress")]
        Stress                       = 0x20000000000,
        /// <summary>
        /// TSn and TSs differ only in their last letter; both must stay exactly as written to match
        /// stored data.
        /// </summary>
        [EnumMember(Value="TSn")]
        [LocalizedDescription(ResourceType.DataTypes, "trueStrain")]
        TrueStrain                   = 0x40000000000,
        [EnumMember(Value="TSs")]
        [LocalizedDescription(ResourceType.DataTypes, "trueStress")]
        TrueStress                   = 0x80000000000,

        [EnumMember(Value="F")]
        [LocalizedDescription(ResourceType.DataTypes, "force")]
        Force                        = 0x100000000000,
        /// <summary>
        /// MaximumDeflection holds the highest bit, 0x200000000000 = 2^45; a new member would take
        /// 0x400000000000 to keep the single-bit rule.
        /// </summary>
        [EnumMember(Value="MD")]
        [LocalizedDescription(ResourceType.DataTypes, "maximumDeflection")]
        MaximumDeflection            = 0x200000000000,
    }
}
