/*
 * Passes reference areas and matching deformed areas to an IAreaTriangulator so their triangles
 * get updated. Each method does this twice: once for grid areas and once for PIV fields. Each pass
 * pairs the reference areas with the real data's area first. In the computed variant, that real
 * area is followed by one area per image. The post-processed variant passes only the real data's
 * areas.
 */
using System.Linq;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.TrackedData;

namespace EvraRen.Domain.Computation
{
	public static class AreaTriangulatorExtensions
	{
		public static void UpdateTrianglesInComputedAreas(
			this IAreaTriangulator areaTriangulator,
			System.Collections.Generic.ICollection<ReferenceTrackedData> referenceTrackedDatas,
			RealTrackedData realTrackedData,
			System.Collections.Generic.ICollection<ImageTrackedData> imageTrackedDatas)
		{
			// OfType keeps only areas that implement IAggregatedPolygonsWithGrid, so reference
			// data whose area is null or of another type is dropped.
			var referenceGridAreas = referenceTrackedDatas.Select(item => item.GetGridArea()).OfType<IAggregatedPolygonsWithGrid>().ToArray();
			if (referenceGridAreas.All(item => item != null))
			{
				// When the real data isn't DeformedTrackedData this is null, and that null is
				// still passed as the first deformed entry.
				var realGridArea = (realTrackedData as DeformedTrackedData)?.GetGridArea();
				// Image data that isn't DeformedTrackedData yields null, so there is one entry per
				// image, in the order of imageTrackedDatas.
				var deformedGridAreas = imageTrackedDatas.Select(a => (a as DeformedTrackedData)?.GetGridArea());
				// The real area comes first, then the image areas; for example, two images give
				// three deformed entries.
				areaTriangulator.UpdateTrianglesInDeformedAreas(referenceGridAreas, new[] { realGridArea }.Concat(deformedGridAreas));
			}

			var referencePivAreas = referenceTrackedDatas.Select(item => item.GetPivField()).OfType<IAggregatedPolygonsWithGrid>().ToArray();
			if (referencePivAreas.All(item => item != null))
			{
				var realPivArea = (realTrackedData as DeformedTrackedData)?.GetPivField();
				var deformedPivAreas = imageTrackedDatas.Select(a => (a as DeformedTrackedData)?.GetPivField());
				areaTriangulator.UpdateTrianglesInDeformedAreas(referencePivAreas, new[] { realPivArea }.Concat(deformedPivAreas));
			}
		}

		public static void UpdateTrianglesInPostProcessedAreas(
			this IAreaTriangulator areaTriangulator,
			System.Collections.Generic.ICollection<ReferenceTrackedData> referenceTrackedDatas,
			RealTrackedData realTrackedData)
		{
			var referenceGridAreas = referenceTrackedDatas.Select(item => item.GetGridArea()).OfType<IAggregatedPolygonsWithGrid>().ToArray();
			if (referenceGridAreas.All(item => item != null))
			{
				var realGridArea = (realTrackedData as DeformedTrackedData)?.GetGridArea();
				// Only the real data's area is updated here; image data takes no part.
				areaTriangulator.UpdateTrianglesInDeformedAreas(referenceGridAreas, new[] { realGridArea });
			}

			var referencePivAreas = referenceTrackedDatas.Select(item => item.GetPivField()).OfType<IAggregatedPolygonsWithGrid>().ToArray();
			if (referencePivAreas.All(item => item != null))
			{
				var realPivArea = (realTrackedData as DeformedTrackedData)?.GetPivField();
				areaTriangulator.UpdateTrianglesInDeformedAreas(referencePivAreas, new[] { realPivArea });
			}
		}
	}
}
