/*
 * Implements a Sapera camera that is controlled through named GenICam-style features on a
 * SapAcqDevice. Getters and setters for shutter, gain, frame rate and AOI read or write those
 * features, and a shared SapFeature object supplies each feature's min, max and increment. Because
 * that object exists only between OpenCamera and CloseCamera, range queries need an open camera.
 * Hardware sync supports only an external trigger. While trigger mode is on, the device frame rate
 * is not used: the requested rate is kept locally in _extTriggerFps, and the reported maximum is
 * capped by shutter time and trigger delay. SaperaBase handles frame buffers, transfer and frame
 * events.
 */
using System;
using System.Drawing;
using DALSA.SaperaLT.SapClassBasic;
using EvraRen.Domain.Cameras.CameraTypes;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Domain.Cameras.Devices
{
	// ----------------------------------------------------------------
	internal sealed class SapCamera : SaperaBase, IHardwareSynchronizable
	{
		// --- SAPERA stuff --------------------------
		private SapAcqDevice _acqDevice;
		/// <summary>
		/// Reused by every range lookup: GetFeatureInfo fills it with the metadata of one feature
		/// at a time, so its contents belong to whichever feature was queried last.
		/// </summary>
		private SapFeature _feature;

		// --- Constants individual to device type ---------------------------------
		private const int InputTriggerDelayUs = 50;

		private const string DeviceIdFeature = "DeviceID";
		private const string ModelNameFeature = "DeviceModelName";

		private const string TriggerModeFeature = "TriggerMode";
		private const string TriggerSourceFeature = "TriggerSource";
		private const string TriggerActivationFeature = "TriggerActivation";

		private const string ExposureTimeFeature = "ExposureTimeAbs";
		private const string GainFeature = "GainRaw";
		private const string FrameRateFeature = "AcquisitionFrameRateAbs";
		private const string TriggerDelayFeature = "TriggerDelayAbs";

		/// <summary>
		/// Frame rate that GetFps reports while trigger mode is On; SetExternalSyncOn and
		/// SetFpsToCamera set it.
		/// </summary>
		private double _extTriggerFps;

		// --- Constants individual to device type ---------------------------------
		private const string AoiWidthFeature = "Width";
		private const string AoiHeightFeature = "Height";
		private const string OffsetXFeature = "OffsetX";
		private const string OffsetYFeature = "OffsetY";

		/// <summary>
		/// Cached AOI, refreshed from values read back from the device after OpenCamera or the Aoi
		/// setter, so it holds what the device accepted, not what was requested.
		/// </summary>
		private Rectangle _aoi;

		// --- Constants individual to device type ---------------------------------
		private const string FrameWidthFeature = "SensorWidth";
		private const string FrameHeightFeature = "SensorHeight";

		// ---------------------------------------------------------------
		private readonly System.Collections.Generic.Dictionary<int, string> _pinNumberToLineStringMapper = new System.Collections.Generic.Dictionary<int, string>
		{
			{ 0, "Line1" },
			{ 1, "Line2" }
		};

		// ---------------------------------------------------------------
		public SapCamera(string serverName)
		{
			// Device index 0 on the named server; Create must succeed here, or the object cannot
			// be used at all.
			Location = new SapLocation(serverName, 0);
			_acqDevice = new SapAcqDevice(Location);

			if (_acqDevice.Create() == false)
			{
				throw new InvalidOperationException("Error during SapAcqDevice creation!");
			}
		}

		// ---------------------------------------------------------------
		public override DeviceCameraInfo DeviceCameraInfo
		{
			get
			{
				CheckFeatureAvailability(DeviceIdFeature, ModelNameFeature);

				string cameraId;
				_acqDevice.GetFeatureValue(DeviceIdFeature, out cameraId);

				string modelName;
				_acqDevice.GetFeatureValue(ModelNameFeature, out modelName);

				// The brand is fixed as Sapera, and the ID and model name come straight from the
				// device features.
				return new DeviceCameraInfo(ActiveCameraDeviceBrandType.Sapera, cameraId, true, modelName, false, 0);
			}
		}

		// ---------------------------------------------------------------
		public override CameraSupportedFeature SupportedFeaturesWhenOpen
		{
			get
			{
				return CameraSupportedFeature.ShutterMs | CameraSupportedFeature.GainIso | CameraSupportedFeature.AoiPosition | CameraSupportedFeature.AutoShutter | CameraSupportedFeature.AutoFunctionAoi;
			}
		}

		// ---------------------------------------------------------------

		public CameraSyncMode SupportedSyncModes => CameraSyncMode.ExternalTrigger;

		public void SetFwBusSyncOn(bool broadcast) => throw new InvalidOperationException("Device does not support this synchronization mode.");

		public void SetMasterSyncOn(MasterCameraTriggerParameters masterPars, SlaveCameraTriggerParameters slavePars) => throw new InvalidOperationException("Device does not support this synchronization mode.");

		public void SetSlaveSyncOn(SlaveCameraTriggerParameters slavePars) => throw new InvalidOperationException("Device does not support this synchronization mode.");

		/// <summary>
		/// Reads the current rate into _extTriggerFps before trigger mode is turned on. At that
		/// point GetFps still sees trigger mode Off and returns the device frame rate, so that rate
		/// carries over into triggered operation. For example, pin 1 with RisingNotFalling false
		/// selects Line2 on the falling edge.
		/// </summary>
		public void SetExternalSyncOn(SlaveCameraTriggerParameters slavePars)
		{
			ThrowWhenSyncCannotBeChanged();
			CheckFeatureAvailability(TriggerModeFeature, TriggerSourceFeature, TriggerActivationFeature);
			_extTriggerFps = (double)GetFps().Value;

			string pinNumberString = _pinNumberToLineStringMapper.ContainsKey(slavePars.InputPinNumber) ? _pinNumberToLineStringMapper[slavePars.InputPinNumber] : "Line1";
			string risingString = slavePars.RisingNotFalling ? "RisingEdge" : "FallingEdge";

			_acqDevice.SetFeatureValue(TriggerModeFeature, "On");
			_acqDevice.SetFeatureValue(TriggerSourceFeature, pinNumberString);
			_acqDevice.SetFeatureValue(TriggerActivationFeature, risingString);
		}

		public void SetSyncOff()
		{
			ThrowWhenSyncCannotBeChanged();
			CheckFeatureAvailability(TriggerModeFeature);

			_acqDevice.SetFeatureValue(TriggerModeFeature, "Off");
		}

		/// <summary>
		/// Trigger settings may change only when the camera is open and not grabbing.
		/// </summary>
		private void ThrowWhenSyncCannotBeChanged()
		{
			if (IsOpen == false || IsRunning)
			{
				throw new InvalidOperationException("Camera must be open and not running.");
			}
		}

		// ---------------------------------------------------------------

		public override DecimalValueAndRange ShutterMs
		{
			// The device value and range are divided by 1000 for the millisecond property: 5000
			// reads as 5 ms. _feature must exist, so the camera has to be open.
			get
			{
				CheckFeatureAvailability(ExposureTimeFeature);

				double value;
				_acqDevice.GetFeatureValue(ExposureTimeFeature, out value);

				_acqDevice.GetFeatureInfo(ExposureTimeFeature, _feature);

				double min;
				_feature.GetValueMin(out min);

				double max;
				_feature.GetValueMax(out max);

				return new DecimalValueAndRange
				{
					Minimum = (decimal)min / 1000,
					Maximum = (decimal)max / 1000,
					Value = (decimal)value / 1000
				};
			}
			set
			{
				CheckFeatureAvailability(ExposureTimeFeature);
				// The inverse scaling: 2.5 ms is written as 2500.
				_acqDevice.SetFeatureValue(ExposureTimeFeature, (double)(value.Value * 1000));

				FirePropertyChanged(LiveCameraPropertyName.ShutterMs);
			}
		}

		public override DecimalValueAndRange GainIso
		{
			get
			{
				CheckFeatureAvailability(GainFeature);

				int value;
				_acqDevice.GetFeatureValue(GainFeature, out value);

				_acqDevice.GetFeatureInfo(GainFeature, _feature);

				int min;
				_feature.GetValueMin(out min);

				int max;
				_feature.GetValueMax(out max);

				return new DecimalValueAndRange
				{
					Minimum = min,
					Maximum = max,
					Value = value
				};
			}
			set
			{
				CheckFeatureAvailability(GainFeature);
				// The raw gain is an integer, so the decimal cast truncates: 3.7 is written as 3.
				_acqDevice.SetFeatureValue(GainFeature, (int)value.Value);

				FirePropertyChanged(LiveCameraPropertyName.GainIso);
			}
		}

		/// <summary>
		/// Without a trigger, the result is the device's frame rate and range. With the trigger on,
		/// the value is the stored _extTriggerFps, and the maximum is capped by the shortest frame
		/// period. For example, a trigger delay of 100, plus 50, gives 0.15 ms; with a 10 ms
		/// shutter, the cap is 1000 / 10.15 ≈ 98.5 fps.
		/// </summary>
		protected override DecimalValueAndRange GetFps()
		{
			CheckFeatureAvailability(TriggerModeFeature);
			CheckFeatureAvailability(FrameRateFeature);

			double value;
			_acqDevice.GetFeatureValue(FrameRateFeature, out value);

			_acqDevice.GetFeatureInfo(FrameRateFeature, _feature);

			double min;
			_feature.GetValueMin(out min);
			double max;
			_feature.GetValueMax(out max);

			string triggerMode;
			_acqDevice.GetFeatureValue(TriggerModeFeature, out triggerMode);
			if (triggerMode == "On")
			{
				double triggerDelay;
				_acqDevice.GetFeatureValue(TriggerDelayFeature, out triggerDelay);

				double cameraDelayMs = (triggerDelay + InputTriggerDelayUs) / 1000d;

				max = Math.Min(max, 1000d / ((double)ShutterMs.Value + cameraDelayMs));
				value = _extTriggerFps;
			}

			return new DecimalValueAndRange
			{
				Minimum = (decimal)min,
				Maximum = (decimal)max,
				Value = (decimal)value
			};
		}

		protected override void SetFpsToCamera(decimal fps)
		{
			CheckFeatureAvailability(FrameRateFeature);

			string triggerMode;
			_acqDevice.GetFeatureValue(TriggerModeFeature, out triggerMode);
			// Under trigger mode, the device frame rate is left unchanged and only the value
			// GetFps reports is updated.
			if (triggerMode == "On")
			{
				_extTriggerFps = (double)fps;
			}
			else
			{
				_acqDevice.SetFeatureValue(FrameRateFeature, (double)fps);
			}

			FirePropertyChanged(LiveCameraPropertyName.Fps);
		}

		public override Rectangle Aoi
		{
			get
			{
				return _aoi;
			}
			set
			{
				// The buffers are sized from the AOI, so they are freed before the device region
				// changes and rebuilt from the new _aoi afterwards.
				CheckFeatureAvailability(AoiWidthFeature, AoiHeightFeature, OffsetXFeature, OffsetYFeature);
				ReleaseBufferAndTransfer();

				// Workaround for the problem with setting AOI always start from top left corner
				if (value.X > _aoi.X)
				{
					// Each value is snapped to the feature's increment and clamped to its range
					// before it is written.
					_acqDevice.SetFeatureValue(AoiWidthFeature, GetValidFeatureValue(AoiWidthFeature, value.Width));
					_acqDevice.SetFeatureValue(OffsetXFeature, GetValidFeatureValue(OffsetXFeature, value.X));
				}
				else
				{
					_acqDevice.SetFeatureValue(OffsetXFeature, GetValidFeatureValue(OffsetXFeature, value.X));
					_acqDevice.SetFeatureValue(AoiWidthFeature, GetValidFeatureValue(AoiWidthFeature, value.Width));
				}
				if (value.Y > _aoi.Y)
				{
					_acqDevice.SetFeatureValue(AoiHeightFeature, GetValidFeatureValue(AoiHeightFeature, value.Height));
					_acqDevice.SetFeatureValue(OffsetYFeature, GetValidFeatureValue(OffsetYFeature, value.Y));
				}
				else
				{
					_acqDevice.SetFeatureValue(OffsetYFeature, GetValidFeatureValue(OffsetYFeature, value.Y));
					_acqDevice.SetFeatureValue(AoiHeightFeature, GetValidFeatureValue(AoiHeightFeature, value.Height));
				}

				// The device may have adjusted the values, so they are read back to build _aoi.
				int aoiWidth;
				_acqDevice.GetFeatureValue(AoiWidthFeature, out aoiWidth);

				int aoiHeight;
				_acqDevice.GetFeatureValue(AoiHeightFeature, out aoiHeight);

				int aoiX;
				_acqDevice.GetFeatureValue(OffsetXFeature, out aoiX);

				int aoiY;
				_acqDevice.GetFeatureValue(OffsetYFeature, out aoiY);

				_aoi = new Rectangle(aoiX, aoiY, aoiWidth, aoiHeight);

				InitializeBufferAndTransfer();

				FirePropertyChanged(LiveCameraPropertyName.Aoi);
			}
		}

		// ---------------------------------------------------------------
		public override void OpenCamera()
		{
			if (IsOpen)
			{
				throw new System.IO.IOException("Camera device is already opened!");
			}

			// Created only here, so any property that needs a range (shutter, gain, fps, AOI)
			// requires an open camera.
			_feature = new SapFeature(Location);
			if (_feature.Create() == false)
			{
				throw new InvalidOperationException("Error during SapFeature creation!");
			}

			CheckFeatureAvailability(FrameWidthFeature, FrameHeightFeature);
			int frameWidth;
			_acqDevice.GetFeatureValue(FrameWidthFeature, out frameWidth);

			int frameHeight;
			_acqDevice.GetFeatureValue(FrameHeightFeature, out frameHeight);

			// The full sensor size is kept as MaxFrameSize, separate from the current AOI read
			// next.
			MaxFrameSize = new Size(frameWidth, frameHeight);

			CheckFeatureAvailability(AoiWidthFeature, AoiHeightFeature, OffsetXFeature, OffsetYFeature);
			int aoiWidth;
			_acqDevice.GetFeatureValue(AoiWidthFeature, out aoiWidth);

			int aoiHeight;
			_acqDevice.GetFeatureValue(AoiHeightFeature, out aoiHeight);

			int aoiX;
			_acqDevice.GetFeatureValue(OffsetXFeature, out aoiX);

			int aoiY;
			_acqDevice.GetFeatureValue(OffsetYFeature, out aoiY);

			_aoi = new Rectangle(aoiX, aoiY, aoiWidth, aoiHeight);

			InitializeBufferAndTransfer();

			// Set last, so if any step above throws, the camera stays not open.
			IsOpen = true;
		}

		public override void CloseCamera()
		{
			// The feature object is destroyed before the base class frees the buffers and transfer
			// and clears IsOpen.
			if (_feature != null)
			{
				if (_feature.Initialized)
				{
					_feature.Destroy();
				}
				_feature.Dispose();
				_feature = null;
			}

			base.CloseCamera();
		}

		// ---------------------------------------------------------------
		protected override SapTransfer CreateTransfer(SapBuffer buffer)
		{
			return new SapAcqDeviceToBuf(_acqDevice, buffer);
		}

		/// <summary>
		/// The base class runs first: it closes the camera if it is open and disposes Location;
		/// only then is the acquisition device itself destroyed.
		/// </summary>
		protected override void Release()
		{
			base.Release();

			// --- Release the Sapera-allocated Camera-specific resources -------------
			if (_acqDevice != null)
			{
				if (_acqDevice.Initialized)
				{
					_acqDevice.Destroy();
				}
				_acqDevice.Dispose();
				_acqDevice = null;
			}
		}

		// ---------------------------------------------------------------
		private void CheckFeatureAvailability(params string[] featureNames)
		{
			foreach (string featureName in featureNames)
			{
				if (_acqDevice.IsFeatureAvailable(featureName) == false)
				{
					throw new ArgumentException("Feature is not available for this device!", featureName);
				}
			}
		}

		/// <summary>
		/// Rounds down to a multiple of the feature's increment, then clamps to [min, max]. For
		/// example, 1030 with increment 8 gives 1030 - 6 = 1024. A negative value keeps its sign
		/// under % and then clamps up to the minimum.
		/// </summary>
		private int GetValidFeatureValue(string featureName, int value)
		{
			CheckFeatureAvailability(featureName);
			_acqDevice.GetFeatureInfo(featureName, _feature);

			int inc;
			_feature.GetValueIncrement(out inc);

			int minimum;
			_feature.GetValueMin(out minimum);
			int maximum;
			_feature.GetValueMax(out maximum);

			int validValue = value - value % inc;
			return Math.Min(maximum, Math.Max(minimum, validValue));
		}

		protected override bool CameraTimestampSupported
		{
			get
			{
				return true;
			}
		}
	}
}
