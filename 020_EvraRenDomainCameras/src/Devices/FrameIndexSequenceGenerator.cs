/*
 * Drives a repeating frame counter from a high-resolution timer, so that a camera can replay a
 * fixed set of frame files in a loop. Each timer tick raises NextFrame with the owning camera as
 * sender, the running frame id and that id wrapped into the file range, and then advances the id.
 * The tick interval is derived from a frame rate in Hz, and it reaches the timer only when Start
 * is called. Disposal goes through Release, and only the owning camera can trigger it.
 */
using System;
using EvraRen.Utilities;

/* ---------------------------------------------------------------- */
namespace EvraRen.Domain.Cameras.Devices
{
	/// <summary>
	/// Carries one tick's data: FrameId keeps counting up without limit, while FrameFileIndex
	/// always lies in [0, TotalFrameCount).
	/// </summary>
	public class FrameIndexSequenceGeneratorEventArgs : EventArgs
	{
		public FrameIndexSequenceGeneratorEventArgs(int frameId, int frameFileIndex)
		{
			FrameId = frameId;
			FrameFileIndex = frameFileIndex;
		}

		public int FrameId { get; }
		public int FrameFileIndex { get; }
	}

	// ----------------------------------------------------------------
	public sealed class FrameIndexSequenceGenerator : IDisposable
	{
		// --------------------------------------------------------------------
		private readonly IPhysicalCamera _cameraOwner;
		private readonly HighResolutionTimer _timer;
		private readonly int _totalFrameCount;

		/// <summary>
		/// Makes Dispose idempotent, so a second Dispose or Release does not unsubscribe or dispose
		/// the timer again.
		/// </summary>
		private bool _disposed = false;

		internal FrameIndexSequenceGenerator(double requiredFps, IPhysicalCamera cameraOwner, int totalFrameCount)
		{
			// A count below 2 is rejected, so FrameFileIndex always has a divisor of at least 2
			// and never divides by zero.
			if (totalFrameCount < 2)
			{
				throw new ArgumentException("At least 2 frames are required.", nameof(totalFrameCount));
			}

			_timer = new HighResolutionTimer();

			if (cameraOwner == null) throw new ArgumentNullException(nameof(cameraOwner));
			_cameraOwner = cameraOwner;
			_totalFrameCount = totalFrameCount;

			ChangeFrequency(requiredFps);

			_timer.Tick += Timer_Tick; // don't forget to unsubscribe the event (_timer dispose does not do it)
		}

		// --------------------------------------------------------------------
		internal event EventHandler<FrameIndexSequenceGeneratorEventArgs> NextFrame;

		// --------------------------------------------------------------------
		internal int TotalFrameCount
		{
			get
			{
				return _totalFrameCount;
			}
		}

		// --------------------------------------------------------------------
		private int _frameId;

		private int FrameFileIndex
		{
			get
			{
				// Wraps the running id into the file range: with 5 files, frame id 7 maps to file
				// index 2.
				return _frameId % _totalFrameCount;
			}
		}

		// --------------------------------------------------------------------
		void IDisposable.Dispose()
		{
			if (!_disposed)
			{
				_timer.Tick -= Timer_Tick;
				_timer.Dispose();
				_disposed = true;
			}
		}

		// --------------------------------------------------------------------
		private uint _timerIntervalMs;

		// --------------------------------------------------------------------
		internal void Start()
		{
			_timer.Start(_timerIntervalMs, true);
		}

		internal void Stop()
		{
			_timer.Stop();
		}

		/// <summary>
		/// Accepts frequencies in (0, 1000] Hz and truncates the period: 30 Hz gives 1000/30 =
		/// 33.3, stored as 33 ms; 1000 Hz gives 1 ms; 0.5 Hz gives 2000 ms. Calling this while the
		/// timer runs changes nothing until Start is called again.
		/// </summary>
		internal void ChangeFrequency(double freqHz)
		{
			if (freqHz <= 0 || freqHz > 1000)
			{
				throw new ArgumentOutOfRangeException(nameof(freqHz), "freqHz must be in the range of (0;1000>.");
			}
			_timerIntervalMs = (uint)(1000 / freqHz);
		}

		// --------------------------------------------------------------------
		private void Timer_Tick(object sender, EventArgs e)
		{
			// The event is raised before the id is incremented, so handlers see the id of the
			// current tick.
			NextFrame?.Invoke(_cameraOwner, new FrameIndexSequenceGeneratorEventArgs(_frameId, FrameFileIndex));
			_frameId++;
		}

		// --------------------------------------------------------------------
		internal void Release(IPhysicalCamera currentCamera)
		{
			// Another camera that calls Release cannot dispose a generator it does not own; the
			// call is then ignored.
			if (_cameraOwner == currentCamera)
			{
				((IDisposable)this).Dispose();
			}
		}
	}
}
