using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace EvraRen.Utilities
{
  // since we will use vtk format, which lacks normals, always use the Right-Hand rule
  // to determine the face's normal
  public sealed class StlParser
  {
    #region fields

    /// <summary>
    /// Singleline lets "$" match only at the very end, so this is applied to the first line alone.
    /// </summary>
    private static readonly Regex StlSolidRegex = new Regex(@"solid(.*?)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
    private static readonly Regex StlFacetRegex = new Regex(@"facet(.*?)endfacet", RegexOptions.IgnoreCase | RegexOptions.Singleline);
    /// <summary>
    /// Multiline makes "$" stop at each line end, so each match is one "vertex ..." line.
    /// </summary>
    private static readonly Regex StlVertexRegex = new Regex(@"vertex(.*?)$", RegexOptions.IgnoreCase | RegexOptions.Multiline);
    private static readonly Regex StlNormalRegex = new Regex(@"normal(.*?)$", RegexOptions.IgnoreCase | RegexOptions.Multiline);

    /// <summary>
    /// Used whenever a face is built without a parsed normal.
    /// </summary>
    private const Triangle3DFace.TriangleFaceDirection DefaultNormalOrientation = Triangle3DFace.TriangleFaceDirection.RightHandRule;

    /// <summary>
    /// Trimmed name of STL, trimmed from the whitespace and other special characters,
    /// as necessary
    /// </summary>
    private string _stlTrimmedName;

    #endregion fields

    #region Properties

    public IReadOnlyList<Triangle3DFace> Triangle3DFaces
    { get; private set; }

    public IReadOnlyList<Gen3DVector> TriangleVertices
    { get; private set; }

    public IReadOnlyList<uint> TriangleVertexIndices
    { get; private set; }

    #endregion Properties


    #region Additional functionalities

    /// <summary>
    /// Replaces faces, vertices and indices; returns false when the file gives no usable faces.
    /// </summary>
    public bool Read(string stlFilename)
    {
      var fileData = File.ReadAllBytes(stlFilename);

      // Binary is chosen only when some byte exceeds 0x7F, so a binary file whose bytes are all
      // 0x7F or below is parsed as text.
      if (IsByteArrayBinary(fileData))
      {
        using (var reader = new BinaryReader(new MemoryStream(fileData), Encoding.ASCII))
        {
          // parse header
          var binaryStlHeaderSection = BinaryStlHeaderSection.FromBinary(reader);
          // The 80-byte binary header is given the same "solid name" treatment as the text form.
          _stlTrimmedName = GetStlTrimmedNameAscii(binaryStlHeaderSection.Header);
          // parse triangles
          Triangle3DFaces = ParseBinary(reader, binaryStlHeaderSection.TriangleCount);
        }
      }
      else
      {
        var stringData = Encoding.ASCII.GetString(fileData);
        _stlTrimmedName = GetStlTrimmedNameAscii(stringData);
        Triangle3DFaces = ParseAscii(stringData);
      }

      // Vertices are deduplicated by exact value, so corners shared by several faces get one
      // index.
      var verticesAndIndices = ConvertTrianglesToVerticesAndIndices(Triangle3DFaces);
      TriangleVertices = verticesAndIndices.Item1;
      TriangleVertexIndices = verticesAndIndices.Item2;

      return Triangle3DFaces.Count > 0 && TriangleVertices.Count > 0 && TriangleVertexIndices.Count > 0;
    }

    /// <summary>
    /// Faces are rebuilt from the indices with computed normals, so normals given earlier are not
    /// kept.
    /// </summary>
    public void SetTriangleVerticesAndIndices(string stlName, IReadOnlyList<Gen3DVector> vertices, IReadOnlyList<uint> indices)
    {
      _stlTrimmedName = stlName;
      TriangleVertices = vertices;
      TriangleVertexIndices = indices;

      Triangle3DFaces = ConvertVerticesAndIndicesToTriangles(vertices, indices);
    }

    /// <summary>
    /// A binary file always gets a blank 80-space header, so the solid name is written only in text
    /// mode.
    /// </summary>
    public void Write(string stlFilename, bool binary)
    {
      if (binary)
      {
        using (var writer = new BinaryWriter(File.Create(stlFilename)))
        {
          // compose header
          new BinaryStlHeaderSection(new string(' ', 80), (uint)Triangle3DFaces.Count).SaveData(writer);

          // write each triangle
          foreach (var faceData in Triangle3DFaces)
          {
            faceData.SaveData(writer);
          }
        }
      }
      else
      {
        using (var writer = File.CreateText(stlFilename))
        {
          // Text output writes no closing "endsolid" line.
          writer.WriteLine("solid " + _stlTrimmedName);

          // write each triangle
          foreach (var face in Triangle3DFaces)
          {
            face.SaveAsAscii(writer);
          }
        }
      }
    }

    private static bool IsByteArrayBinary(byte[] byteArray)
    {
      // if dataset contains a byte with a value above 0x7F, it is not an ASCII file
      foreach (var cell in byteArray)
      {
        if (cell > 0x7F)
        {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Index 0 counts as not found, so a string that starts with a line break is returned whole.
    /// </summary>
    private static string GetFirstLine(string s)
    {
      var carriageIndex = s.IndexOf('\r');
      var newLineIndex = s.IndexOf('\n');

      // After the swap the smaller index is checked first; a missing separator (-1) then sorts
      // first and falls through to the other.
      CommonUtilities.SwapIfGreater(ref carriageIndex, ref newLineIndex); // make ci smaller than ni

      if (carriageIndex > 0)
      {
        return s.Substring(0, carriageIndex);
      }
      else if (newLineIndex > 0)
      {
        return s.Substring(0, newLineIndex);
      }
      else
      {
        return s; // no separators found, therefore no lines
      }
    }

    private static Triangle3DFace[] ParseBinary(BinaryReader reader, uint triangleCount)
    {
      // every triangle occupies bytes of the stream, so the remaining length bounds the initial capacity
      var remainingBytes = reader.BaseStream.Length - reader.BaseStream.Position;
      // Capacity is capped by the remaining byte count so a bogus header count cannot force a huge
      // allocation; reading past the end still throws.
      var result = new List<Triangle3DFace>((int)Math.Min(triangleCount, Math.Max(0L, remainingBytes)));
      for (uint i = 0; i < triangleCount; ++i)
      {
        result.Add(Triangle3DFace.FromBinary(reader));
      }
      return result.ToArray();
    }

    private static string GetStlTrimmedNameAscii(string stlString)
    {
      var startMatch = StlSolidRegex.Match(GetFirstLine(stlString));
      var stlStartingString = startMatch.Value;

      // check if data contains solid name, trim off any whitespace
      if (!string.IsNullOrEmpty(stlStartingString) && stlStartingString.Length > 5)
      {
        // Skips the five letters of "solid"; e.g. "solid  part1 " gives "part1".
        return stlStartingString.Substring(5).Trim();
      }
      else
      {
        // solid information is nonexistent, return empty string
        return string.Empty;
      }
    }

    /// <summary>
    /// Facets without exactly three parseable vertex lines are skipped silently instead of failing
    /// the whole file.
    /// </summary>
    private static List<Triangle3DFace> ParseAscii(string stlString)
    {
      var result = new List<Triangle3DFace>();

      // extract from solid
      var triangleFaceDatasMatches = StlFacetRegex.Matches(stlString);

      foreach (Match triangleFaceDataMatch in triangleFaceDatasMatches)
      {
        // extract all vertices, all are mandatory
        var vertexMatches = StlVertexRegex.Matches(triangleFaceDataMatch.Value);

        // check if specification is broken
        if (vertexMatches.Count != 3)
        {
          // specification broken, ignore triangle
          continue;
        }

        var pt1 = Gen3DVector.FromNamedStringOrNull(vertexMatches[0].Value);
        var pt2 = Gen3DVector.FromNamedStringOrNull(vertexMatches[1].Value);
        var pt3 = Gen3DVector.FromNamedStringOrNull(vertexMatches[2].Value);

        // check if parsing vertices has succeeded
        if (pt1 == null || pt2 == null || pt3 == null)
        {
          continue;
        }

        // A missing or unparseable normal line falls back to a normal computed from the corners.
        var normalMatch = StlNormalRegex.Match(triangleFaceDataMatch.Value);
        var normalVector = Gen3DVector.FromNamedStringOrNull(normalMatch.Value);

        if (normalVector == null)
        {
          result.Add(new Triangle3DFace(pt1.Value, pt2.Value, pt3.Value, DefaultNormalOrientation));
        }
        else
        {
          result.Add(new Triangle3DFace(pt1.Value, pt2.Value, pt3.Value, normalVector.Value));
        }
      }

      return result;
    }

    /// <summary>
    /// Indices come in threes per face, in P, Q, R order, pointing into the vertex list in
    /// first-seen order.
    /// </summary>
    private static Tuple<List<Gen3DVector>, List<uint>> ConvertTrianglesToVerticesAndIndices(IReadOnlyCollection<Triangle3DFace> triangleFaces)
    {
      // we expect there to be about 25% more than 50% of vertices than 3xfaces.Count
      var vertices = new List<Gen3DVector>(triangleFaces.Count * 10/8);

      // remember used vertices, new vertices will be added to the end
      var usedPoints = new Dictionary<Gen3DVector, uint>(); // x:y:z, <index, point>

      // each triangle is filled with indices
      var indices = new List<uint>(3 * triangleFaces.Count);

      foreach (var triangleFace in triangleFaces)
      {
        foreach (var p in new[] { triangleFace.P, triangleFace.Q, triangleFace.R })
        {
          uint newPointIndex;

          // point has not been used yet
          if (!usedPoints.TryGetValue(p, out newPointIndex))
          {
            newPointIndex = (uint)vertices.Count;

            // add it to the vertices and hash set of used keys
            usedPoints.Add(p, newPointIndex);
            vertices.Add(p);
          }

          indices.Add(newPointIndex);
        }
      }

      return Tuple.Create(vertices, indices);
    }

    private static List<Triangle3DFace> ConvertVerticesAndIndicesToTriangles(
      IReadOnlyList<Gen3DVector> vertices, IReadOnlyList<uint> indices)
    {
      // A trailing incomplete group of one or two indices makes indices[i + 1] or [i + 2] throw.
      var triangleFaces = new List<Triangle3DFace>(indices.Count / 3);
      for (var i = 0; i < indices.Count; i += 3)
      {
        var p = (int)indices[i];
        var q = (int)indices[i + 1];
        var r = (int)indices[i + 2];
        triangleFaces.Add(new Triangle3DFace(vertices[p], vertices[q], vertices[r], DefaultNormalOrientation));
      }
      return triangleFaces;
    }

    #endregion Additional functionalities
  }
}
