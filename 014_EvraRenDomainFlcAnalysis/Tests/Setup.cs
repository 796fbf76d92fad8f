using System;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.LicenseManager;
using EvraRen.Utilities.DomainTools;
using NUnit.Framework;

namespace EvraRen.Domain.FlcAnalysis.Tests
{
    /// <summary>
    /// As the program starts: the licence manager without a licence, and the settings registered in the locator.
    /// </summary>
    [SetUpFixture]
    public class Setup
    {
        private class FixedVersion : IVersionProvider
        {
            public Version GetVersion() => new Version(99, 96);
        }

        [OneTimeSetUp]
        public void StartLicenceAndSettings()
        {
            RegistrationManager.CreateInstance(new FixedVersion());
            SettingsLocator.Instance.RegisterSettingsWithHistory(new SystemSettings());
            SettingsLocator.Instance.RegisterSettingsWithHistory(new ComputationSettings());
            SettingsLocator.Instance.RegisterSettingsWithHistory(new PresentationSettings());
            SettingsLocator.Instance.RegisterSettings(new HiddenSettings());
        }
    }
}
