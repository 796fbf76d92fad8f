/*
 * Holds one frame slot per camera, an arrival flag per slot and the combined frame's Info. Storing
 * a frame disposes whatever the slot held before, and ResetAll or Dispose clear every slot, so the
 * buffer disposes each reference it stores.
 */
using System;
using System.Collections.Generic;
using EvraRen.Utilities;
using EvraRen.Utilities.Contracts;


namespace EvraRen.Domain.Cameras
{
	/// <summary>
	/// Holds data of one CameraFrame.
	/// </summary>
	internal sealed class CameraBufferData : IDisposable
	{
		private readonly CountedRef<CameraFrameData>[] _dataFrames;

		private readonly bool[] _framesArrived;

		public CameraBufferData(int cameraCount)
		{
			_framesArrived = new bool[cameraCount];
			_dataFrames = new CountedRef<CameraFrameData>[cameraCount];
		}

		public int CameraCount
		{
			get { return _framesArrived.Length; }
		}

		public CameraFrameInfo Info
		{
			get;
			internal set;
		}

		public IReadOnlyList<bool> FrameArrived
		{
			get { return _framesArrived; }
		}

		/// <summary>
		/// Returns the internal array itself, so writes through it change the buffer without
		/// updating FrameArrived.
		/// </summary>
		public CountedRef<CameraFrameData>[] Data
		{
			get { return _dataFrames; }
		}

		/// <summary>
		/// Disposes the frame data of all Cameras.
		/// </summary>
		public void Dispose()
		{
			ResetAll();
		}

		public void SetFrameData(int cameraIndex, CountedRef<CameraFrameData> frameData)
		{
			LegacyContract.Requires<ArgumentException>(0 <= cameraIndex && cameraIndex < this.CameraCount);

			// The old reference in the slot is disposed first, so replacing a frame does not leave
			// it held.
			ResetFrameData(cameraIndex);
			_dataFrames[cameraIndex] = frameData.CopyOrNull();
			_framesArrived[cameraIndex] = true;
		}

		/// <summary>
		/// Disposes the frame data of the given camera.
		/// </summary>
		private void ResetFrameData(int cameraIndex)
		{
			LegacyContract.Requires<ArgumentException>(0 <= cameraIndex && cameraIndex < this.CameraCount);

			if (_dataFrames[cameraIndex] != null)
			{
				_dataFrames[cameraIndex].Dispose();
				_dataFrames[cameraIndex] = null;
			}
			_framesArrived[cameraIndex] = false;
		}

		/// <summary>
		/// Disposes all data of all Cameras.
		/// </summary>
		public void ResetAll()
		{
			// Info is cleared too, so a reset buffer carries no stale frame info.
			this.Info = null;
			for (int i = 0; i < this.CameraCount; i++)
			{
				ResetFrameData(i);
			}
		}
	}
}
