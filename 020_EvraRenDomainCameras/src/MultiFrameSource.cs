using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using EvraRen.Domain.Cameras.CameraTypes;
using EvraRen.Domain.Cameras.Devices.HighSpeed;
using EvraRen.Utilities;
using EvraRen.Utilities.Contracts;


namespace EvraRen.Domain.Cameras
{
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
	public sealed partial class MultiFrameSource : IMultiFrameSourceInternal
	{
		/// <summary>
		/// Contrains always the physical cameras of the source
		/// </summary>
		IReadOnlyList<IPhysicalCamera> IMultiFrameSourceInternal.Cameras
		{
			get { return this._cameras; }
		}

		/// <summary>
		/// Constructor of Multiframesource
		/// </summary>
		/// <param name="cameras">List of Physical Cameras that are connected to the source</param>
		/// <param name="essentialCameraFlags">A flag for each camera inwhether it is essential or not</param>
		/// <param name="bufferSize">Number of combined frames the notification queue can hold</param>
		/// <param name="waitForNonEssentials">Is Flag to set NonEssential-camera framebuffer-waittime asynchronously (without slowing the thread) or synchronously (and therefore slowing the thread)</param>
		internal MultiFrameSource(IReadOnlyList<IPhysicalCamera> cameras, bool[] essentialCameraFlags, int bufferSize, bool waitForNonEssentials)
		{
			// Preconditions: buffer of one or more, at least one camera, one essential flag per
			// camera, at least one essential camera, and no camera listed twice, since cameras are
			// later looked up by reference to find their index.
			LegacyContract.Requires<ArgumentException>(bufferSize >= 1, "Buffer size must be at least 1.");
			LegacyContract.Requires<ArgumentException>(cameras.Count > 0, "At least one camera is needed.");
			LegacyContract.Requires<ArgumentException>(cameras.Count == essentialCameraFlags.Length, "The arrays must be of the same length.");
			LegacyContract.Requires<ArgumentException>(essentialCameraFlags.Any(flag => flag), "At least one camera must be essential.");
			LegacyContract.Requires<ArgumentException>(cameras.Distinct().Count() == cameras.Count, "All cameras must be unique.");

			this._cameras = cameras;
			this._bufferConfig = new CameraBufferConfig(cameras, essentialCameraFlags);
			// Holds the latest frame of each non-essential camera between combined frames, so it
			// can fill gaps in later frames.
			this._nonessentialBuffer = new CameraBufferData(cameras.Count);
			this._waitForNonEssentials = waitForNonEssentials;
			// Completed frames are handed to a background thread so subscribers never run inside
			// the camera callback or under the lock.
			this._frameNotifier = new BackgroundThreadQueuingNotifier<CameraBufferData>("MultiCamera", bufferSize, this.FrameNotifier_ItemProcessed);
			this._frameNotifier.BackgroundNotice += this.FrameNotifier_BackgroundNotice;

			// Subscribed last, after every field is set, because a frame can arrive as soon as the
			// handler is attached.
			this._cameras.ForEach(cam => cam.NewFrame += this.Camera_NewFrame);
		}

		public int CameraCount
		{
			get { return _cameras.Count; }
		}

		public int HighSpeedCameraCount
		{
			get { return _cameras.OfType<IHighSpeedCamera>().Count(); }
		}

		public event EventHandler<CameraMultiFrameEventArgs> NewFrame;

		public void Dispose()
		{
			lock (this._thisLock)
			{
				this._cameras.ForEach(cam => cam.NewFrame -= this.Camera_NewFrame);
				// Set under the lock so a frame callback already waiting on the lock does nothing
				// once disposal has begun.
				_eventsUnsubscribed = true;
				this._nonessentialBuffer.Dispose();

				if (this._composingBuffer != null)
				{
					this._composingBuffer.Dispose();
					this._composingBuffer = null;
				}
			}

			// Outside the lock, so a running background notification that needs the lock cannot
			// block disposal.
			_frameNotifier.Dispose();
		}

		private int CameraObjectToIndex(IPhysicalCamera camera)
		{
			for (int i = 0; i < _cameras.Count; i++)
			{
				if (_cameras[i] == camera)
				{
					return i;
				}
			}
			throw new ArgumentException("Specified camera object is not present in the collection.");
		}

		public DeviceCameraInfo[] GetMasterApplicableCameraInfos(int[] refCameraIds)
		{
			// Indexes are positions in the camera list; cameras that are not
			// hardware-synchronizable are left out of the result.
			return refCameraIds.Select(item => _cameras[item]).Where(item => item is IHardwareSynchronizable).Select(item => item.DeviceCameraInfo).ToArray();
		}

		/// <summary>
		/// Resets data received so far
		/// </summary>
		public void Reset()
		{
			lock (this._thisLock)
			{
				// Clears stored non-essential frames and the partly built frame, so the next
				// combined frame starts from new data only.
				this._nonessentialBuffer.ResetAll();

				var buffer = this._composingBuffer;
				if (buffer != null)
				{
					buffer.ResetAll();
				}
			}
		}
	}
}
