/*
 * Data-contract classes for a later repository layout in which each camera storage holds its
 * per-frame measured data directly, with no per-measurement layer. The classes reuse
 * LegacyMeasuredData from the older layout. LegacyTimestampProviderRc2AndRc3 routes every query to
 * the preferred camera storage and, unlike the older layout, also returns sync-box data. Its root
 * and storage contract names equal those of LegacyTimestampProviderRc1, so the class a file is
 * read into decides how its storage members are interpreted.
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
	internal class LegacyTimestampProviderRc2AndRc3 : ILegacyProjectDataProvider, ITimestampProvider
	{
		[DataMember(Name = "CS")]
		private List<LegacyCameraStorageRc2AndRc3> _cameraStorages;

		private int _preferredCameraIndex;

		private LegacyCameraStorageRc2AndRc3 PreferredCameraStorage
		{
			get
			{
				if (_cameraStorages.Count == 0) return null;

				// An out-of-range preferred index falls back to camera 0; e.g. index -1, or one
				// past the last camera, reads camera 0.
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

				// Counts frames with frame info across that camera's whole list.
				return PreferredCameraStorage.TimestampCount;
			}
		}

		public int SensorDataCount
		{
			get
			{
				if (_cameraStorages.Count == 0)
					return 0;

				return PreferredCameraStorage.SensorDataCount;
			}
		}

		public void SetPreferredSourceCameraIndex(int value)
		{
			_preferredCameraIndex = value;
		}

		public CameraFrameInfo GetCameraFrameInfo(int frameIndex)
		{
			if (_cameraStorages.Count == 0)
				return null;

			return PreferredCameraStorage.GetCameraFrameInfo(frameIndex);
		}

		public SensorData? GetTestingMachineSensorData(int frameIndex)
		{
			if (_cameraStorages.Count == 0)
				return null;

			return PreferredCameraStorage.GetTestRigSensorData(frameIndex);
		}

		public SyncBoxData? GetSyncBoxData(int frameIndex)
		{
			if (_cameraStorages.Count == 0)
				return null;

			// Null past the end of the list, and also when neither sync-box value was stored for
			// the frame.
			return PreferredCameraStorage.GetSyncBoxData(frameIndex);
		}

		#endregion	// Public Methods

		#region Serialization

		[OnDeserialized()]
		private void OnValuesDeserialized(StreamingContext context)
		{
			// Lets the Count checks in every member work on a file with no storages.
			if (_cameraStorages == null)
				_cameraStorages = new List<LegacyCameraStorageRc2AndRc3>();
		}

		#endregion	// Serialization
	}

	[DataContract(Name = "CS", Namespace = "http://schemas.datacontract.org/2004/07/EvraRen.Domain.Repository")]
	[IgnoreInDiscovery]
	internal class LegacyCameraStorageRc2AndRc3 
	{
		#region Serialization

		[OnDeserialized()]
		private void OnValuesDeserialized(StreamingContext context)
		{
			// Without this guard a file lacking the list would leave every count and getter on a
			// null list.
			if (_measuredDataList == null)
				_measuredDataList = new List<LegacyMeasuredData>();
		}

		#endregion	// Serialization

		#region Public data
		/// <summary>
		/// Entries lacking that part are skipped, so a count can be smaller than the list length
		/// used for indexing.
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

		public SyncBoxData? GetSyncBoxData(int frameIndex)
		{
			if (frameIndex < _measuredDataList.Count)
				return _measuredDataList[frameIndex].GetSyncBoxData();

			return null;
		}
		#endregion	// Public methods
	}

}
