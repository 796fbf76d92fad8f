using System;
using EvraRen.LicenseManager;

namespace EvraRen.UI.Base.Tests
{
    /// <summary>Under the test runner there is no entry assembly to take the application version from.</summary>
    internal sealed class FixedVersion : IVersionProvider
    {
        private readonly Version _version;

        public FixedVersion(Version version)
        {
            _version = version;
        }

        public Version GetVersion() => _version;
    }
}
