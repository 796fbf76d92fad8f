/*
 * Decides, for a fixed list of cameras each flagged essential or not, where each incoming frame
 * goes and when a combined frame is complete. CommitNextFrame routes a camera's frame into either
 * the essential (composing) buffer or the nonessential buffer. HaveAllFramesOfType checks
 * completeness for one kind of camera, and CopyMissingNonessentialFrames fills nonessential gaps
 * in the composing buffer from the nonessential one. The config holds no frames itself; both
 * buffers are passed in and must have the same camera count.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using EvraRen.Utilities;
using EvraRen.Utilities.Contracts;


namespace EvraRen.Domain.Cameras
{
	[ImmutableObject(true)]
	internal sealed class CameraBufferConfig
	{
		private readonly IReadOnlyList<IPhysicalCamera> _cameras;

		private readonly bool[] _essentialCameraFlags;

		/// <summary>
		/// Index of the first true flag; only this camera's frame info becomes the combined frame's
		/// Info. For flags [false, true, true] it is 1.
		/// </summary>
		private readonly int _firstEssentialCameraIndex;

		public CameraBufferConfig(IReadOnlyList<IPhysicalCamera> cameras, bool[] essentialCameraFlags)
		{
			if (cameras == null)
			{
				throw new ArgumentNullException("cameras");
			}
			foreach (var cam in cameras)
			{
				LegacyContract.Requires<ArgumentNullException>(cam != null);
			}
			if (essentialCameraFlags == null)
			{
				throw new ArgumentNullException("essentialCameraFlags");
			}
			LegacyContract.Requires<ArgumentException>(cameras.Count == essentialCameraFlags.Length);
			_cameras = cameras;
			_essentialCameraFlags = essentialCameraFlags;
			// IndexOf gives -1 when no flag is true, which the next check rejects.
			_firstEssentialCameraIndex = Array.IndexOf(essentialCameraFlags, true);
			LegacyContract.Requires<InvalidOperationException>(_firstEssentialCameraIndex >= 0, "At least one camera must be essential.");
		}

		private int CameraCount
		{
			get { return _cameras.Count; }
		}

		/// <summary>
		/// True when every camera of the requested kind has arrived. Also true when no camera has
		/// that kind, e.g. asking for nonessentials when all flags are true.
		/// </summary>
		public bool HaveAllFramesOfType(bool essential, CameraBufferData buffer)
		{
			for (int i = 0; i < CameraCount; i++)
			{
				if ((_essentialCameraFlags[i] == essential) && !buffer.FrameArrived[i])
				{
					return false;
				}
			}
			return true;
		}

		public void CommitNextFrame(int cameraIndex, CameraFrameInfo frameInfo, CountedRef<CameraFrameData> frameData, CameraBufferData destEssentialBuffer, CameraBufferData destNonessentialBuffer)
		{
			if (destEssentialBuffer == null)
			{
				throw new ArgumentNullException("destEssentialBuffer");
			}
			if (destNonessentialBuffer == null)
			{
				throw new ArgumentNullException("destNonessentialBuffer");
			}
			LegacyContract.Requires<ArgumentException>(0 <= cameraIndex && cameraIndex < CameraCount);
			LegacyContract.Requires<ArgumentException>(destEssentialBuffer.CameraCount == destNonessentialBuffer.CameraCount);
			LegacyContract.Requires<ArgumentException>(destEssentialBuffer.CameraCount == CameraCount);

			if (cameraIndex == _firstEssentialCameraIndex)
			{
				destEssentialBuffer.Info = frameInfo;
			}

			var destSelected = _essentialCameraFlags[cameraIndex] ? destEssentialBuffer : destNonessentialBuffer;
			destSelected.SetFrameData(cameraIndex, frameData);
		}

		public void CopyMissingNonessentialFrames(CameraBufferData srcNonessentialBuffer, CameraBufferData destEssentialBuffer)
		{
			if (srcNonessentialBuffer == null)
			{
				throw new ArgumentNullException("srcNonessentialBuffer");
			}
			if (destEssentialBuffer == null)
			{
				throw new ArgumentNullException("destEssentialBuffer");
			}
			LegacyContract.Requires<ArgumentException>(destEssentialBuffer.CameraCount == srcNonessentialBuffer.CameraCount);
			LegacyContract.Requires<ArgumentException>(destEssentialBuffer.CameraCount == CameraCount);

			for (int i = 0; i < CameraCount; i++)
			{
				// Only empty nonessential slots whose source slot holds a frame are filled;
				// essential slots are left alone.
				if (!_essentialCameraFlags[i] && !destEssentialBuffer.FrameArrived[i] && srcNonessentialBuffer.FrameArrived[i])
				{
					destEssentialBuffer.SetFrameData(i, srcNonessentialBuffer.Data[i]);
				}
			}
		}
	}
}
