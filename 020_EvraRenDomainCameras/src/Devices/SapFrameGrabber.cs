/*
 * Combines a Sapera frame grabber, which is created from a config file and performs the image
 * acquisition, with a separate Camera Link camera that holds exposure, gain, frame rate, sync and
 * identity. The grabber must be paired with that camera through TryAssociateCamera before
 * OpenCamera. After pairing, most camera properties and every sync call are forwarded to it. The
 * grabber itself owns the readout region and, through SaperaBase, the buffer and transfer.
 */
using System;
using System.Drawing;
using DALSA.SaperaLT.SapClassBasic;
using EvraRen.Domain.Cameras.CameraTypes;

namespace EvraRen.Domain.Cameras.Devices
{
	// ----------------------------------------------------------------
	internal sealed class SapFrameGrabber : SaperaBase, ICameraLinkFrameGrabber, IHardwareSynchronizable
	{
		// --- SAPERA stuff --------------------------
		private SapAcquisition _acquisition;

		// Don't use IImageSensorCamera here because its implementation will not be changed
		private ICameraLinkCamera _camera;

		private Rectangle _aoi;

		/// <summary>
		/// This flag is OR'ed into the associated camera's brand value in DeviceCameraInfo.
		/// </summary>
		private const int SaperaBasedBrandFlag = 2048;

		// ---------------------------------------------------------------
		public SapFrameGrabber(string serverName, int deviceIndex, string configFile)
		{
			Location = new SapLocation(serverName, deviceIndex);
			_acquisition = new SapAcquisition(Location, configFile);
			// The handler is attached before Create.
			_acquisition.AcqNotify += Acquisition_AcqNotify;

			if (_acquisition.Create() == false)
			{
				throw new InvalidOperationException("Error during SapAcquisition creation!");
			}

			int frameHeightMaxPixels;
			// The readout region from the config file at construction becomes MaxFrameSize.
			_acquisition.GetParameter(SapAcquisition.Prm.READOUT_ROI_HEIGHT, out frameHeightMaxPixels);

			int frameWidthMaxPixels;
			_acquisition.GetParameter(SapAcquisition.Prm.READOUT_ROI_WIDTH, out frameWidthMaxPixels);

			MaxFrameSize = new Size(frameWidthMaxPixels, frameHeightMaxPixels);
		}

		// ---------------------------------------------------------------
		public bool TryAssociateCamera(ICameraLinkCamera camera)
		{
			if (_camera != null)
			{
				throw new InvalidOperationException("Camera is already associated!");
			}
			if (camera == null)
			{
				throw new ArgumentNullException();
			}

			bool associated = camera.SerialPortName.IndexOf(_acquisition.SerialPortName, StringComparison.OrdinalIgnoreCase) >= 0;
			if (associated)
			{
				_camera = camera;
			}

			return associated;
		}

		// ---------------------------------------------------------------
		public override Rectangle Aoi
		{
			get
			{
				return _aoi;
			}
			set
			{
				// The buffers depend on the AOI size, so they are freed before the change and
				// rebuilt at the end.
				ReleaseBufferAndTransfer();

				// Check AOI alignment
				int horIncrement;
				_acquisition.GetCapability(SapAcquisition.Cap.DYNAMIC_HOR_ALIGN_PIXEL_COUNT, out horIncrement);

				int verIncrement;
				_acquisition.GetCapability(SapAcquisition.Cap.DYNAMIC_VER_ALIGN_LINE_COUNT, out verIncrement);

				int xIncrement;
				_acquisition.GetCapability(SapAcquisition.Cap.DYNAMIC_X_ALIGN_PIXEL_COUNT, out xIncrement);

				// Each value is rounded down to the grabber's alignment: a width of 1030 with a
				// horizontal increment of 16 gives 1024.
				value.Width = value.Width - (value.Width % horIncrement);
				value.Height = value.Height - (value.Height % verIncrement);
				value.X = value.X - (value.X % xIncrement);

				// The width and height are staged without commit, and the X write commits all
				// three together. Only width, height and X are written to the acquisition.
				_acquisition.SetParameter(SapAcquisition.Prm.READOUT_ROI_WIDTH, value.Width, commit: false);
				_acquisition.SetParameter(SapAcquisition.Prm.READOUT_ROI_HEIGHT, value.Height, commit: false);
				_acquisition.SetParameter(SapAcquisition.Prm.READOUT_ROI_X, value.X, commit: true);

				// The aligned rectangle is stored and passed on to the camera, so grabber and
				// camera use the same region.
				_aoi = value;

				((IPropertyCameraWithAoi)_camera).Aoi = _aoi;

				InitializeBufferAndTransfer();

				FirePropertyChanged(LiveCameraPropertyName.Aoi);
			}
		}

