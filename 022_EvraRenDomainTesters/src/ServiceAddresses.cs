/*
 * Builds the endpoint addresses of local named-pipe services by appending a fixed service name to
 * one shared base. Each property formats its string anew on every read, so editing the base
 * constant changes all of them together.
 */
namespace EvraRen.Domain.Testers
{
    public static class ServiceAddresses
    {
        private const string ServiceAdressBase = "net.pipe://localhost";

        /// <summary>
        /// A shared token string kept beside the addresses; nothing in this class reads it.
        /// </summary>
        public const string ServiceInitializationConfirmationToken = "init";

        public static string TestingMachineFactoryServiceAddress
        {
            get { return $"{ServiceAdressBase}/TestingMachineFactoryService"; }
        }

        public static string DoliEdcServiceAddress
        {
            get { return $"{ServiceAdressBase}/DoliEdcService"; }
        }

        public static string DigitalInputServiceAddress
        {
            get { return $"{ServiceAdressBase}/DigitalInputService"; }
        }

        public static string MccAnalogInputServiceAddress
        {
            get { return $"{ServiceAdressBase}/MccAnalogInputService"; }
        }
        public static string AdvantechAnalogInputServiceAddress
        {
            get { return $"{ServiceAdressBase}/AdvantechAnalogInputService"; }
        }

        public static string TensoampAnalogInputServiceAddress
        {
            get { return $"{ServiceAdressBase}/TensoampAnalogInputService"; }
        }

        public static string TensoampAnalogBridgeInputServiceAddress
        {
            get { return $"{ServiceAdressBase}/TensoampAnalogBridgeInputService"; }
        }

        public static string TalraraEcuServiceAddress
        {
            // Unlike the other addresses, this path segment has no Service suffix.
            get { return $"{ServiceAdressBase}/TalraraEcu"; }
        }
    }
}
