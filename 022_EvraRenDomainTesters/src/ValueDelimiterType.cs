/*
 * Value separator choices. The three punctuation marks use literal descriptions, while Tab and
 * Space use localized ones.
 */
using EvraRen.Utilities;
using System.ComponentModel;

namespace EvraRen.Domain.Testers
{
	[TypeConverter(typeof(DescriptionEnumConverter))]
	public enum ValueDelimiterType
	{
		[Description(";")]
		Semicolon,

		[Description(",")]
		Comma,

		[Description(":")]
		Colon,

		[LocalizedDescription("tab")]
		Tab,

		[LocalizedDescription("space")]
		Space
	}
}
