/*
 * Writes correlation inputs and results to text files, mostly in an OpenCV-style YAML layout, in
 * the process's current directory. Computed point sets go to numbered files
 * correlated_points_NNN.yaml, using a static counter that each export advances.
 * ResetComputedPointsIndexForExport sets that counter and deletes every existing numbered file, so
 * a series restarts from the given index. Vectors and transformation estimations go to given or
 * fixed names. 2D point lists go to a new temporary file whose path is returned.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Utilities.Contracts;
using Point2d = Sobriety.Geometry.Point2<double>;
using Point3i = Sobriety.Geometry.Vector3<int>;

namespace EvraRen.Domain.Computation
{
	public static class CorrelationInputExporter
	{
		/// <summary>
		/// Number used in the next correlated_points file name; shared by all callers of the class.
		/// </summary>
		private static int _indexOfComputedPoints;

		/// <summary>
		/// Read on every use, so a change of current directory moves where later files are written.
		/// </summary>
		private static string ExportPath => Environment.CurrentDirectory;

		private static void ExportPoints(DoublePoint[] points, string filename)
		{
			if (points == null)
			{
				throw new ArgumentNullException(nameof(points));
			}

			if (string.IsNullOrEmpty(filename))
			{
				throw new ArgumentException(nameof(filename));
			}

			using (var writer = new StreamWriter(Path.Combine(ExportPath, filename)))
			{
				writer.WriteLine("%YAML:1.0");
				writer.WriteLine("Data:");

				// A line break precedes every tenth flag; for example, 23 points give lines of 10,
				// 10 and 3 flags, with commas between all of them.
				writer.Write("   validity: [");
				for (int i = 0; i < points.Length; i++)
				{
					if (i != 0)
					{
						writer.Write(",");
					}
					if (i % 10 == 0)
					{
						writer.WriteLine();
						writer.Write("     ");
					}
					writer.Write(" " + (points[i].IsValid ? "1" : "0"));
				}
				writer.WriteLine(" ]");

				writer.Write("   points: [");
				// Each point takes its own line as "x, y, z", so the list is a flat run of three
				// numbers per point.
				for (int i = 0; i < points.Length; i++)
				{
					if (i != 0)
					{
						writer.Write(",");
					}
					writer.WriteLine();
					writer.Write("      ");
					DoublePoint pt = points[i];
					// Numbers are formatted with the invariant culture so the decimal separator
					// never mixes with the list separators.
					writer.Write(string.Format(CultureInfo.InvariantCulture, "{0}, {1}, {2}", pt.X, pt.Y, pt.Z));
				}
				writer.WriteLine(" ]");
			}
		}

		public static void ExportVectors(Point3i[] vectors, string filename)
		{
			if (vectors == null)
			{
				throw new ArgumentNullException(nameof(vectors));
			}

			if (string.IsNullOrEmpty(filename))
			{
				throw new ArgumentException(nameof(filename));
			}

			using (var writer = new StreamWriter(Path.Combine(ExportPath, filename)))
			{
				writer.WriteLine("%YAML:1.0");
				writer.WriteLine("Data:");

				writer.Write("   vectors: [");
				// Same one-entry-per-line layout as the points list, but with no validity list.
				for (int i = 0; i < vectors.Length; i++)
				{
					if (i != 0)
					{
						writer.Write(",");
					}
					writer.WriteLine();
					writer.Write("      ");
					Point3i vec = vectors[i];
					writer.Write("{0}, {1}, {2}", vec.X, vec.Y, vec.Z);
				}
				writer.WriteLine(" ]");
			}
		}

		/// <summary>
		/// First line is the point count, then one "x y" line per point, formatted with the given
		/// format under the current culture; for example, (1.234, 5) with "F2" gives "1.23 5.00"
		/// where the decimal separator is a dot. The file is left in place for the caller.
		/// </summary>
		public static string ExportPoints(ICollection<Point2d> points, string format = "F2")
		{
			string filename = System.IO.Path.GetTempFileName();

			using (var writer = new StreamWriter(filename))
			{
				writer.WriteLine(points.Count);
				foreach (Point2d pt in points)
				{
					writer.WriteLine("{0} {1}", pt.X.ToString(format), pt.Y.ToString(format));
				}
			}

			return filename;
		}

		public static void ResetComputedPointsIndexForExport(int nextIndex)
		{
			// Negative indices are rejected before the counter changes or any file is deleted.
			LegacyContract.Requires<ArgumentException>(nextIndex >= 0);

			_indexOfComputedPoints = nextIndex;

			// Deletes every correlated_points_*.yaml in the export directory, not only those
			// numbered at or above nextIndex.
			var filesToRemove = System.IO.Directory.GetFiles(ExportPath, "correlated_points_*.yaml");
			foreach (var file in filesToRemove)
			{
				System.IO.File.Delete(file);
			}
		}

		public static void ExportComputedPoints(DoublePoint[] points)
		{
			// Zero-padded to three digits, so index 7 gives correlated_points_007.yaml; from 1000
			// on, the number grows to four digits.
			string filename = string.Format("correlated_points_{0:000}.yaml", _indexOfComputedPoints);
			CorrelationInputExporter.ExportPoints(points, filename);
			// Incremented only after the write returns, so if ExportPoints throws, the same index
			// is used again next time.
			_indexOfComputedPoints++;
		}

		public static void ExportTransformationEstimations(Sobriety.Geometry.Transformation2D[] estimations)
		{
			if (estimations == null)
			{
				throw new ArgumentNullException(nameof(estimations));
			}

			// Fixed file name, so each call overwrites the previous estimations.
			using (var writer = new StreamWriter(Path.Combine(ExportPath, "transformation_estimations.yaml")))
			{
				writer.WriteLine("%YAML:1.0");
				writer.WriteLine("Transformations:");
				writer.WriteLine("   size: " + estimations.Length);
				for (int i = 0; i < estimations.Length; i++)
				{
					var tr = estimations[i];
					writer.WriteLine("   T" + i + ":");
					// Null entries still get a T entry, with is_valid 0 and no matrix, so the T
					// numbers match the input array indices.
					writer.WriteLine("      is_valid: " + ((tr != null) ? 1 : 0));
					if (tr != null)
					{
						writer.WriteLine("      transformation: !!opencv-matrix");
						writer.WriteLine("         rows: 3");
						writer.WriteLine("         cols: 3");
						writer.WriteLine("         dt: d");
						// The first eight Data values are written in order as a 3x3 matrix whose
						// last element is fixed at 1; for example, Data 1..8 gives 1, 2, 3, 4, 5,
						// 6, 7, 8, 1.
						var strData = string.Format(CultureInfo.InvariantCulture, "{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, 1",
							tr.Data[0], tr.Data[1], tr.Data[2],
							tr.Data[3], tr.Data[4], tr.Data[5],
							tr.Data[6], tr.Data[7]);
						writer.WriteLine("         data: [ " + strData + " ]");
					}
				}
			}
		}
	}
}
