/*
 * NUnit tests for the UnitConverter extension methods, each computing an expected value and
 * comparing it with the converter's result. They cover the factor of 60 between mm/sec and mm/min
 * in both directions, integer millisecond-to-second and millisecond-to-minute conversion, and zero
 * input for every method.
 */
using EvraRen.Utilities;
using NUnit.Framework;

namespace EvraRen.Utilities
{
  [TestFixture]
  public class UnitConverterTests
  {
    #region Velocity

    // alle Geschwindigkeiten filesystemweit sind in mm/sec
    [Test]
    public void MmPerMinToMmPerSecTest()
    {
      // 90 mm/min divided by 60 gives 1.5 mm/sec.
      var exp = 90.0 / 60;
      var res = UnitConverter.MmPerMinToMmPerSec(90);
      Assert.AreEqual(res, exp);
    }

    [Test]
    public void MmPerSecToMmPerMinTest()
    {
      var x = 1.5;
      var exp = 1.5 * 60;
      var res = UnitConverter.MmPerSecToMmPerMin(x);
      Assert.AreEqual(res, exp);
    }
    #endregion Velocity

    #region Time

    [Test]
    public void MsToMinTest1()
    {
      var x = 60 * 1000;
      var exp = 1;
      var res = UnitConverter.MsToMin(x);
      Assert.AreEqual(res, exp);
    }

    [Test]
    public void MsToMinTest2()
    {
      // 60001 ms still yields 1 because MsToSec first truncates it to 60 s before the integer
      // division by 60.
      var x = 60 * 1000 + 1;
      var exp = 1;
      var res = UnitConverter.MsToMin(x);
      Assert.AreEqual(res, exp);
    }

    [Test]
    public void MsToSecTest()
    {
      var x = 1000;
      var exp = 1;
      var res = UnitConverter.MsToSec(x);
      Assert.AreEqual(res, exp);
    }

    [Test]
    public void MsToSecTest1()
    {
      // 1005 ms gives 1 s since integer division drops the 5 ms remainder.
      var x = 1000 + 5;
      var exp = 1;
      var res = UnitConverter.MsToSec(x);
      Assert.AreEqual(res, exp);
    }
    #endregion Time

    /// <summary>
    /// Zero in gives zero out, showing the conversions apply no offset.
    /// </summary>
    [Test]
    public void ZeroMsToMinTest()
    {
      var x = 0;
      var exp = 0;
      var res = UnitConverter.MsToMin(x);
      Assert.AreEqual(res, exp);
    }

    [Test]
    public void ZeroMsToSecTest()
    {
      var x = 0;
      var exp = 0;
      var res = UnitConverter.MsToSec(x);
      Assert.AreEqual(res, exp);
    }

    [Test]
    public void ZeroToMmPerMinTest()
    {
      var x = 0.0;
      var exp = 0.0;
      var res = UnitConverter.MmPerSecToMmPerMin(x);
      Assert.AreEqual(res, exp);
    }

    [Test]
    public void ZeroToMmPerSecTest()
    {
      var exp = 0.0 / 60;
      var res = UnitConverter.MmPerMinToMmPerSec(0);
      Assert.AreEqual(res, exp);
    }
  }
}
