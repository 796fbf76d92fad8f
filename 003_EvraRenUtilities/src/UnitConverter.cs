using System;

namespace EvraRen.Utilities
{
  /// <summary>
  /// Class defining static methods to convert between different units, time, velocity, angular velocity etc.
  /// </summary>
  public static class UnitConverter
  {
    #region Velocity

    // alle Geschwindigkeiten filesystemweit sind in mm/sec
    public static double MmPerSecToMmPerMin(this double mmPerSec)
    {
      return mmPerSec * 60;
    }

    public static double MmPerMinToMmPerSec(this double mmPerMin)
    {
      return mmPerMin / 60;
    }

    #endregion Velocity

    #region Time

    public static int MsToMin(this int ms)
    {
      // Integer division twice truncates toward zero; e.g. 119999 ms gives 119 s, then 1 min.
      return MsToSec(ms) / 60;
    }

    public static int MsToSec(this int ms)
    {
      return ms / 1000;
    }

    #endregion Time

    #region AngularVelocity

    public static double RadToDeg(this double rad)
    {
      return rad * 180 / Math.PI;
    }

    public static double DegToRad(this double deg)
    {
      return deg * Math.PI / 180;
    }

    #endregion AngularVelocity
  }
}
