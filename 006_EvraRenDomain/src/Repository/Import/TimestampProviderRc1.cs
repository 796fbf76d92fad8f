/*
 * Data-contract classes that deserialize an older project repository layout and expose its frame
 * timing and test-rig readings through the provider interfaces. In that layout camera storages
 * hold measurements, and each measurement holds per-frame measured data. Queries flow from
 * LegacyTimestampProviderRc1 to the preferred camera storage, then to measurement 0, then to the
 * frame's LegacyMeasuredData, which converts its stored parts into CameraFrameInfo and SensorData.
 * OnDeserialized hooks replace missing lists with empty ones, since data-contract deserialization
 * runs no constructors or field initializers. Sync-box data is not exposed at this level.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Linq;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.Testers;
using EvraRen.Domain.DataTypes;
using EvraRen.Utilities;

namespace EvraRen.Domain.Repository.Import
{
	/// <summary>
	/// <see cref="DataContractAttribute.Namespace"/> field was modified 
	/// to be able to deserialize all histroric versions of project repository.
	/// </summary>
	[DataContract(Name = "PD", Namespace = "http://schemas.datacontract.org/2004/07/EvraRen.Domain.Repository")]
	[IgnoreInDiscovery]
	internal class LegacyTimestampProviderRc1 : ILegacyProjectDataProvider, ITimestampProvider
	{
		/// <summary>
		/// Only the first measurement of a camera is read; any others in the file are ignored.
		/// </summary>
		private const int ActiveMeasurementIndex = 0;

		/// <summary>
		/// DataMember names must match the element names in stored files, so renaming them stops
		/// existing files from loading.
		/// </summary>
		[DataMember(Name = "CS")]
		private List<LegacyCameraStorageRc1> _cameraStorages;

		[DataMember(Name = "MN")]
		public List<string> MeasurementNames { get; internal set; }

		private int _preferredCameraIndex;

		private LegacyCameraStorageRc1 PreferredCameraStorage
		{
			get
			{
				if (_cameraStorages.Count == 0)
					return null;

				// An out-of-range preferred index, negative included, falls back to camera 0; e.g.
				// index 3 with two cameras reads camera 0.
				int index = _preferredCameraIndex >= 0 && _preferredCameraIndex < _cameraStorages.Count ? _preferredCameraIndex : 0;
				return _cameraStorages[index];
			}
		}

		#region Public Methods

		public int TimestampCount
		{
			get
			{
				if (_cameraStorages.Count == 0)
					return 0;
					
				// Counts only frames of measurement 0 whose frame info is present, not every
				// stored entry.
				return PreferredCameraStorage.CountTimestamps(ActiveMeasurementIndex);
			}
		}

		public int SensorDataCount
		{
			get
			{
				if (_cameraStorages.Count == 0)
					return 0;

				return PreferredCameraStorage.CountSensorData(ActiveMeasurementIndex);
			}
		}

		/// <summary>
		/// Stored unchecked; PreferredCameraStorage applies the range on each read.
		/// </summary>
		public void SetPreferredSourceCameraIndex(int value)
		{
			_preferredCameraIndex = value;
		}

		public CameraFrameInfo GetCameraFrameInfo(int frameIndex)
		{
			if (_cameraStorages.Count == 0)
				return null;

			return PreferredCameraStorage.GetCameraFrameInfo(frameIndex, ActiveMeasurementIndex);
		}

		public SensorData? GetTestingMachineSensorData(int frameIndex)
		{
			if (_cameraStorages.Count == 0)
				return null;

			return PreferredCameraStorage.GetTestRigSensorData(frameIndex, ActiveMeasurementIndex);
		}

		public SyncBoxData? GetSyncBoxData(int frameIndex)
		{
			// Always null for this layout, even though LegacyMeasuredData carries sync-box values.
			return null;
		}

		#endregion	// Public Methods

		#region Serialization

		[OnDeserialized()]
		private void OnValuesDeserialized(StreamingContext context)
		{
			// Lets the Count checks in every member work on a file with no storages.
			if (_cameraStorages == null)
				_cameraStorages = new List<LegacyCameraStorageRc1>();
		}

		#endregion	// Serialization
	}

	[DataContract(Name = "CS", Namespace = "http://schemas.datacontract.org/2004/07/EvraRen.Domain.Repository")]
	[IgnoreInDiscovery]
	internal class LegacyCameraStorageRc1
	{
		#region Serialization

		[OnDeserialized()]
		private void OnValuesDeserialized(StreamingContext context)
		{
			if (_measurementStorage == null)
				_measurementStorage = new List<LegacyMeasurementStorage>();
		}

		#endregion	// Serialization

		#region Private data

		/// <summary>
		/// The initializer covers objects created with new; the OnDeserialized hook covers
		/// deserialized ones.
		/// </summary>
		[DataMember(Name = "MS")]
		private List<LegacyMeasurementStorage> _measurementStorage = new List<LegacyMeasurementStorage>();

		#endregion	// Private data

		#region Public methods

		public int CountTimestamps(int measurementIndex)
		{
			// An out-of-range measurement index reports zero rather than throwing.
			if (measurementIndex < 0 || measurementIndex >= _measurementStorage.Count)
				return 0;

			return _measurementStorage[measurementIndex].TimestampCount;
		}

		public int CountSensorData(int measurementIndex)
		{
			if (measurementIndex < 0 || measurementIndex >= _measurementStorage.Count)
				return 0;

			return _measurementStorage[measurementIndex].SensorDataCount;
		}

		public CameraFrameInfo GetCameraFrameInfo(int frameIndex, int measurementIndex)
		{
			if (measurementIndex >= 0 && measurementIndex < _measurementStorage.Count)
				return _measurementStorage[measurementIndex].GetCameraFrameInfo(frameIndex);

			return null;
		}

		public SensorData? GetTestRigSensorData(int frameIndex, int measurementIndex)
		{
			if (measurementIndex >= 0 && measurementIndex < _measurementStorage.Count)
				return _measurementStorage[measurementIndex].GetTestRigSensorData(frameIndex);

			return null;
		}
		#endregion	// Public methods
	}

	[DataContract(Name = "MS", Namespace = "http://schemas.datacontract.org/2004/07/EvraRen.Domain.Repository")]
	internal class LegacyMeasurementStorage
	{
		#region Serialization

		[OnDeserialized()]
		private void OnValuesDeserialized(StreamingContext context)
		{
			if (_measuredDataList == null)
				_measuredDataList = new List<LegacyMeasuredData>();
		}

		#endregion	// Serialization

		#region Public data

		/// <summary>
		/// Counts only entries that have the part, while the getters index the full list, so a
		/// count of 3 does not mean indexes 0 to 2 all have frames.
		/// </summary>
		public int TimestampCount { get { return _measuredDataList.Count(item => item.FrameInfo != null); } }
		public int SensorDataCount { get { return _measuredDataList.Count(item => item.TestRigSensorData != null); } }

		#endregion	// Public data

		#region Private data

		[DataMember(Name = "MDL")]
		private List<LegacyMeasuredData> _measuredDataList;

		#endregion	// Private data

		#region Public methods

		public CameraFrameInfo GetCameraFrameInfo(int frameIndex)
		{
			// Indexes past the list end and entries without frame info both give null.
			if (frameIndex >= _measuredDataList.Count)
				return null;

			return _measuredDataList[frameIndex].FrameInfo?.ToCameraFrameInfo();
		}

		public SensorData? GetTestRigSensorData(int frameIndex)
		{
			if (frameIndex >= _measuredDataList.Count)
				return null;

			return _measuredDataList[frameIndex].TestRigSensorData?.ToSensorData();
		}

		#endregion	// Public methods
	}

	[DataContract(Name = "MD", Namespace = "http://schemas.datacontract.org/2004/07/EvraRen.Domain.DataTypes")]
	internal class LegacyMeasuredData
	{
		[DataMember(Name = "FI")]
		public LegacyFrameInfo FrameInfo { get; private set; }

		[DataMember(Name = "SD")]
		public LegacySensorData TestRigSensorData { get; private set; }

		[DataMember(Name = "ST")]
		public double? SynchronizedTimestampSeconds { get; private set; }

		[DataMember(Name = "EF")]
		public double? ExcitationFrequencyHz { get; private set; }

		#region Serialization

		[OnDeserialized()]
		private void OnValuesDeserialized(StreamingContext context)
		{
			// With EmitDefaultValue false, zero readings are not written, so an all-zero record
			// and a missing one both read back as zeros. Such records are dropped, so
			// SensorDataCount and GetTestRigSensorData treat them as absent.
			if (TestRigSensorData != null && TestRigSensorData.ExtensionMm == 0 && TestRigSensorData.LoadN == 0 && TestRigSensorData.PositionMm == 0)
				TestRigSensorData = null;	
		}

		#endregion	// Serialization

		#region Public methods

		public SyncBoxData? GetSyncBoxData()
		{
			// Returns data when either value is present and fills the missing one with 0; e.g. ST
			// of 1.5 with no EF gives timestamp 1.5 and frequency 0.
			if (SynchronizedTimestampSeconds != null || ExcitationFrequencyHz != null)
				return new SyncBoxData
				{
					SynchronizedTimestampSec = SynchronizedTimestampSeconds ?? 0,
					ExcitationFrequencyHz = ExcitationFrequencyHz ?? 0
				};

			return null;
		}

		#endregion	// Public methods
	}

	[DataContract(Name = "FI", Namespace = "http://schemas.datacontract.org/2004/07/EvraRen.Domain.Cameras")]
	internal class LegacyFrameInfo
	{
		[DataMember(Name = "FI")]
		public int FrameId { get; private set; }

		[DataMember(Name = "RTS")]
		public double RelativeTimeSeconds { get; private set; }

		[DataMember(Name = "FBS")]
		public double FirewireBusSeconds { get; private set; }

		[DataMember(Name = "DT")]
		public System.DateTime DateTime { get; private set; }

		public CameraFrameInfo ToCameraFrameInfo()
		{
			// Stored relative seconds go in as the third constructor argument, the same slot where
			// LegacyTimestampProvider passes its high-precision computer time.
			return new CameraFrameInfo(FrameId, DateTime, RelativeTimeSeconds, FirewireBusSeconds);
		}
	}

	[DataContract(Name = "SD", Namespace = "http://schemas.datacontract.org/2004/07/EvraRen.Domain.Testers")]
	public class LegacySensorData
	{
		[DataMember(Name = "EM", EmitDefaultValue=false)]
		public double ExtensionMm;

		[DataMember(Name = "LN", EmitDefaultValue = false)]
		public double LoadN;

		[DataMember(Name = "PM", EmitDefaultValue = false)]
		public double PositionMm;

		/// <summary>
		/// Maps the stored LoadN to ForceN; position and extension copy across unchanged.
		/// </summary>
		public SensorData ToSensorData()
		{
			return new SensorData
			{
				ForceN = LoadN,
				PositionMm = PositionMm,
				ExtensionMm = ExtensionMm
			};
		}
	}
}
