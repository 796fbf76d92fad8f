using EvraRen.Domain.Cameras.CameraTypes;
using EvraRen.Domain.Cameras.Devices;
using EvraRen.Domain.Cameras.Properties;
using EvraRen.Utilities;
using NUnit.Framework;

namespace EvraRen.Domain.Cameras.Tests
{
    [TestFixture]
    public class CameraLibraryTests : FakeCameraFixture
    {
        /// <summary>
        /// With real brands active and no device connected, the library holds no camera: a
        /// brand whose finder lists none adds nothing, a brand whose device cannot be reached is
        /// reported with its library name and suggestion, and opening all cameras gives no set.
        /// </summary>
        [Test]
        public void RealBrandsWithoutDevicesGiveNoCameraAndReportTheFailure()
        {
            var devices = new ActiveCameraDevices();
            devices.RegularCameras.BaslerDevices = true;
            devices.RegularCameras.IdsDevices = true;
            devices.ThermalCameras.MicroEpsilonDevices = true;
            var errors = new DeferredErrorLogger();
            var parameters = new CameraParameters();

            var library = Track(new CameraLibrary(devices, parameters, errors, null));

            Assert.That(library.Cameras, Is.Empty);
            Assert.That(errors.GetErrors(), Has.Count.EqualTo(1));
            Assert.That(errors.GetErrors(), Has.One.StartsWith(LiveCamera.microEpsilonCameraLibrary + ": " + LiveCamera.initFailed)
                                                    .And.EndsWith(LiveCamera.microEpsilonSuggestion));
            Assert.That(OpenedCameraSet.CreateForAllCameras(library, parameters), Is.Null);

            // A camera of such a brand fails to open with the SDK's error.
            var ids = new IdsCamera(new uEye.Types.CameraInformation { SerialNumber = "4103", Model = "UI-3240" }, parameters.IDSCameraParameters);
            Assert.That(() => ids.OpenCamera(), Throws.TypeOf<IdsCameraException>().With.Message.EqualTo("IDSCamera: Init() failed! (NO_SUCCESS)"));
        }
    }
}
