/*
 * Selects the input connector; the converter shows each Description text, not the member name.
 */
using EvraRen.Utilities;
using System.ComponentModel;

namespace EvraRen.Domain.Cameras.CameraTypes {

	[TypeConverter(typeof(DescriptionEnumConverter))]
	public enum ClInputConnectorType {
		[Description("Camera Link (CC1)")]
		CameraLink,
		[Description("Power/IO connector (No. 2 pin, SP4)")]
		PowerIoConnector
	}
}
