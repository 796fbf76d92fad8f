using EvraRen.Utilities;

namespace EvraRen.Domain.Cameras.CameraTypes
{
    /// <summary>
    /// Photron camera parameters. Photron cameras are found on the networks of the addresses in
    /// <see cref="ChronosCameraParameters.ChronosIpAddresses"/>.
    /// </summary>
    public class PhotronCameraParameters : MemberwiseEqualityAndClonableObject
    {
    }
}
