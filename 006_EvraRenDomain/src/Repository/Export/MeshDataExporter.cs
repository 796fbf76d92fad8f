/*
 * Exports one named polygonal area from project storage as a VTK file per frame, optionally with a
 * JSON .series index of file names and timestamps, or as one STL file for a single frame. Both
 * exports search the scenes in order and find the area by name among the first camera's reference
 * primitives. They use its index to pick the computed area in each frame's data, and only the
 * first scene containing the area is written. Vertices are the computed grid points, and triangles
 * are filtered by a per-point validity mask.
 */
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.Settings.ExportParameters;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Utilities;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Sobriety.Geometry;

namespace EvraRen.Domain.Repository.Export
{
	public class MeshDataExporter
	{
		private readonly ProjectStorage _projectStorage;

		public MeshDataExporter(ProjectStorage projectStorage)
		{
			_projectStorage = projectStorage ?? throw new ArgumentNullException(nameof(projectStorage));
		}

		/// <summary>
		/// If no scene contains the area, the method returns without writing or throwing.
		/// </summary>
		public void ExportAreaToVtk(string selectedAreaName, string filePath, AreaDataVtkExportParameters parameters)
		{
			if (selectedAreaName == null)
			{
				throw new ArgumentNullException(nameof(selectedAreaName));
			}
			if (string.IsNullOrEmpty(filePath))
			{
				throw new ArgumentNullException(nameof(filePath));
			}
			if (parameters == null)
			{
				throw new ArgumentNullException(nameof(parameters));
			}

			// The range is inclusive and checked against the frame count, or an exception is
			// thrown.
			GetExportRange(parameters.SourceType, out int from, out int to);

			foreach (ISceneStorage scene in _projectStorage.SceneStorages)
			{
				var referenceAreas = scene.CameraStorages[0].ReferenceData.AllPrimitives.ToList();
				// The same index is applied to each frame's computed primitives, so the code
				// relies on both lists having the same order.
				int refPrimIndex = referenceAreas.FindIndex(item => item.Name == selectedAreaName);
				if (refPrimIndex == -1)
				{
					continue;
				}

				VtkParser vtkParser = new VtkParser();

				var refGridArea = (ReferencePolygonalArea)referenceAreas[refPrimIndex];

				// GetDirectoryName gives an empty string for a bare name such as "mesh.vtk", so
				// numbered files then go to the current directory.
				string exportDirectory = Path.GetDirectoryName(filePath);
				if (string.IsNullOrEmpty(exportDirectory))
				{
					exportDirectory = Directory.GetCurrentDirectory();
				}

				string baseFileName = Path.GetFileNameWithoutExtension(filePath);
				string fileExtension = Path.GetExtension(filePath);
				// The default extension only affects numbered files. A single output file is
				// written to filePath exactly as given.
				if (string.IsNullOrEmpty(fileExtension))
				{
					fileExtension = ".vtk";
				}

				var seriesEntries = new List<KeyValuePair<string, double>>();
				// For example, a marked slice exported without a time series writes one file at
				// filePath, while any series export numbers its files even for one frame.
				bool isSingleOutputFile = !parameters.ExportAsVtkTimeSeries && from == to;

				for (int i = from; i <= to; i++)
				{
					List<Gen3DVector> vertices = new List<Gen3DVector>();
					List<uint> triangleIndices = new List<uint>();

					var values = new Dictionary<string, IList<double>>();
					
					// Triangles and vertices are filled only for the areas having results.
					if (scene.ComputedData[i] != null)
					{
						// The cast assumes the primitive at this index is a polygon area.
						var computedGridArea = (ComputedPolygonArea)scene.ComputedData[i].AllPrimitives[refPrimIndex];
						ExtractTrianglesAndVertices(triangleIndices, vertices, refGridArea, computedGridArea);
						ExtractValues(values, computedGridArea);
					}

					// Frames without computed data still get a file, with no points, triangles or
					// values.
					VtkModel vtkModel = new VtkModel(vertices.Select(v => new VtkPoint { X = (float)v.X, Y = (float)v.Y, Z = (float)v.Z }).ToList(),
									 selectedAreaName,
									 triangleIndices.Select(index => (int)index).ToList(),
									 values);

					string currentFilePath;
					string currentFileName;

					if (isSingleOutputFile)
					{
						currentFileName = Path.GetFileName(filePath);
						currentFilePath = filePath;
					}
					else
					{
						// Numbering is 1-based and four digits wide. For example, base "mesh" at i
						// = 4 gives "mesh_0005.vtk".
						currentFileName = string.Format("{0}_{1:0000}{2}", baseFileName, i + 1, fileExtension);
						currentFilePath = Path.Combine(exportDirectory, currentFileName);
					}

					vtkParser.Save(currentFilePath, vtkModel);
					
					if (parameters.ExportAsVtkTimeSeries)
					{
						// The file name is stored without its directory, so the series entries are
						// relative to the series file.
						double timestampSeconds = _projectStorage.FrameStorage.GetMeasuredData(i).ComputationTimestampSeconds;
						seriesEntries.Add(new KeyValuePair<string, double>(currentFileName, timestampSeconds));
					}
				}
				if (parameters.ExportAsVtkTimeSeries)
				{
					// The index name appends ".series" to the full path, for example
					// "out/mesh.vtk" becomes "out/mesh.vtk.series".
					SaveVtkSeriesFile(filePath + ".series", seriesEntries);
				}
				return;
			}
		}

