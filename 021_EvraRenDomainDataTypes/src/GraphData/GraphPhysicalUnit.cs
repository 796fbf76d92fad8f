/*
 * Lists physical units for graph values, each with an EnumMember code that DataContract
 * serialization writes in place of its name. Every member except the last three also carries a
 * Description holding a bracketed unit label. DescriptionEnumConverter is attached as the type's
 * TypeConverter.
 */
using System.ComponentModel;
using System.Runtime.Serialization;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.GraphData
{
	[DataContract(Name = "GPU")]
	[TypeConverter(typeof(DescriptionEnumConverter))]
	public enum GraphPhysicalUnit
	{
		#region Common for all Types...

		/// <summary>
		/// NonDimensional is declared first with no initializer, so it is 0, which is what
		/// default(GraphPhysicalUnit) and an unset field hold. Each later member is one more, so
		/// Millimeter is 1.
		/// </summary>
		[Description("[-]")]
		[EnumMember(Value = "ND")]
		NonDimensional,

		[Description("[mm]")]
		[EnumMember(Value = "mm")]
		Millimeter,

		[Description("[mm²]")]
		[EnumMember(Value = "MS")]
		MillimeterSquared,

		[Description("[mm/s]")]
		[EnumMember(Value = "MPS")]
		MillimeterPerSecond,

		[Description("[mm/s²]")]
		[EnumMember(Value = "MPSS")]
		MillimeterPerSecondSquared,

		[Description("[%]")]
		[EnumMember(Value = "P")]
		Percentage,

		[Description("[MPa]")]
		[EnumMember(Value = "MPa")]
		MegaPascal,

		[Description("[N]")]
		[EnumMember(Value = "N")]
		Newton,

		[Description("[s]")]
		[EnumMember(Value = "s")]
		Second,

		[Description("[Hz]")]
		[EnumMember(Value = "Hz")]
		Hertz,

		[Description("[°]")]
		[EnumMember(Value = "deg")]
		Degree,

		[Description("[rad]")]
		[EnumMember(Value = "rad")]
		Radian,

		[Description("[°/s]")]
		[EnumMember(Value = "DPS")]
		DegreePerSecond,

		[Description("[rad/s]")]
		[EnumMember(Value = "RPS")]
		RadianPerSecond,

		[Description("[°/s²]")]
		[EnumMember(Value = "DPSS")]
		DegreePerSecondSquared,

		[Description("[rad/s²]")]
		[EnumMember(Value = "RPSS")]
		RadianPerSecondSquared,

		#endregion Common for all Types...

		#region Type1001

		[Description("[°C]")]
		[EnumMember(Value = "DC")]
		DegreeCelsius,

		#endregion Type1001

		#region Type1004

		[Description("[-/s]")]
		[EnumMember(Value = "IS")]
		InverseSecond,

		#endregion Type1004
		/// <summary>
		/// These three have no Description, so no unit label is attached to them.
		/// </summary>
		[EnumMember(Value = "A")] Arbitrary,
		[EnumMember(Value = "G")] G,
		[EnumMember(Value = "Z")] Z,
	}
}
