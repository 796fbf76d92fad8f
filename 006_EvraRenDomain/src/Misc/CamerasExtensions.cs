using DigitalImageCorrelation;
using EvraRen.Domain.Cameras;
using System;
using System.Runtime.CompilerServices;

namespace EvraRen.Domain.Misc
{
	/// <summary>
	/// Caches one DicImage per frame and disposes it together with the frame; the weak table lets a
	/// collected frame drop its entry without disposal.
	/// </summary>
	public static class CamerasExtensions
	{
		private static readonly ConditionalWeakTable<CameraFrameData, DicImage> DicImages = new ConditionalWeakTable<CameraFrameData, DicImage>();

		private static readonly object DicImagesSyncRoot = new object();

		public static DicImage GetDicImage(this CameraFrameData cameraFrameData)
		{
			// The lock makes lookup, creation and event subscription one step, so two threads
			// never build or subscribe twice for the same frame.
			lock (DicImagesSyncRoot)
			{
				if (DicImages.TryGetValue(cameraFrameData, out DicImage result))
				{
					return result;
				}
				result = new DicImage(cameraFrameData.AsMatrix());
				DicImages.Add(cameraFrameData, result);

				// Subscribed only when the image is first created, so the handler runs once per
				// frame.
				cameraFrameData.Disposing += cameraFrameData_Disposing;
				return result;
			}
		}

		private static void cameraFrameData_Disposing(object sender, EventArgs e)
		{
			lock (DicImagesSyncRoot)
			{
				var cameraFrameData = (CameraFrameData)sender;
				if (!DicImages.TryGetValue(cameraFrameData, out DicImage curImage))
				{
					throw new InvalidOperationException("This should not happen."); // the image, that is being disposed, is not in the dictionary - this should really not happen
				}

				cameraFrameData.Disposing -= cameraFrameData_Disposing; // we are removing it from the dictionary and disposing it so we no longer need to subscribe to its disposing event
				// Disposed before removal while the lock is still held, so no other thread can
				// fetch the image mid-dispose.
				curImage.Dispose();
				DicImages.Remove(cameraFrameData);
			}
		}
	}
}
