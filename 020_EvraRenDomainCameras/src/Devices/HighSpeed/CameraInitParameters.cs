/*
 * Bundle of starting settings for a high-speed camera: gain, area, rate, shutter, sync flags and
 * recording lengths.
 */
using System.Drawing;

namespace EvraRen.Domain.Cameras.Devices.HighSpeed {

	internal struct CameraInitParameters {
		internal int Gain;
		internal Rectangle Aoi;
		internal double Fps;
		internal double ShutterMs;
		internal bool IsSlaveCamera;
		internal bool ExternalSyncActive;
		internal int RecordedSequenceLength;
		internal int PostTriggerLength;
	}
}
