using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace PhSharp
{
  // struct ranging the desired frames to record. 0 to cnt-1. if cnt==-1 and first == min, it implies full range
  public struct ImRange
  {
    [MarshalAs(UnmanagedType.I4)]
    public int First;     // The first image, 0 is the first living image
    [MarshalAs(UnmanagedType.U4)]
    public UInt32 Cnt;    // Remainder: maximal GUI range is from 0 to 16777216. Int32.Max is not accepted

    /// <summary>Checks if a ImRange is full range (also partial range). </summary>
    /// <returns>Returns true if the ImRange is full range.</returns>
    public bool IsFullRange() { return ((First == Int32.MinValue) && (Cnt == System.UInt32.MaxValue)); }

    /// <summary>Specifies the last image index of an ImRange. </summary>
    /// <returns>Returns the last ImageIndex of the Image Range</returns>
    public Int32 LastImage() { return (Int32)(First + Cnt - 1); }

    /// <summary>Sets an ImRange to full range covering all images of an image set</summary>
    public void SetFullRange()
    {
      // Int32.MinValue with UInt32.MaxValue is the full-range marker checked by IsFullRange, not a
      // real index.
      First = Int32.MinValue;
      Cnt = System.UInt32.MaxValue;
    }

    public ImRange Clone()
    {
      ImRange clone = new ImRange();
      clone.First = First;
      clone.Cnt = Cnt;
      return clone;
    }
  }

  /// <summary>
  /// Public struct describing a time point
  /// since the start date of the set
  /// </summary>
  public struct Time64
  {
    /// <summary>Fractions of a second in 1/65536 unit</summary>
    [MarshalAs(UnmanagedType.U4)]
    public UInt32 fractions;
    [MarshalAs(UnmanagedType.U4)]
    public UInt32 seconds;

    /// <summary>
    /// Equal only when both seconds and fractions match; any object that is not a Time64 gives
    /// false.
    /// </summary>
    public override bool Equals(object obj)
    {
      if (obj is Time64)
      {
        Time64 t64 = (Time64)obj;
        return (seconds == t64.seconds && fractions == t64.fractions);
      }

      return false;
    }

    public override int GetHashCode()
    {
      return base.GetHashCode();
    }
  }

  /// <summary>
  /// CMDESC -Color Matrix description struct
  /// can be used with CORRECTCAMERA_CHROMATICABERRATION as a container for a chromatic matrix
  /// </summary>
  [Serializable()] //for use with the vdocolmatrix application
  public struct CMDESC
  {
    /// <summary>
    /// Marshalled inline as exactly 9 floats in row-major order, so matrix must hold 9 elements.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9/*3x3=9*/, ArraySubType = UnmanagedType.R4)]
    public float[] matrix; //the 3x3 colormatrix, ROW PRIMARY!

    /// <summary>
    /// Marshalled as a fixed 256-character inline buffer that includes the terminator.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = PhInt.MAXSTDSTRSZ)]
    public string label; //string label 

    public CMDESC Clone()
    {
      CMDESC clone = new CMDESC();
      clone.label = label;
      // The array is copied so the clone does not share it. A null matrix throws here.
      clone.matrix = (float[])matrix.Clone();
      return clone;
    }
  }

  /// <summary>
  /// The native entry points in phint.dll use the Cdecl convention, and these declarations must
  /// match their native signatures.
  /// </summary>
  public class PhInt
  {
    public const int MAXLENDESCRIPTION_OLD = 121;
    public const int OLDMAXFILENAME = 65;
    public const int MAXLENDESCRIPTION = 4096;
    public const int MAXSTDSTRSZ = 256; //string length used to replace system MAX_PATH which is 260
    // can only be reduced to 120-128 as practicle minimum
    // byte directly after string end - string terminator - remains untouched

    [DllImport("phint.dll", CallingConvention = CallingConvention.Cdecl)]
    public static extern HRESULT PhProcessImage(IntPtr pPixelSrc, IntPtr pPixelDest, ref IH pIH,
      [MarshalAs(UnmanagedType.U4)] IMG_PROC procID, IntPtr pProcParams);

    /// <summary>
    /// Both structs are passed by reference, so the native call can read and write them.
    /// </summary>
    [DllImport("phint.dll", CallingConvention = CallingConvention.Cdecl)]
    public static extern int PhSetImProcOptions(ref Improcoptions imOpt, ref Setup setup);
  }

}