		/// <summary>
		/// Writes the triangle mesh of the named area at the given frame (of the first scene that has the area) to an
		/// STL file, the points in scene coordinates.
		/// </summary>
		public void ExportAreaToStl(string selectedAreaName, int frameIndex, string filePath, AreaDataStlExportParameters parameters)
		{
			if (selectedAreaName == null)
			{
				throw new ArgumentNullException(nameof(selectedAreaName));
			}
			if (string.IsNullOrEmpty(filePath))
			{
				throw new ArgumentNullException(nameof(filePath));
			}
			if (parameters == null)
			{
				throw new ArgumentNullException(nameof(parameters));
			}

			foreach (ISceneStorage scene in _projectStorage.SceneStorages)
			{
				var referenceAreas = scene.CameraStorages[0].ReferenceData.AllPrimitives.ToList();
				int refPrimIndex = referenceAreas.FindIndex(item => item.Name == selectedAreaName);
				if (refPrimIndex == -1)
				{
					continue;
				}

				// Unlike the VTK export, a frame without results here is an error rather than an
				// empty file.
				if (scene.ComputedData[frameIndex] == null)
				{
					throw new InvalidOperationException("The frame has no computed data.");
				}

				List<Gen3DVector> vertices = new List<Gen3DVector>();
				List<uint> triangleIndices = new List<uint>();
				var computedGridArea = (ComputedPolygonArea)scene.ComputedData[frameIndex].AllPrimitives[refPrimIndex];
				ExtractTrianglesAndVertices(triangleIndices, vertices, (ReferencePolygonalArea)referenceAreas[refPrimIndex], computedGridArea);

				var stlParser = new StlParser();
				stlParser.SetTriangleVerticesAndIndices(selectedAreaName, vertices, triangleIndices);
				// parameters.Binary chooses binary or text STL output.
				stlParser.Write(filePath, parameters.Binary);
				return;
			}
		}

		/// <summary>
		/// EntireRange covers all frames. SelectedRange runs from the reference frame to the end
		/// frame. MarkedSlice is a single frame.
		/// </summary>
		private void GetExportRange(AreaExportSourceType sourceType, out int from, out int to)
		{
			if (_projectStorage.FrameStorage.Count <= 0)
			{
				throw new InvalidOperationException("No frames are available for export.");
			}

			switch (sourceType)
			{
				case AreaExportSourceType.EntireRange:
					from = 0;
					to = _projectStorage.FrameStorage.Count - 1;
					break;
				case AreaExportSourceType.SelectedRange:
					from = _projectStorage.ReferenceFrameIndexOrNegative;
					to = _projectStorage.EndFrameIndexOrNegative;
					break;
				case AreaExportSourceType.MarkedSlice:
					if (_projectStorage.TimeSliceMark == null)
					{
						throw new InvalidOperationException("Time slice mark is not specified!");
					}
					from = to = (int)_projectStorage.TimeSliceMark;
					break;
				default:
					throw new ArgumentOutOfRangeException(nameof(sourceType));
			}

			// Swapping allows the bounds in either order. For example, reference 10 and end 3
			// become 3..10.
			CommonUtilities.SwapIfGreater<int>(ref from, ref to);

			// Unset selection indices arrive negative and are rejected here.
			if ((from < 0) ||
				(to < 0) ||
				(from >= _projectStorage.FrameStorage.Count) ||
				(to >= _projectStorage.FrameStorage.Count))
			{
				throw new InvalidOperationException("Requested frame range is not available for export.");
			}
		}

