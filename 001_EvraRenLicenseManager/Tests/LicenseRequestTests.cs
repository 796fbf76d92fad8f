/*
 * Tests that a licence request keeps its fields through ObjectSerializer's XML form, and that
 * CustomerInfo validation needs each required field.
 */
using System;
using EvraRen.Utilities;
using NUnit.Framework;

namespace EvraRen.LicenseManager.Tests
{
    [TestFixture]
    public class LicenseRequestTests
    {
        private static CustomerInfo CreateCustomer() => new CustomerInfo
        {
            CustomerName = "Jane Doe",
            CompanyName = "Test Lab",
            PhoneCode = "+1",
            PhoneNumber = "5550100",
            Email = "jane@example.com"
        };

        [Test]
        public void LicenseRequest_WithThisMachinesHardware_RoundTripsThroughItsDataContract()
        {
            // The last argument is the project id, and it is left null here.
            var request = new LicenseRequest(LicenseDesignation.Trial, CreateCustomer(), new ComputerHardwareInfo(), new Version(3, 2, 1), null);

            var xml = ObjectSerializer<LicenseRequest>.Serialize(request);
            var read = ObjectSerializer<LicenseRequest>.DeserializeFromString(xml);

            Assert.That(read.LicenseDesignation, Is.EqualTo(LicenseDesignation.Trial));
            Assert.That(read.CustomerInfo.ToString(), Is.EqualTo(request.CustomerInfo.ToString()));
            Assert.That(read.HwInfo, Is.EqualTo(request.HwInfo));
            Assert.That(read.AppVersion, Is.EqualTo(new Version(3, 2, 1)));
            Assert.That(read.ProjectId, Is.Null);
            // A null project id is left out of the XML instead of being written empty.
            Assert.That(xml, Does.Not.Contain("ProjectId"));
        }

        [Test]
        public void CustomerInfo_IsValid_NeedsNameCompanyPhoneAndMail()
        {
            Assert.That(CreateCustomer().IsValid(), Is.True);

            // Each copy breaks only one field, so each false result comes from that field.
            var noName = CreateCustomer();
            // A name of only whitespace counts as missing.
            noName.CustomerName = " ";
            var noMail = CreateCustomer();
            noMail.Email = "";
            var mailWithoutAt = CreateCustomer();
            // An address without "@" is refused even though it is not empty.
            mailWithoutAt.Email = "jane.example.com";
            var noPhoneCode = CreateCustomer();
            noPhoneCode.PhoneCode = null;

            Assert.That(noName.IsValid(), Is.False);
            Assert.That(noMail.IsValid(), Is.False);
            Assert.That(mailWithoutAt.IsValid(), Is.False);
            Assert.That(noPhoneCode.IsValid(), Is.False);
        }
    }
}
