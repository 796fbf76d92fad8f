/*
 * Builds combined frames from per-camera events. Each frame is committed under a lock into a
 * composing buffer. Once every essential camera has delivered, the buffer is queued to a
 * background notifier that raises NewFrame, and the buffer is disposed after it is processed.
 */
using System.Collections.Generic;
using EvraRen.Domain.Cameras.CameraTypes;
using EvraRen.Utilities;
using EvraRen.Utilities.Contracts;


namespace EvraRen.Domain.Cameras
{
	public sealed partial class MultiFrameSource : IMultiFrameSourceInternal
	{
		#region private

		private void Camera_NewFrame(object sender, CameraSingleFrameEventArgs e)
		{
			lock (_thisLock)
			{
				if (_eventsUnsubscribed)
				{
					return;
				}
				int cameraIndex = CameraObjectToIndex((IPhysicalCamera)sender);
				if (_composingBuffer == null)
				{
					_composingBuffer = new CameraBufferData(CameraCount);
				}

				_bufferConfig.CommitNextFrame(cameraIndex, e.Info, e.Data, _composingBuffer, _nonessentialBuffer);

				// Nonessential gaps are filled from the latest nonessential frames. With
				// _waitForNonEssentials set, a composite still missing any of them is discarded.
				if (_bufferConfig.HaveAllFramesOfType(true, _composingBuffer))
				{
					_bufferConfig.CopyMissingNonessentialFrames(_nonessentialBuffer, _composingBuffer);
					if (!_waitForNonEssentials || _bufferConfig.HaveAllFramesOfType(false, _composingBuffer))
					{
						// True means the notifier took the buffer, so it is not disposed here;
						// FrameNotifier_ItemProcessed disposes it later.
						if (_frameNotifier.NotifyNonBlocking(_composingBuffer))
						{
							_composingBuffer = null;
						}
					}
					
					// A buffer that was not handed over is disposed, and the next frame starts a
					// fresh one.
					if (_composingBuffer != null)
					{
						_composingBuffer.Dispose();
						_composingBuffer = null;
					}
				}
			}
		}

		private void FrameNotifier_BackgroundNotice(object sender, CameraBufferData buffer)
		{
			NewFrame?.Invoke(this, new CameraMultiFrameEventArgs(buffer.Info, buffer.Data));
		}

		private void FrameNotifier_ItemProcessed(CameraBufferData buffer)
		{
			buffer.Dispose();
		}

		#endregion private one ends here

		#region fields

		private readonly CameraBufferConfig _bufferConfig;

		private readonly IReadOnlyList<IPhysicalCamera> _cameras;

		private readonly BackgroundThreadQueuingNotifier<CameraBufferData> _frameNotifier;

		private readonly CameraBufferData _nonessentialBuffer;

		private readonly bool _waitForNonEssentials;

		private CameraBufferData _composingBuffer;
		private bool _eventsUnsubscribed;
		private readonly object _thisLock = new object();

		#endregion fields ends here
	}
}
