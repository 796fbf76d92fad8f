/*
 * Settings for one DoliEdc device: a version string, a device id and a setup number, defaulting to
 * 0 and 1.
 */
using EvraRen.Utilities;

namespace EvraRen.Domain.Testers
{
    public class DoliEdcParameters : MemberwiseEqualityAndClonableObject
    {
        public DoliEdcParameters()
        {
            DeviceId = 0;
            SetupNumber = 1;
            // The version is kept as text, not parsed as a number.
            Version = "2.81";
        }

        [LocalizedDisplayName("version")]
        [LocalizedDescription("versionDesc")]
        public string Version { get; set; }

        [LocalizedDisplayName("deviceId")]
        [LocalizedDescription("deviceIdDesc")]
        public int DeviceId { get; set; }

        [LocalizedDisplayName("setupNumber")]
        [LocalizedDescription("setupNumberDesc")]
        public int SetupNumber { get; set; }
    }
}