		// ---------------------------------------------------------------
		public override DeviceCameraInfo DeviceCameraInfo
		{
			get
			{
				// The reported ID and name are the camera's, while the brand is tagged with the
				// Sapera flag.
				var brandType = (ActiveCameraDeviceBrandType)(SaperaBasedBrandFlag | (int)_camera.DeviceCameraInfo.BrandType);
				string cameraId = _camera.DeviceCameraInfo.CameraId;
				string cameraName = _camera.DeviceCameraInfo.CameraName;

				return new DeviceCameraInfo(brandType, cameraId, true, cameraName, false, 0);
			}
		}

		// ---------------------------------------------------------------
		public override CameraSupportedFeature SupportedFeaturesWhenOpen
		{
			get
			{
				return _camera.SupportedFeaturesWhenOpen;
			}
		}

		public override DecimalValueAndRange ShutterMs
		{
			get
			{
				return _camera.ShutterMs;
			}
			set
			{
				_camera.ShutterMs = value;
				FirePropertyChanged(LiveCameraPropertyName.ShutterMs);
			}
		}

		public override DecimalValueAndRange GainIso
		{
			get
			{
				return _camera.GainIso;
			}
			set
			{
				_camera.GainIso = value;
				FirePropertyChanged(LiveCameraPropertyName.GainIso);
			}
		}

		protected override DecimalValueAndRange GetFps()
		{
			return _camera.Fps;
		}

		/// <summary>
		/// Only Value is set on the object passed to the camera.
		/// </summary>
		protected override void SetFpsToCamera(decimal fps)
		{
			_camera.Fps = new DecimalValueAndRange { Value = fps };
			FirePropertyChanged(LiveCameraPropertyName.Fps);
		}

		/// <summary>
		/// When the camera cannot evaluate data flow, an empty info object is returned instead of
		/// the base estimate.
		/// </summary>
		public override CameraDataFlowInfo GetEstimatedDataFlowInfo()
		{
			if (_camera.SupportsDataFlowEvaluation)
			{
				return base.GetEstimatedDataFlowInfo();
			}
			return new CameraDataFlowInfo();
		}

		// ---------------------------------------------------------------
		public override void OpenCamera()
		{
			if (_camera == null)
			{
				throw new InvalidOperationException("A Camera Link camera must be set!");
			}

			if (IsOpen)
			{
				throw new System.IO.IOException("Camera device is already opened!");
			}

			// The camera is opened first; then the current readout region is read from the grabber
			// to form _aoi and size the buffers.
			_camera.OpenCamera();

			int width;
			_acquisition.GetParameter(SapAcquisition.Prm.READOUT_ROI_WIDTH, out width);

			int height;
			_acquisition.GetParameter(SapAcquisition.Prm.READOUT_ROI_HEIGHT, out height);

			int aoiX;
			_acquisition.GetParameter(SapAcquisition.Prm.READOUT_ROI_X, out aoiX);

			int aoiY;
			_acquisition.GetParameter(SapAcquisition.Prm.READOUT_ROI_Y, out aoiY);

			_aoi = new Rectangle(aoiX, aoiY, width, height);

			InitializeBufferAndTransfer();

			IsOpen = true;
		}

		public override void CloseCamera()
		{
			// The grabber's buffer and transfer are released before the associated camera is
			// closed.
			base.CloseCamera();
			_camera.CloseCamera();
		}

		// ---------------------------------------------------------------
		protected override void Release()
		{
			base.Release();

			// --- Release the Sapera-allocated Camera-specific resources -------------
			if (_acquisition != null)
			{
				if (_acquisition.Initialized)
				{
					_acquisition.Destroy();
				}
				_acquisition.Dispose();
				_acquisition = null;
			}
		}

		// ---------------------------------------------------------------
		public CameraSyncMode SupportedSyncModes => ((IHardwareSynchronizable)_camera).SupportedSyncModes;
		public void SetFwBusSyncOn(bool broadcast) => ((IHardwareSynchronizable)_camera).SetFwBusSyncOn(broadcast);
		public void SetMasterSyncOn(MasterCameraTriggerParameters masterPars, SlaveCameraTriggerParameters slavePars) => ((IHardwareSynchronizable)_camera).SetMasterSyncOn(masterPars, slavePars);
		public void SetSlaveSyncOn(SlaveCameraTriggerParameters slavePars) => ((IHardwareSynchronizable)_camera).SetSlaveSyncOn(slavePars);
		public void SetExternalSyncOn(SlaveCameraTriggerParameters slavePars) => ((IHardwareSynchronizable)_camera).SetExternalSyncOn(slavePars);

		public void SetSyncOff() => ((IHardwareSynchronizable)_camera).SetSyncOff();

		protected override bool CameraTimestampSupported
		{
			get
			{
				return _acquisition.TimeStampAvailable;
			}
		}

		// ---------------------------------------------------------------
		protected override SapTransfer CreateTransfer(SapBuffer buffer)
		{
			return new SapAcqToBuf(_acquisition, Buffer);
		}

		// ---------------------------------------------------------------
		private void Acquisition_AcqNotify(object sender, SapAcqNotifyEventArgs e)
		{
		}
	}
}
