/*
 * Dialog callback: takes resolutions, model and serial, returns resolution parameters.
 */
namespace EvraRen.Domain.Cameras.CameraTypes {
	public delegate CameraResolutionParameters ChronosShowDialogMethod(CameraResolutionParameters resolutions, string model, string serialNumber);
}
