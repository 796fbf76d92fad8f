/*
 * Bit flags choosing which device back ends are active. Each member holds one bit, so several back
 * ends can be combined into a single value. Members with LocalizedDescription carry a resource key
 * for their displayed name. None, Null and the two fake members carry no key.
 */
using EvraRen.Utilities;
using System;

namespace EvraRen.Domain.Cameras.CameraTypes {
	[Flags]
	public enum ActiveCameraDeviceBrandType {
        None = 0,
        /// <summary>
        /// Null takes bit 0 and is a real, selectable flag. None is zero, so masking any value with
        /// it gives nothing.
        /// </summary>
        Null = 1 << 0,
        RegularFake = 1 << 1,
        HighspeedFake = 1 << 2,
        [LocalizedDescription("avtprosilicaDevices")]
        AvtProsilica = 1 << 3,
		[LocalizedDescription("directShowDevices")]
		DirectShow = 1 << 4,
		[LocalizedDescription("pointGreyFlyCapture2Devices")]
		PointGreyFlyCapture2 = 1 << 5,
		[LocalizedDescription("pointGreySpinnakerDevices")]
		PointGreySpinnaker = 1 << 6,
		[LocalizedDescription("baslerDevices")]
		Basler = 1 << 7,
		[LocalizedDescription("idsDevices")]
        IDS = 1 << 8,
        [LocalizedDescription("ptpDevices")]
        PTP = 1 << 9,
        [LocalizedDescription("aosDevices")]
        AOS = 1 << 10,
        [LocalizedDescription("saperaDevices")]
        Sapera = 1 << 11,
		[LocalizedDescription("matrixVisionDevices")]
		MatrixVision = 1 << 12,
        [LocalizedDescription("avtCameraLinkDevices")]
        AvtCameraLink = 1 << 13,
		[LocalizedDescription("evercam")]
		Evercam = 1 << 14,
		[LocalizedDescription("flirDevices")]
		FLIR = 1 << 15,
		[LocalizedDescription("xenicsDevices")]
		Xenics = 1 << 16,
		[LocalizedDescription("sentechDevices")]
		Sentech = 1 << 17,
		[LocalizedDescription("photronDevices")]
		Photron = 1 << 18,
		[LocalizedDescription("phantomDevices")]
		Phantom = 1 << 19,
		[LocalizedDescription("ximeaDevices")]
		Ximea = 1 << 20,
		[LocalizedDescription("microEpsilonDevices")]
		MicroEpsilon = 1 << 21,
		[LocalizedDescription("infratecDevices")]
		Infratec = 1 << 22,
		[LocalizedDescription("chronosDevices")]
		Chronos = 1 << 23,
		[LocalizedDescription("teledyneFLIR")]
		TeledyneFLIR = 1 << 24,
		[LocalizedDescription("atlasFLIR")]
		AtlasFLIR = 1 << 25,
		/// <summary>
		/// All sets bits 0 through 25: (1 &lt;&lt; 26) - 1 is 0x3FFFFFF, which covers Null through
		/// AtlasFLIR at 1 &lt;&lt; 25. A member added at 1 &lt;&lt; 26 falls outside All unless
		/// this mask is widened.
		/// </summary>
		All = (1 << 26) - 1,
	}
}
