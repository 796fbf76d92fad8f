/*
 * Tests LicenseInfo: its validity against the application version, its remaining days when the
 * clock is set back, its saved file, and its Sentinel HASP binary data. Each test fixes the
 * version and, where needed, the key's time, so results do not depend on the test runner's
 * assembly or on any key. CreateLicense builds a trial licence for 99.98 that ends on a given
 * date, and the registration manager tests reuse it.
 */
using System;
using System.IO;
using System.Text;
using EvraRen.Utilities;
using NUnit.Framework;

namespace EvraRen.LicenseManager.Tests
{
    /// <summary>
    /// Licences here are made for application version 99.98 only and live in a temporary folder.
    /// </summary>
    internal sealed class FixedVersion : IVersionProvider
    {
        private readonly Version _version;
        public FixedVersion(Version version) { _version = version; }
        /// <summary>
        /// Returns the same version on every call, so a test picks the version a licence is checked
        /// against.
        /// </summary>
        public Version GetVersion() => _version;
    }

    [TestFixture]
    public class LicenseInfoTests
    {
        /// <summary>
        /// Every licence from CreateLicense carries this version, and only its major and minor
        /// parts are compared.
        /// </summary>
        internal static readonly Version LicensedVersion = new Version(99, 98);

        /// <summary>
        /// Reports the given time, or null, on each call, so a test picks what the key's clock
        /// says.
        /// </summary>
        private sealed class FixedTime : ITamperproofTimeProvider
        {
            private readonly DateTime? _time;
            public FixedTime(DateTime? time) { _time = time; }
            public DateTime? GetTamperproofTime() => _time;
        }

        /// <summary>
        /// No version provider is set here, so the licence is not valid until the caller sets one.
        /// </summary>
        internal static LicenseInfo CreateLicense(DateTime expirationDate)
        {
            return LicenseInfo.CreateComputerHwBoundLicense(LicenseModuleType.TEUA2A, new[] { LicensedFeature.Basic },
                LicenseDesignation.Trial, null, new ComputerHardwareInfo(), 1234, null, expirationDate, LicensedVersion);
        }

        /// <summary>
        /// Validity then depends only on appVersion and the expiration date.
        /// </summary>
        private static LicenseInfo CreateCheckedLicense(DateTime expirationDate, Version appVersion)
        {
            var license = CreateLicense(expirationDate);
            license.SetVersionProvider(new FixedVersion(appVersion));
            return license;
        }

        [Test]
        public void IsLicenseValid_NeedsMatchingMajorAndMinorVersion()
        {
            Assert.That(CreateCheckedLicense(DateTime.MaxValue, new Version(99, 98, 7, 1)).IsLicenseValid(), Is.True);
            Assert.That(CreateCheckedLicense(DateTime.MaxValue, new Version(99, 97)).IsLicenseValid(), Is.False);
            Assert.That(CreateCheckedLicense(DateTime.MaxValue, new Version(98, 98)).IsLicenseValid(), Is.False);
        }

        [Test]
        public void IsLicenseValid_ExpiresByDays()
        {
            var running = CreateCheckedLicense(DateTime.Today.AddDays(10), LicensedVersion);
            var expired = CreateCheckedLicense(DateTime.Today.AddDays(-1), LicensedVersion);

            Assert.That(running.RemainingDays, Is.EqualTo(10));
            Assert.That(running.IsLicenseValid(), Is.True);
            // A date one day past gives 0 remaining days, not -1.
            Assert.That(expired.RemainingDays, Is.EqualTo(0));
            Assert.That(expired.IsLicenseValid(), Is.False);
        }

