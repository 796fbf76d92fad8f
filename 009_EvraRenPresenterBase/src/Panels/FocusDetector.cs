/*
 * Builds a boolean in-focus pixel mask from a camera frame, using the blur computer's default
 * edge-length and gradient thresholds.
 */
using EvraRen.Domain.Cameras;

namespace EvraRen.Presenter.Base.Panels
{
	public static class FocusDetector
	{
		public static bool[,] ComputeMask(CameraFrameData frame)
		{
			// A null frame or missing data returns null instead of a mask.
			if (frame?.Data == null) return null;

			return DigitalImageCorrelation.BlurMetricComputer.ComputeFocusedPixelsMask(
				frame.AsMatrix(),
				DigitalImageCorrelation.BlurMetricComputer.DefaultMaxEdgeLength,
				DigitalImageCorrelation.BlurMetricComputer.DefaultMinEdgeGradient);
		}
	}
}
