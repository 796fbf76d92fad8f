/*
 * Picks the unit a shutter time is shown in. The converter turns each member into its localized
 * text.
 */
using EvraRen.Utilities;
using System.ComponentModel;

namespace EvraRen.Domain.Cameras.CameraTypes {
	[TypeConverter(typeof(DescriptionEnumConverter))]
	public enum CameraShutterDisplayUnit {
		[LocalizedDescription("shutterDisplayUnitMilliseconds")]
		Milliseconds,
		[LocalizedDescription("shutterDisplayUnitMicroseconds")]
		Microseconds
	}
}
