/*
 * Tests the RegistrationManager singleton. Before each test a new instance is created that checks
 * licences as version 99.97, and a new temporary folder is made. After each test both are removed.
 * The tests check that an edition plug-in is composed, that no licence is loaded by default, that
 * unreadable or wrong-version licence files are refused, and that features follow the modules and
 * the additional features.
 */
using System;
using System.IO;
using NUnit.Framework;

namespace EvraRen.LicenseManager.Tests
{
    [TestFixture]
    public class RegistrationManagerTests
    {
        private string _tempDir;

        [SetUp]
        public void SetUp()
        {
            _tempDir = Path.Combine(Path.GetTempPath(), "LicenseManagerTests_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_tempDir);
            // Under the test runner there is no entry assembly to take the version from.
            RegistrationManager.CreateInstance(new FixedVersion(new Version(99, 97)));
        }

        [TearDown]
        public void TearDown()
        {
            Directory.Delete(_tempDir, true);
            // Disposing the instance lets the next SetUp create a new one with no licence or
            // features left from this test.
            RegistrationManager.DisposeInstance();
        }

        [Test]
        public void CreateInstance_ComposesTheEditionPlugIn()
        {
            var mapper = RegistrationManager.Instance.CurrentMapper;

            Assert.That(mapper, Is.Not.Null);
            Assert.That(mapper.ProductName, Is.EqualTo("EvraRen"));
            Assert.That(mapper.MainWindowIcon, Is.Not.Null);
            // A size that is not empty shows the splash image was actually loaded.
            Assert.That(mapper.SplashScreen.Size.IsEmpty, Is.False);
        }

        [Test]
        public void LoadApplicableLicense_WithNoKeyAndNoLicenseFile_LeavesNoLicense()
        {
            var manager = RegistrationManager.Instance;

            // With no key and no licence file, no licence is set, every feature stays off and
            // probe limits are 0.
            manager.LoadApplicableLicense();

            Assert.That(manager.CurrentLicense, Is.Null);
            Assert.That(manager.CurrentMapper.GetFeatureBool(LicensedFeature.Probes_LineProbe), Is.False);
            Assert.That(manager.MaxLineProbeCount, Is.EqualTo(0));
        }

        [Test]
        public void ImportLicenseFile_OfNoValidLicense_FailsAndLeavesNoLicense()
        {
            var manager = RegistrationManager.Instance;
            var garbage = Path.Combine(_tempDir, "garbage.mrt");
            File.WriteAllText(garbage, "This is not a licence file.");
            // A well-formed licence for another application version (99.98).
            var otherVersion = Path.Combine(_tempDir, "other.mrt");
            // A licence for 99.98 against the manager's 99.97 differs only in the minor version.
            LicenseInfoTests.CreateLicense(DateTime.MaxValue).Save(otherVersion);

            // Unreadable content throws, while a readable licence that does not apply returns
            // false; neither sets a licence.
            Assert.That(() => manager.ImportLicenseFile(garbage), Throws.Exception);
            Assert.That(manager.ImportLicenseFile(otherVersion), Is.False);
            Assert.That(manager.CurrentLicense, Is.Null);
        }

        [Test]
        public void CurrentMapper_FeaturesFollowModulesAndAdditionalFeatures()
        {
            var manager = RegistrationManager.Instance;

            // TEU300 brings CamerasNeeded through the module table, and the additional LineProbe
            // feature gives one line probe but no chain probes.
            manager.CurrentMapper.Initialize(LicenseModuleType.TEU300, new[] { LicensedFeature.Probes_LineProbe });

            Assert.That(manager.CurrentMapper.GetFeatureBool(LicensedFeature.CamerasNeeded), Is.True);
            Assert.That(manager.CurrentMapper.GetFeatureBool(LicensedFeature.TwoPhotoTest), Is.False);
            Assert.That(manager.MaxLineProbeCount, Is.EqualTo(1));
            Assert.That(manager.MaxChainProbeCount, Is.EqualTo(0));

            // The second call drops the first one's features, so CamerasNeeded from TEU300 is
            // gone; UnlimitedProbeCount lifts the point probe limit to int.MaxValue.
            manager.CurrentMapper.Initialize(LicenseModuleType.NONE, new[] { LicensedFeature.Probes_UnlimitedProbeCount });

            Assert.That(manager.CurrentMapper.GetFeatureBool(LicensedFeature.CamerasNeeded), Is.False);
            Assert.That(manager.MaxPointProbeCount, Is.EqualTo(int.MaxValue));
        }
    }
}
