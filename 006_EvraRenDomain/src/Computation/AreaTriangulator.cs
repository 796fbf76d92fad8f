using DigitalImageCorrelation;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Utilities.DomainTools;
using Sobriety.Geometry;
using System.Collections.Generic;
using System.Linq;

namespace EvraRen.Domain.Computation
{
	/// <summary>
	/// Handles triangulation of grids. If hole filling of grids is allowed, it triangulates the grids with respect to their fills, otherwise it uses grouped triangles.
	/// </summary>
	public class AreaTriangulator : IAreaTriangulator
	{
		/// <summary>
		/// Reference areas are matched to each deformed grid's triangle groups by position; the
		/// first area's FillHoles setting decides the mode for all of them.
		/// </summary>
		public void UpdateTrianglesInDeformedAreas(IAggregatedPolygonsWithGrid[] refAreas, IEnumerable<IGridData> defAreas)
		{
			if (refAreas.Length == 0)
			{
				return; // nothing to do here
			}

			if (refAreas[0].FillHoles)
			{
				// if the grid has holes filled we need to recalculate the triangles
				foreach (IGridData computedGrid in defAreas)
				{
					UpdateTrianglesInComputedArea(refAreas, computedGrid);
				}
			}
			else
			{
				// no hole filling -> we can use the precalculated triangles for our areas
				var groupedTriangles = refAreas.Select(item => item.OffsetLocalTriangles).ToArray();
				foreach (IGridData computedGrid in defAreas)
				{
					if (computedGrid == null)
					{
						continue;
					}
					computedGrid.GroupedTriangles = groupedTriangles;
				}
			}
		}

		/// <summary>
		/// Re-triangulates only points valid in this deformed grid, placed at their reference
		/// positions, and maps triangle corners back to the full grid indices.
		/// </summary>
		private void UpdateTrianglesInComputedArea(IEnumerable<IAggregatedPolygonsWithGrid> refGrids, IGridData computedGrid)
		{
			if (computedGrid == null)
			{
				return; // nothing to do here
			}

			var groupedTriangles = new List<Vector3<int>[]>();

			foreach (IAggregatedPolygonsWithGrid refGrid in refGrids)
			{
				Point2<int>[][] offsetIncludedOuters = refGrid.LocalIncludedPolygons.Select(item => item.Vertices.ToArrayOfPoint2I()).ToArray();
				Point2<int>[][] offsetIncludedInners = refGrid.LocalExcludedPolygons.Select(item => item.Vertices.ToArrayOfPoint2I()).ToArray();

				List<Point2<int>> gridPoints = new List<Point2<int>>();
				List<int> originalIndexes = new List<int>(); // original indexes of the points in gridPoints

				for (int i = 0; i < computedGrid.GridPoints.Length; i++)
				{
					if (computedGrid.GridPoints[i].IsValid)
					{
						// Positions come from the reference grid, so computedGrid and refGrid must
						// have the same point count and order.
						gridPoints.Add(refGrid.GridPoints[i].ToPoint2I());
						originalIndexes.Add(i);
					}
				}

				var polygons = new Polygons(offsetIncludedOuters, offsetIncludedInners);

				SystemSettings settings = SettingsLocator.Instance.GetSettings<SystemSettings>();


				// The triangulator sees only the valid points, so each corner index t.X, t.Y, t.Z
				// goes through originalIndexes; e.g. with points 0 and 2 valid, local index 1
				// becomes 2.
				var offsetDicImageTriangles = MeshGeneration.ComputeTriangles(gridPoints.ToArray(), polygons, settings.DebuggingParameters.TriangulationMaxAllowedSide, settings.DebuggingParameters.TriangulationMinRatioOfSharedArea).Select(t => new Vector3<int>(originalIndexes[t.X], originalIndexes[t.Y], originalIndexes[t.Z])).ToArray();


				groupedTriangles.Add(offsetDicImageTriangles);
			}

			computedGrid.GroupedTriangles = groupedTriangles.ToArray();
		}
	}
}
