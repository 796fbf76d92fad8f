/*
 * Shared base for Sapera-backed cameras: it owns the SapLocation, a 32-frame buffer sized to the
 * current AOI, and the transfer that fills it. Subclasses supply the transfer through
 * CreateTransfer and say whether hardware timestamps exist. InitializeBufferAndTransfer must run
 * after the AOI is known and after any AOI change. Each end-of-frame notification is turned into a
 * copied frame event while the camera is running.
 */
using System;
using System.Reflection;
using DALSA.SaperaLT.SapClassBasic;
using log4net;
using EvraRen.Domain.Cameras.CameraTypes;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Domain.Cameras.Devices
{
	// ----------------------------------------------------------------
	internal abstract class SaperaBase : CameraBase
	{
		// --- SAPERA stuff --------------------------
		protected SapLocation Location;
		/// <summary>
		/// Number of frames in the Sapera buffer ring.
		/// </summary>
		private const int BufferCount = 32;
		protected SapBuffer Buffer;

		private SapTransfer _transfer;

		/// <summary>
		/// Counts every transfer notification, including those that arrive while not running, so
		/// frame ids can skip.
		/// </summary>
		private int _frameCount = 0;

		//----------------------------------------------------------------
		protected SaperaBase()
		{
			// Disable any status display for Sapera demo applications
			SapManager.DisplayStatusMode = SapManager.StatusMode.None;
			// SapManager is global, so each instance sets the display mode and adds another
			// subscription to the static Error event.
			SapManager.Error += SapManager_Error;
		}

		// ---------------------------------------------------------------
		protected abstract SapTransfer CreateTransfer(SapBuffer buffer);

		protected abstract bool CameraTimestampSupported { get; }

		//----------------------------------------------------------------
		protected override bool CanSetFpsWhileRunning
		{
			// Frame rate changes require the acquisition to be stopped.
			get { return false; }
		}

		public override void CloseCamera()
		{
			ReleaseBufferAndTransfer();
			IsOpen = false;
		}

		//----------------------------------------------------------------
		protected override void OnRequestStart()
		{
			// IsRunning is set before Grab, so the first notifications already pass the running
			// check in the transfer handler.
			IsRunning = true;
			_transfer.Grab();
		}

		//----------------------------------------------------------------
		protected override void OnRequestStop()
		{
			// Freeze lets the current frame finish; if the transfer has not stopped within 2000
			// ms, it is aborted, and only then is IsRunning cleared.
			_transfer.Freeze();
			if (!_transfer.Wait(2000))
			{
				_transfer.Abort();
			}
			IsRunning = false;
		}

		//----------------------------------------------------------------
		protected override void Release()
		{
			if (IsOpen)
			{
				CloseCamera();
			}

			// --- Release the Sapera-independent camera resources -------------
			if (Location != null)
			{
				Location.Dispose();
				Location = null;
			}
		}

		// ---------------------------------------------------------------
		protected void InitializeBufferAndTransfer()
		{
			// The buffer uses the current Aoi size in Mono8, one byte per pixel, so Aoi must
			// already be set.
			Buffer = new SapBufferWithTrash(BufferCount, Aoi.Width, Aoi.Height, SapFormat.Mono8, (SapBuffer.MemoryType)BufferCount);

			if (Buffer.Create() == false)
			{
				throw new InvalidOperationException("Error during SapBuffer creation!");
			}

			_transfer = CreateTransfer(Buffer);

			// To calculate the time for now exposed frame;
			_transfer.Pairs[0].EventType = SapXferPair.XferEventType.EndOfFrame;
			_transfer.Pairs[0].CounterStampTimeBase = SapXferPair.XferCounterStampTimeBase.Microseconds;

			// The handler is attached before Create.
			_transfer.XferNotify += SapTransfer_XferNotify;

			if (_transfer.Create() == false)
			{
				throw new InvalidOperationException("Error during SapTransfer creation!");
			}
		}

		// ---------------------------------------------------------------
		protected void ReleaseBufferAndTransfer()
		{
			if (_transfer != null)
			{
				if (_transfer.Initialized)
				{
					_transfer.Destroy();
				}
				_transfer.Dispose();
				_transfer = null;
			}
			if (Buffer != null)
			{
				if (Buffer.Initialized)
				{
					Buffer.Destroy();
				}
				Buffer.Dispose();
				Buffer = null;
			}
		}

		// ---------------------------------------------------------------
		private void SapTransfer_XferNotify(object sender, SapXferNotifyEventArgs args)
		{
			// The arrival time and wall-clock time are taken before anything else, so they are as
			// close as possible to the notification.
			double secsUntilArrival = PerfCounter.Instance.Seconds;
			double? timestampSecs = null;
			var tt = DateTime.Now;

			_frameCount++;

			if (!IsRunning) return;

			if (CameraTimestampSupported)
			{
				// The counter stamp is in microseconds: 2,500,000 gives 2.5 s.
				timestampSecs = Buffer.CounterStamp / 1000000.0;
			}

			var frameInfo = new CameraFrameInfo(
				_frameCount,
				tt,
				secsUntilArrival,
				timestampSecs);

			using (CountedRef<CameraFrameData> singleFrame = CameraFrameData.CreateCountedRef(Aoi.Width, Aoi.Height, withRgb: false))
			{
				IntPtr srcPtr;
				Buffer.GetAddress(out srcPtr);
				// Copies Width × Height bytes from the buffer: 640 × 480 is 307,200 bytes.
				System.Runtime.InteropServices.Marshal.Copy(srcPtr, singleFrame.Value.Data, 0, Aoi.Width * Aoi.Height);

				// The counted reference is disposed when the using block ends, after the event has
				// been raised.
				PostProcessAndFireNewFrameEvent(new CameraSingleFrameEventArgs(frameInfo, singleFrame));
			}
		}

		// ---------------------------------------------------------------
		void SapManager_Error(object sender, SapErrorEventArgs e)
		{
			Log.Warn($"Sapera error - Code: {e.Code}, Message: {e.Message}");
		}

		private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
	}
}
