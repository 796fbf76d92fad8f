// Stand-in for the Sentinel HASP licence key (a device with its own SDK, not had here): no key is
// ever connected, so every call refuses. Compiled into EvraRen.LicenseManager, whose
// ITamperproofTimeProvider it implements.
using System;

namespace EvraRen.LicenseManager
{
    /// <summary>
    /// Status of the last call to the key.
    /// </summary>
    public enum SentinelHaspStatusCode
    {
        KeyNotFound
    }

    public sealed class SentinelHasp : ITamperproofTimeProvider
    {
        public SentinelHaspStatusCode LastStatusCode => SentinelHaspStatusCode.KeyNotFound;

        public bool IsConnected => false;

        public bool Connect() => false;

        public bool Disconnect() => false;

        /// <summary>
        /// The licence data stored on the key; null as there is no key.
        /// </summary>
        public byte[] Read() => null;

        public bool Write(byte[] data) => false;

        public string GetHaspId() => null;

        public DateTime? GetTamperproofTime() => null;
    }
}
