using System;
using NUnit.Framework;

namespace EvraRen.Domain.HwDevices.Tests
{
    static class ValueProvider
    {
        internal static double? GetNullValue() => null;
        internal static double? GetOneValue() => 1;
        internal static double? GetTwoValue() => 2;
    }

    [TestFixture]
    public class IntegratorTests
    {
        private const double AllowedTolerance = 0.0000001;

        [Test]
        public void IntegratorCorreclyIntegrates()
        {
            var integrator = new IndexedIncrementValueIntegrator();
            integrator.Init(10, 5);

            // Going from 10 back to 9 goes backwards and throws.
            Assert.Throws<ArgumentException>(() => integrator.GetNextValue(9, ValueProvider.GetOneValue));
            // At the same index the provider is never called, so even a null provider returns 5.
            Assert.AreEqual(5, integrator.GetNextValue(10, ValueProvider.GetNullValue));

            Assert.AreEqual(5, integrator.GetNextValue(10, ValueProvider.GetOneValue), AllowedTolerance);
            Assert.AreEqual(6, integrator.GetNextValue(11, ValueProvider.GetOneValue), AllowedTolerance);
            // From 11 to 14 is three steps of 2, so 6 + 6 = 12.
            Assert.AreEqual(12, integrator.GetNextValue(14, ValueProvider.GetTwoValue), AllowedTolerance);
            // A null at 15 leaves state at index 14 with value 12.
            Assert.AreEqual(null, integrator.GetNextValue(15, ValueProvider.GetNullValue));
            // From 14 to 18 is four steps of 1, giving 12 + 4 = 16, which shows the failed call
            // committed nothing.
            Assert.AreEqual(16, integrator.GetNextValue(18, ValueProvider.GetOneValue), AllowedTolerance);

        }
    }
}
