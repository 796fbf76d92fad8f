/*
 * Creates and caches OpenGL textures for the UI through GLResourceManager. Color-scale,
 * pseudo-color and logo textures are found by label and created or refreshed on demand. Camera
 * frame textures are kept in a static dictionary keyed by frame, and each entry is dropped and its
 * texture disposed when its frame raises Disposing or the last active rendering context is
 * destroyed. All access to that dictionary, and its one-time event hookup, happens under a single
 * lock.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using EvraRen.Domain.Cameras;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.LicenseManager;
using EvraRen.Utilities.DomainTools;

using OpenGLCanvasBase;

using Sobriety.Geometry;

namespace EvraRen.UI.Base
{
	/// <summary>
	/// Helper class with related methods for classes using OpenGLCanvasBase
	/// </summary>
	public static class OpenGLCanvasHelper
	{
		private static readonly string PseudoColorsTextureLabel = "Pseudo Colors";
		private static readonly string ColorScaleTextureLabel = "Color Scale";
		private static readonly string CircularColorScaleTextureLabel = "Circular Color Scale";
		private static readonly string LogoTextureLabel = "Logo";

		/// <summary>
		/// Guards FrameTextures and _init; every read or change of either, including in the two
		/// event handlers, takes this lock.
		/// </summary>
		private static readonly object FrameTextureLock = new object();

		private static readonly Dictionary<CameraFrameData, CountedRef<ManagedTexture>> FrameTextures =
			new Dictionary<CameraFrameData, CountedRef<ManagedTexture>>();

		/// <summary>
		/// Set once DestroyingLastActiveRC has been subscribed, so that handler is attached at most
		/// once.
		/// </summary>
		private static bool _init = false;

		public static CountedRef<ManagedTexture> GetPseudoColorsTexture()
		{
			// The texture is built only when the label lookup returns null; later calls reuse the
			// one registered under this label, so the scale resource is uploaded once.
			CountedRef<ManagedTexture> pseudoColorsTexture = GLResourceManager.Instance.FindTexture(PseudoColorsTextureLabel);
			if (pseudoColorsTexture == null)
			{
				bool doNotUseImmutableTextureStorage = SettingsLocator.Instance.GetSettings<SystemSettings>().DebuggingParameters
					.DoNotUseImmutableTextureStorage;
				pseudoColorsTexture = GLResourceManager.Instance.CreateOrUpdateTexture(null, PseudoColorsTextureLabel, Properties.UIBaseResources.scale, 0, true, true, isProcessedImage: false, doNotUseImmutableTextureStorage: doNotUseImmutableTextureStorage);
			}

			return pseudoColorsTexture;
		}

		public static CountedRef<ManagedTexture> GetColorScaleTexture(uint[] colorScale)
		{
			bool doNotUseImmutableTextureStorage = SettingsLocator.Instance.GetSettings<SystemSettings>().DebuggingParameters
				.DoNotUseImmutableTextureStorage;
			var colorScaleTexture = GLResourceManager.Instance.FindTexture(ColorScaleTextureLabel);
			// Unlike the pseudo-color texture, this always calls CreateOrUpdateTexture, passing
			// the found texture or null, so the data is replaced on each call. BitConverter splits
			// each uint into four bytes in machine byte order, so a three-entry scale gives 12
			// bytes while the count passed is 3.
			colorScaleTexture = GLResourceManager.Instance.CreateOrUpdateTexture(colorScaleTexture, ColorScaleTextureLabel, colorScale.SelectMany(BitConverter.GetBytes).ToArray(), colorScale.Length,
				true, true, doNotUpdateIfCreateSucceeded: false, oldDataIsObsolete: false, doNotUseImmutableTextureStorage: doNotUseImmutableTextureStorage);
			return colorScaleTexture;
		}

		public static CountedRef<ManagedTexture> GetCircularColorScaleTexture(uint[] circularColorScale)
		{
			bool doNotUseImmutableTextureStorage = SettingsLocator.Instance.GetSettings<SystemSettings>().DebuggingParameters
				.DoNotUseImmutableTextureStorage;
			var circularColorScaleTexture = GLResourceManager.Instance.FindTexture(CircularColorScaleTextureLabel);
			// Same refresh-on-every-call path as GetColorScaleTexture, under its own label.
			circularColorScaleTexture = GLResourceManager.Instance.CreateOrUpdateTexture(circularColorScaleTexture, CircularColorScaleTextureLabel,
				circularColorScale.SelectMany(BitConverter.GetBytes).ToArray(), circularColorScale.Length,
				true, true, doNotUpdateIfCreateSucceeded: false, oldDataIsObsolete: false, doNotUseImmutableTextureStorage: doNotUseImmutableTextureStorage);
			return circularColorScaleTexture;
		}

		public static CountedRef<ManagedTexture> GetLogoTexture()
		{

			CountedRef<ManagedTexture> logoTexture = GLResourceManager.Instance.FindTexture(LogoTextureLabel);
			if (logoTexture == null)
			{
				// The logo bitmap is copied from the current license mapper only when no texture
				// carries the logo label, and the copy is disposed once the upload call returns.
				using (Bitmap logoBitmap = new Bitmap(RegistrationManager.Instance.CurrentMapper.LargeLogo))
				{
					bool doNotUseImmutableTextureStorage = SettingsLocator.Instance.GetSettings<SystemSettings>().DebuggingParameters
						.DoNotUseImmutableTextureStorage;
					logoTexture = GLResourceManager.Instance.CreateOrUpdateTexture(null, LogoTextureLabel, logoBitmap, 0, false,
						false, isProcessedImage: false, doNotUseImmutableTextureStorage: doNotUseImmutableTextureStorage);
				}
			}
			return logoTexture;
		}

		public static CountedRef<ManagedTexture> GetOrUpdateTexture(this CameraFrameData cameraFrameData, CountedRef<ManagedTexture> oldTexture)
		{
			if (cameraFrameData?.Data == null)
			{
				return null;
			}

			bool doNotUseImmutableTextureStorage = SettingsLocator.Instance.GetSettings<SystemSettings>().DebuggingParameters
				.DoNotUseImmutableTextureStorage;

			bool subpixelInterpolation = SettingsLocator.Instance.GetSettings<PresentationSettings>().MetrologyToolParameters.SubpixelModeEnabled;
			lock (FrameTextureLock)
			{
				CountedRef<ManagedTexture> texture;
				FrameTextures.TryGetValue(cameraFrameData, out texture);

				// A cached texture is reused only while its interpolation matches the current
				// subpixel setting, and oldTexture is then ignored; toggling the setting forces a
				// rebuild on the next call.
				if (texture != null && texture.Value.InterpolationEnabled == subpixelInterpolation)
				{
					return texture;
				}

				// Built from BestData rather than Data, with the frame's size and RGB flag;
				// oldTexture is passed so the manager may update it instead of creating a new one.
				texture = GLResourceManager.Instance.CreateOrUpdateTexture(
					oldTexture,
					null,
					cameraFrameData.BestData,
					0,
					cameraFrameData.Width,
					cameraFrameData.Height,
					cameraFrameData.IsBestDataRgb,
					false,
					subpixelInterpolation,
					true,
					doNotUseImmutableTextureStorage);

				// Finds at most one earlier entry, either for this same frame object or holding
				// the very texture reference just returned; matching here is by reference, while
				// TryGetValue above uses the dictionary's key comparison.
				var oldStuff = FrameTextures.FirstOrDefault(
					item => ReferenceEquals(item.Key, cameraFrameData) || ReferenceEquals(item.Value, texture));

				// A default pair means no match; otherwise that entry's Disposing subscription,
				// its texture reference and its key are all released before the new pair is added.
				if (!oldStuff.Equals(default(KeyValuePair<CameraFrameData, CountedRef<ManagedTexture>>)))
				{
					oldStuff.Key.Disposing -= cameraFrameData_Disposing;
					oldStuff.Value.Dispose();
					FrameTextures.Remove(oldStuff.Key);
				}

				FrameTextures.Add(cameraFrameData, texture);
				cameraFrameData.Disposing += cameraFrameData_Disposing;

				if (!_init)
				{
					// Hooked on the first cached texture only; _init stays true after the cache is
					// cleared, and this subscription is never removed.
					ManagedRenderingContext.DestroyingLastActiveRC += ManagedRenderingContext_DestroyingLastActiveRC;
					_init = true;
				}

				return texture;
			}
		}

		/// <summary>
		/// Builds a frame texture the same way but keeps no record of it: it is neither stored in
		/// FrameTextures nor tied to the frame's Disposing event, so nothing in this class disposes
		/// it.
		/// </summary>
		public static CountedRef<ManagedTexture> GetOrUpdateStandaloneTexture(this CameraFrameData cameraFrameData, CountedRef<ManagedTexture> oldTexture)
		{
			if (cameraFrameData?.Data == null)
			{
				return null;
			}

			bool doNotUseImmutableTextureStorage = SettingsLocator.Instance.GetSettings<SystemSettings>().DebuggingParameters
				.DoNotUseImmutableTextureStorage;
			bool subpixelInterpolation = SettingsLocator.Instance.GetSettings<PresentationSettings>().MetrologyToolParameters.SubpixelModeEnabled;
			CountedRef<ManagedTexture> standaloneTexture = GLResourceManager.Instance.CreateOrUpdateTexture(
				oldTexture,
				null,
				cameraFrameData.BestData,
				0,
				cameraFrameData.Width,
				cameraFrameData.Height,
				cameraFrameData.IsBestDataRgb,
				false,
				subpixelInterpolation,
				true,
				doNotUseImmutableTextureStorage);

			return standaloneTexture;
		}

		private static void cameraFrameData_Disposing(object sender, EventArgs e)
		{
			var cameraFrameData = (CameraFrameData)sender;

			lock (FrameTextureLock)
			{
				CountedRef<ManagedTexture> frameTexture;
				// A frame with no entry, for example one whose entry was already replaced or
				// cleared, is ignored.
				if (!FrameTextures.TryGetValue(cameraFrameData, out frameTexture))
				{
					return;
				}

				cameraFrameData.Disposing -= cameraFrameData_Disposing;
				frameTexture.Dispose();
				FrameTextures.Remove(cameraFrameData);
			}
		}

		/// <summary>
		/// Every cached frame texture is disposed and the cache emptied, so later calls rebuild
		/// textures from their frames.
		/// </summary>
		private static void ManagedRenderingContext_DestroyingLastActiveRC(object sender, EventArgs e)
		{
			lock (FrameTextureLock)
			{
				foreach (var item in FrameTextures)
				{
					item.Key.Disposing -= cameraFrameData_Disposing;
					item.Value.Dispose();
				}

				FrameTextures.Clear();
			}
		}
	}
}