		/// <summary>
		/// The JSON is written by hand. Times use "R" with the invariant culture so they round-trip
		/// and always use '.' as the decimal point. The last entry has no trailing comma.
		/// </summary>
		private static void SaveVtkSeriesFile(string filePath, IReadOnlyList<KeyValuePair<string, double>> seriesEntries)
		{
			if (string.IsNullOrEmpty(filePath))
			{
				throw new ArgumentNullException(nameof(filePath));
			}
			if (seriesEntries == null)
			{
				throw new ArgumentNullException(nameof(seriesEntries));
			}

			using (var writer = new StreamWriter(filePath))
			{
				writer.WriteLine("{");
				writer.WriteLine($"  \"file-series-version\" : \"1.0\",");
				writer.WriteLine("  \"files\" : [");

				for (int i = 0; i < seriesEntries.Count; i++)
				{
					var kvp = seriesEntries[i];
					string escapedName = EscapeJsonString(kvp.Key);
					string timeText = kvp.Value.ToString("R", CultureInfo.InvariantCulture);
					string delimiter = (i == seriesEntries.Count - 1) ? string.Empty : ",";
					writer.WriteLine($"    {{ \"name\" : \"{escapedName}\", \"time\" : {timeText} }}{delimiter}");
				}

				writer.WriteLine("  ]");
				writer.WriteLine("}");
			}
		}

		private static string EscapeJsonString(string value)
		{
			if (value == null)
			{
				return string.Empty;
			}
			// Backslashes are doubled before quotes are escaped, so the backslash added for a
			// quote is not doubled again. For example, a"b becomes a\"b.
			return value.Replace("\\", "\\\\").Replace("\"", "\\\"");
		}

		#region Triangles extraction

		/// <summary>
		/// With fewer than three points nothing is added. All grid points become vertices,
		/// including invalid ones, so the triangle indices stay positions in the vertex list.
		/// </summary>
		private static void ExtractTrianglesAndVertices(List<uint> triangleIndices, List<Gen3DVector> vertices, ReferencePolygonalArea refGridArea, ComputedPolygonArea computedGridArea)
		{

			bool[] validity = computedGridArea.GridPoints.Select(item => item.IsValid).ToArray();
			double?[] displayedResult = computedGridArea.Values.Get(refGridArea.DisplayedDataType);

			if (validity.Length >= 3)
			{
				// An empty displayed result uses point validity alone. Otherwise a point needs
				// both validity and a non-null value. Zip stops at the shorter array. For example,
				// validity [T,T,F] and values [1,null,2] give [T,F,F].
				bool[] valuesValidity = displayedResult.Length == 0 ? validity : displayedResult.Zip(validity, (v, flag) => v != null && flag).ToArray();

				// Add triangles
				triangleIndices.AddRange(computedGridArea.Triangles.FilterTriangles(valuesValidity).SelectMany(t => new uint[] { (uint)t.X, (uint)t.Y, (uint)t.Z }).ToList());

				// Add vertices
				vertices.AddRange(computedGridArea.GridPoints.Select(item => new Gen3DVector(item.X, item.Y, item.Z)).ToList());
			}
		}
		#endregion

		#region Values extraction

		/// <summary>
		/// Value types and result arrays are paired by position. Each type name gets one array,
		/// with missing values written as 0.
		/// </summary>
		private static void ExtractValues(Dictionary<string, IList<double>> values, ComputedPolygonArea computedGridArea)
		{
			var valueTypes = computedGridArea.Values.GetValueTypes();
			var valuesResults = computedGridArea.Values.GetResults();

			for (int i = 0; i < valueTypes.Length; i++)
			{
				// Dictionary.Add throws if two value types produce the same name.
				values.Add(valueTypes[i].ToString(), valuesResults[i].Select(item => item ?? 0).ToArray());
			}
		}
		#endregion
	}
}
