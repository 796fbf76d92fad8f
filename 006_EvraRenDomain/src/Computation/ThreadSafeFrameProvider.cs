/*
 * Holds one reference-counted camera frame behind a lock, so one thread can replace it while
 * others take their own counted copies. The held reference is disposed when it is replaced or when
 * the provider is disposed.
 */
using System.Drawing;
using EvraRen.Domain.Cameras;
using EvraRen.Utilities;

namespace EvraRen.Domain.Computation
{
	internal class ThreadSafeFrameProvider : System.IDisposable
	{
		private CountedRef<CameraFrameData> _frame;
		private readonly object _frameLock = new object();

		public bool FrameIsNull => _frame == null;

		public Size FrameSize
		{
			get
			{
				lock (this._frameLock)
				{
					// Throws when no frame is set; check FrameIsNull first.
					return _frame.Value.Size;
				}
			}
		}

		public CountedRef<CameraFrameData> GetLocalFrameCopy()
		{
			lock (this._frameLock)
			{
				return _frame.CopyOrNull();
			}
		}

		public void SetFrame(CountedRef<CameraFrameData> frame)
		{
			lock (_frameLock)
			{
				RemoveFrameIfAny();
				_frame = frame.CopyOrNull();
			}
		}

		private void RemoveFrameIfAny()
		{
			if (this._frame == null)
			{
				return;
			}

			_frame.Dispose();
			_frame = null;
		}

		public void Dispose()
		{
			RemoveFrameIfAny();
		}
	}
}
