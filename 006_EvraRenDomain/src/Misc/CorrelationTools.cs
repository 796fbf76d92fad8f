/*
 * Picks one correlation template size for a frame: it asks the image-correlation library for an
 * optimal size at each correlable reference point and keeps the largest.
 */
using DigitalImageCorrelation;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.DataTypes.TrackedData;
using Sobriety.Geometry;
using CorrelationOptions = EvraRen.Domain.DataTypes.Settings.CorrelationOptions;

namespace EvraRen.Domain.Misc
{
	public static class CorrelationTools
	{
		public static int? FindOptimalTemplateSize(ReferenceTrackedData referenceData, CameraFrameData currentFrame, CorrelationOptions correlationOptions)
		{
			var pointsForCorrelation = referenceData.GetCorrelablePoints(true, false);

			int maxValue = 0;
			foreach (DoublePoint point in pointsForCorrelation)
			{
				// GetDicImage caches one DicImage per frame, so every point in this loop reuses
				// the same image.
				int? currentOptimal = DigitalImageCorrelation.CorrelationTools.FindOptimalTemplateSize(currentFrame.GetDicImage(), point.ToPoint2I(), correlationOptions.ToDicOptions());

				if (currentOptimal != null)
				{
					if (currentOptimal > maxValue)
					{
						maxValue = (int)currentOptimal;
					}
				}
			}

			// maxValue starts at 0, so the result is null when there are no points, or when every
			// point gives null or a size of zero or less.
			if (maxValue <= 0)
			{
				return null; // none of the points is usable
			}

			return maxValue;
		}
	}
}
