/*
 * Pins the order of the unit lists, whose first entries the default preload uses. Also pins the
 * range info of the 4–20 mA range, whose bounds are in amperes despite the Volts property names.
 */
using System;
using Automation.BDaq;
using NUnit.Framework;

namespace EvraRen.Domain.Testers.Tests
{
    [TestFixture]
    public class UnitsAndRangesTest
    {
        [Test]
        public void UnitListsStartWithTheDefaultUnitOfAPreload()
        {
            CollectionAssert.AreEqual(new[] { "mm/s", "mm/min" }, TestControlUnits.SpeedUnits);
            CollectionAssert.AreEqual(new[] { "N", "kN", "MPa", "GPa" }, TestControlUnits.ForceUnits);
            CollectionAssert.AreEqual(new[] { "mm", "m" }, TestControlUnits.LengthUnits);

            var preload = new TestingMachinePreloadParams();
            Assert.AreEqual(new[] { "mm/s", "mm", "N" }, new[] { preload.SpeedUnit, preload.LimitPositionUnit, preload.LoadUnit });
        }

        [Test]
        public void CurrentRangesAreInAmperesAndUnknownRangesThrow()
        {
            RangeInfo info = ValueRange.mA_4To20.GetRangeInfo();

            Assert.AreEqual(0.004f, info.RangeLowVolts);
            Assert.AreEqual(0.02f, info.RangeHighVolts);
            // RangeVolts is the span: 0.02 − 0.004 = 0.016, compared within a tolerance because
            // float subtraction is not exact.
            Assert.AreEqual(0.016f, info.RangeVolts, 1e-7);
            // Casting -1 gives a value outside the listed ranges, which GetRangeInfo rejects with
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => ((ValueRange)(-1)).GetRangeInfo());
        }
    }
}
