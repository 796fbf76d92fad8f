using System;
using System.Windows.Forms;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.LicenseManager;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.Utilities.DomainTools;
using NUnit.Framework;

namespace EvraRen.UI.Base.Tests
{
    /// <summary>
    /// As the program starts: the licence manager without a licence and the settings in the locator.
    /// </summary>
    [SetUpFixture]
    public class Setup
    {
        [OneTimeSetUp]
        public void StartLicenceAndSettings()
        {
            RegistrationManager.CreateInstance(new FixedVersion(new Version(99, 96)));
            RegistrationManager.Instance.LoadApplicableLicense();
            SettingsLocator.Instance.RegisterSettingsWithHistory(new SystemSettings());
            SettingsLocator.Instance.RegisterSettingsWithHistory(new ComputationSettings());
            SettingsLocator.Instance.RegisterSettingsWithHistory(new PresentationSettings());
            SettingsLocator.Instance.RegisterSettings(new HiddenSettings());
            // The program's first window picks the colour theme that the menus and panels made later draw with.
            using (var firstWindow = new Form())
            {
                ColorSetupFactory.SetFormColorSettings(firstWindow);
            }
        }

        [OneTimeTearDown]
        public void StopLicence()
        {
            RegistrationManager.DisposeInstance();
        }
    }
}
