/*
 * Grabber that tries to take a camera and reports success as a bool.
 */
namespace EvraRen.Domain.Cameras {
	internal interface ICameraLinkFrameGrabber {
		bool TryAssociateCamera(ICameraLinkCamera camera);
	}
}