        [Test]
        public void IsLicenseValid_ClockSetBackCountsAsExpired_UnlessTheKeyGivesTheTime()
        {
            var license = CreateCheckedLicense(DateTime.Today.AddDays(10), LicensedVersion);
            // A last opening later than today counts as the clock set back, so the licence shows
            // as expired.
            license.LastOpenDateTime = DateTime.Today.AddDays(1);

            Assert.That(license.RemainingDays, Is.EqualTo(0));
            Assert.That(license.IsLicenseValid(), Is.False);

            // With the key's time at today + 4, the count is taken from that time: 10 − 4 = 6
            // days, and the licence is valid again.
            license.SetTamperproofTimeProvider(new FixedTime(DateTime.Today.AddDays(4)));

            Assert.That(license.RemainingDays, Is.EqualTo(6));
            Assert.That(license.IsLicenseValid(), Is.True);
        }

        [Test]
        public void SaveAndLoad_GoThroughCryptedBinaryStream()
        {
            // The GUID in "N" format makes the folder unique to each run, and the finally block
            // deletes it even when an assert fails.
            var dir = Path.Combine(Path.GetTempPath(), "LicenseInfoTests_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                var path = Path.Combine(dir, "license.mrt");
                var license = CreateLicense(DateTime.Today.AddDays(30));
                // Sets the last opening to today, which the assert after loading expects to be
                // stored.
                license.UpdateLastOpenDateTime();

                license.Save(path);
                var read = LicenseInfo.Load(path);

                // The saved type name must not appear in the file's bytes, so the file is not
                // plain serialized text.
                Assert.That(Encoding.UTF8.GetString(File.ReadAllBytes(path)), Does.Not.Contain("LicenseInfo"));
                Assert.That(read.ToString(), Is.EqualTo(license.ToString()));
                Assert.That(read.LastOpenDateTime, Is.EqualTo(DateTime.Today));
                Assert.That(read.ComputerHwInfo, Is.EqualTo(license.ComputerHwInfo));
                // The loaded licence has no version provider until one is set again.
                Assert.That(read.IsLicenseValid(), Is.False, "the version provider is not stored");
                read.SetVersionProvider(new FixedVersion(LicensedVersion));
                Assert.That(read.IsLicenseValid(), Is.True);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Test]
        public void BinaryData_OfSentinelHaspLicense_RoundTripsInEachFormat()
        {
            var unlimited = LicenseInfo.CreateSentinelHaspBoundLicense(LicenseModuleType.TU35100M,
                new[] { LicensedFeature.DIC, LicensedFeature.Tracking }, LicenseDesignation.Education, 77, 5, DateTime.MaxValue, LicensedVersion);
            var dated = LicenseInfo.CreateSentinelHaspBoundLicense(LicenseModuleType.NONE,
                new LicensedFeature[0], LicenseDesignation.Trial, 78, 6, new DateTime(2031, 3, 14), LicensedVersion);

            var plain = unlimited.ExportToBinaryData();
            var fromPlain = LicenseInfo.ImportFromBinaryData(plain, out var noDays);
            // The day count given to the export comes back through the out parameter, and the
            // expiration date stays unlimited.
            var fromDays = LicenseInfo.ImportFromBinaryData(unlimited.ExportToBinaryData(14), out var days);
            var fromDate = LicenseInfo.ImportFromBinaryData(dated.ExportToBinaryData(), out _);

            Assert.That(plain.Length, Is.EqualTo(26));
            Assert.That(fromPlain.ToString(), Is.EqualTo(unlimited.ToString()));
            Assert.That(noDays, Is.Null);
            Assert.That(days, Is.EqualTo(14));
            Assert.That(fromDays.ExpirationDate, Is.EqualTo(DateTime.MaxValue));
            Assert.That(fromDate.ToString(), Is.EqualTo(dated.ToString()));
            // Dropping the last byte of the 26 makes the import return null rather than throw.
            Assert.That(LicenseInfo.ImportFromBinaryData(Truncate(plain), out _), Is.Null);
            Assert.That(LicenseInfo.ImportFromBinaryData(new byte[32], out _), Is.Null, "blank key memory");
        }

        /// <summary>
        /// Copies all but the last byte, so 26 bytes give 25.
        /// </summary>
        private static byte[] Truncate(byte[] data)
        {
            var shorter = new byte[data.Length - 1];
            Array.Copy(data, shorter, shorter.Length);
            return shorter;
        }
    }
}
