/*
 * Message terminator choices, each described by its hex escape and control-character name.
 */
using EvraRen.Utilities;
using System.ComponentModel;

namespace EvraRen.Domain.Testers
{
	[TypeConverter(typeof(DescriptionEnumConverter))]
	public enum MessageDelimiterType
	{
		[Description("\\x04 (EOT)")]
		EOT,

		[Description("\\x0D (CR)")]
		CR,

		[Description("\\x0A (LF)")]
		LF,

		[Description("\\x0D \\x0A (CR LF)")]
		CRLF,

		/// <summary>
		/// LFCR is LF followed by CR, the reverse order of CRLF.
		/// </summary>
		[Description("\\x0A \\x0D (LF+CR)")]
		LFCR,

		[Description("\\x1E (RS)")]
		RS
	}
}
