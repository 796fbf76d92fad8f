/*
 * Replaces camera timestamps with values projected from the first frame's timestamp at an average
 * per-frame spacing. The first call after construction or ResetForFirstFrame records the starting
 * point and returns the timestamp unchanged.
 */
using System;


namespace EvraRen.Domain.Cameras
{
	/// <summary>
	/// Corrects incorrect or non-monothonic timestamps returned by cameras, based on linear interpolation.
	/// </summary>
	internal class CameraTimestampCorrector
	{
		private bool _firstFrame;
		private int _firstFrameId;
		private double _firstTimestamp;
		private int _lastFrameId;
		private double _lastTimestamp;

		public CameraTimestampCorrector()
		{
			this.ResetForFirstFrame();
		}

		public void ResetForFirstFrame()
		{
			this._firstFrame = true;
		}

		public double GetNextCorrectedTimestamp(int currentFrameId, double currentTimestamp)
		{
			if (this._firstFrame)
			{
				this._firstFrame = false;
				this._firstFrameId = this._lastFrameId = currentFrameId;
				this._firstTimestamp = this._lastTimestamp = currentTimestamp;
				return currentTimestamp;
			}

			if (currentFrameId <= this._firstFrameId)
			{
				throw new InvalidOperationException("FrameId must be ever increasing.");
			}

			//Interpolate currentTimestamp based on _firstTimestamp, _firstFrameId, and _lastFrameId
			var ticksPerFrame = (currentTimestamp - this._firstTimestamp) / (currentFrameId - this._firstFrameId);
			// Example: frame 10 at 1000, then frame 12 at 1030 gives spacing 15 and result 1030;
			// then frame 13 at 1030 gives spacing 10 and result 1040.
			var predictedCurrentTimestamp = this._lastTimestamp + (currentFrameId - this._lastFrameId) * ticksPerFrame;

			this._lastFrameId = currentFrameId;
			this._lastTimestamp = predictedCurrentTimestamp;
			return predictedCurrentTimestamp;
		}
	}
}
