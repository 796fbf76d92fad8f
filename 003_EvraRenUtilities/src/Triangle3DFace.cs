/*
 * Represents one STL triangle as three public vertices P, Q, R plus a private normal, and moves it
 * to and from the binary and ASCII STL record layouts. A face is built either with an explicit
 * normal or with a winding rule, in which case ComputeNormal derives the normal from the vertices.
 * Binary reading goes through FromBinary, which fills an empty instance via LoadData. SaveData
 * writes the same fields in the same order, so the two must change together.
 */
using System;
using System.IO;

namespace EvraRen.Utilities
{
  public sealed class Triangle3DFace : IBinaryExportable
  {
    public enum TriangleFaceDirection
    {
      LeftHandRule,
      RightHandRule,
    };

    #region fields

    /// <summary>
    /// Stored rather than recomputed, so a normal read from a file is written back unchanged even
    /// if it disagrees with the vertex order.
    /// </summary>
    private Gen3DVector _normal;

    public Gen3DVector P;
    public Gen3DVector Q;
    public Gen3DVector R;

    #endregion fields

    #region constructors

    private Triangle3DFace()
    { }

    public Triangle3DFace(Gen3DVector p, Gen3DVector q, Gen3DVector r, Gen3DVector normal)
    {
      _normal = normal;

      P = p;
      Q = q;
      R = r;
    }

    /// <summary>
    /// Delegates to the explicit-normal constructor after ComputeNormal turns the winding rule into
    /// a vector.
    /// </summary>
    public Triangle3DFace(Gen3DVector p, Gen3DVector q, Gen3DVector r, TriangleFaceDirection normalDir)
      : this(p, q, r, ComputeNormal(p, q, r, normalDir))
    { }
    #endregion constructors

    #region methods

    /// <summary>
    /// Binary record layout: normal, then P, Q, R, then a two-byte zero field; LoadData reads
    /// exactly this sequence.
    /// </summary>
    public void SaveData(BinaryWriter writer)
    {
      _normal.SaveAsBinary(writer);

      P.SaveAsBinary(writer);
      Q.SaveAsBinary(writer);
      R.SaveAsBinary(writer);
      writer.Write((ushort)0);
    }

    public void LoadData(BinaryReader reader, bool useLegacyFormat)
    {
      _normal = Gen3DVector.FromBinary(reader);

      P = Gen3DVector.FromBinary(reader);
      Q = Gen3DVector.FromBinary(reader);
      R = Gen3DVector.FromBinary(reader);
      // Reads and discards the two-byte field after the vertices so the reader is positioned at
      // the start of the next record.
      reader.ReadUInt16();
    }

    private static Gen3DVector ComputeNormal(Gen3DVector p, Gen3DVector q, Gen3DVector r, TriangleFaceDirection normalDir)
    {
      // Normalized vector product of the edges q−p and r−p; for p=(0,0,0), q=(1,0,0), r=(0,1,0)
      // the edges are (1,0,0) and (0,1,0), and their cross product is (0,0,1).
      var normal = Gen3DVector.VectorProduct(q - p, r - p).GetNormalized();

      switch (normalDir)
      {
        case TriangleFaceDirection.LeftHandRule:
          {
            return normal;
          }
        case TriangleFaceDirection.RightHandRule:
          {
            // RightHandRule returns the opposite of the vector product, so the example triangle
            // gets (0,0,-1).
            return -normal;
          }
        default:
          {
            throw new ArgumentOutOfRangeException("normalDir");
          }
      }
    }
    #endregion methods

    #region members

    public override string ToString()
    {
      return string.Format("N:{0} P:{1} Q:{2} R:{3}", _normal, P, Q, R);
    }

    public static Triangle3DFace FromBinary(BinaryReader reader)
    {
      // The private constructor leaves every field at its default; LoadData then overwrites all
      // four vectors.
      var result = new Triangle3DFace();
      result.LoadData(reader, false);
      return result;
    }

    internal void SaveAsAscii(TextWriter writer)
    {
      writer.WriteLine("   facet normal" + _normal.ToAsciiStringWithPrefixedSpaces());
      writer.WriteLine("      outer loop");
      writer.WriteLine("         vertex" + P.ToAsciiStringWithPrefixedSpaces());
      writer.WriteLine("         vertex" + Q.ToAsciiStringWithPrefixedSpaces());
      writer.WriteLine("         vertex" + R.ToAsciiStringWithPrefixedSpaces());
      writer.WriteLine("      endloop");
      writer.WriteLine("   endfacet");
    }

    #endregion members

    #region overrides

    public override bool Equals(object obj)
    {
      if (null != obj)
      {
        var other = obj as Triangle3DFace;
        if (null != other)
        {
          // Faces are equal only when the normal and all three vertices match in the same order,
          // so the same triangle with rotated vertices compares unequal.
          return _normal.Equals(other._normal) && P.Equals(other.P) && Q.Equals(other.Q) && R.Equals(other.R);
        }
      }
      return false;
    }

    public override int GetHashCode()
    {
      return (((17 * 23 + _normal.GetHashCode()) * 23 + Q.GetHashCode()) * 23 + P.GetHashCode()) * 23 +
             Q.GetHashCode();
    }

    #endregion overrides
  }
}
