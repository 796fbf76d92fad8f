using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using EvraRen.Domain.Cameras;
using EvraRen.Utilities;

namespace EvraRen.Presenter.Base.Services
{
	/// <summary>
	/// Passed in ShownFramesEventHandler. Arguments for event fired when ImageViewer collects new frames to show.
	/// <see cref="ShownFramesEventType"/> specifies what kind of event is supposed to happen
	/// </summary>
	[ImmutableObject(true)]
	public sealed class ShownFramesEventArgs : EventArgs, ICloneable, IDisposable
	{
		/// <summary>
		/// Kind of event that is monitored and fired by presenter layer
		/// </summary>
		public ShownFramesEventType EventType { get; }

		/// <summary>
		/// In case of events other than None and FrameDataComputed it equals to frame index within active data set
		/// </summary>
		public int FrameIndexOrNegative { get; }

		/// <summary>
		/// ID of data set where event belongs to.
		/// </summary>
		public int BatchIdOrNegative { get; }

		/// <summary>
		/// Frames corresponding to scene data (if any) or frames from cameras.
		/// </summary>
		public IReadOnlyList<CountedRef<CameraFrameData>> Frames => _frames;

		/// <summary>
		/// These frames are owned copies made in the constructor. Dispose releases them, and the
		/// copies from Clone are separate, so each instance must be disposed.
		/// </summary>
		private readonly DisposableIList<CountedRef<CameraFrameData>> _frames;

		private ShownFramesEventArgs(ShownFramesEventType eventType, int frameIndex, int batchId,
			IEnumerable<CountedRef<CameraFrameData>> framesToCopy)
		{
			if (framesToCopy is null)
			{
				throw new ArgumentNullException(nameof(framesToCopy));
			}

			EventType = eventType;
			FrameIndexOrNegative = frameIndex;
			BatchIdOrNegative = batchId;
			// Each frame reference is copied with CopyOrNull, and null entries are allowed. The
			// list is materialized immediately, so later changes to the source do not affect the
			// event.
			_frames = framesToCopy.Select(frame => frame.CopyOrNull()).ToList().AsDisposable();
		}

		/// <summary>
		/// Data-computed events are always stale after a data clear. Other events are stale only
		/// when frames were cleared too and they point at a real frame index (0 or higher).
		/// </summary>
		internal bool IsInvalidAfterDataClear(bool framesClearedToo)
		{
			return EventType == ShownFramesEventType.FrameDataComputed || (framesClearedToo && FrameIndexOrNegative >= 0);
		}

		/// <inheritdoc />
		public object Clone() => new ShownFramesEventArgs(EventType, FrameIndexOrNegative, BatchIdOrNegative, Frames);

		/// <inheritdoc />
		public void Dispose() => _frames.Dispose();

		/// <summary>
		/// The None event uses -1 for both the frame index and the batch ID, and carries no frames.
		/// </summary>
		internal static ShownFramesEventArgs CreateNone()
			=> new ShownFramesEventArgs(ShownFramesEventType.None, -1, -1, new CountedRef<CameraFrameData>[] { });

		/// <summary>
		/// This overload holds frameAkaCameraCount null slots, keeping one entry per camera without
		/// copying any frame data.
		/// </summary>
		internal static ShownFramesEventArgs CreateSeekEvent(int frameIndex, int batchId, int frameAkaCameraCount)
			=> new ShownFramesEventArgs(ShownFramesEventType.SeekPerformed, frameIndex, batchId,
				// Frames these might need no copy.. So this isn't that expensive thou.
				Enumerable.Repeat((CountedRef<CameraFrameData>) null, frameAkaCameraCount));

		internal static ShownFramesEventArgs CreateSeekEvent(int frameIndex, int batchId,
			IEnumerable<CountedRef<CameraFrameData>> framesToCopy)
			=> new ShownFramesEventArgs(ShownFramesEventType.SeekPerformed, frameIndex, batchId, framesToCopy);

		internal static ShownFramesEventArgs CreateCameraEvent(int frameIndex, int batchId,
			IEnumerable<CountedRef<CameraFrameData>> framesToCopy)
			=> new ShownFramesEventArgs(ShownFramesEventType.CameraFramesArrived, frameIndex, batchId, framesToCopy);

		internal static ShownFramesEventArgs CreateDataEvent(int frameIndex, int batchId,
			IEnumerable<CountedRef<CameraFrameData>> framesToCopy)
			=> new ShownFramesEventArgs(ShownFramesEventType.FrameDataComputed, frameIndex, batchId, framesToCopy);
	}
}
