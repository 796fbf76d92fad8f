/*
 * Wraps whichever legacy timestamp format a file turns out to hold, and also provides a video
 * reader that writes frames out as image files. TimestampImportSource tries the text format, then
 * the older repository layout, then the later one, keeping the first that reports timestamps. It
 * forwards every query to that provider and answers 0 or null when none exists.
 */
using System;
using ILog = log4net.ILog;
using LogManager = log4net.LogManager;
using DigitalImageCorrelation.IO;
using Sobriety.Geometry;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.Testers;
using EvraRen.Domain.DataTypes;
using EvraRen.Utilities;

namespace EvraRen.Domain.Repository.Import
{
	public class TimestampImportSource : ILegacyProjectDataProvider, ITimestampProvider
	{
		private ILegacyProjectDataProvider _data;

		public TimestampImportSource(string timestampFilePath, int preferredSourceCameraIndex)
		{
			TryParse(timestampFilePath);
			SetPreferredSourceCameraIndex(preferredSourceCameraIndex);
		}

		#region Public methods

		public int TimestampCount => _data?.TimestampCount ?? 0;
		public int SensorDataCount => _data?.SensorDataCount ?? 0;
		public void SetPreferredSourceCameraIndex(int value) => _data?.SetPreferredSourceCameraIndex(value);
		public CameraFrameInfo GetCameraFrameInfo(int frameIndex) => _data?.GetCameraFrameInfo(frameIndex);
		public SensorData? GetTestingMachineSensorData(int frameIndex) => _data?.GetTestingMachineSensorData(frameIndex);
		public SyncBoxData? GetSyncBoxData(int frameIndex) => _data?.GetSyncBoxData(frameIndex);

		#endregion

		#region Private methods

		private void TryParse(string timestampFilePath)
		{
			_data = null;

			// Success is judged by TimestampCount before the preferred camera index is set, so
			// repository files are judged on camera 0. A failed attempt leaves its provider in
			// _data, so after all attempts fail, queries reach an earlier empty provider, or null
			// if every attempt threw.
			if (TryParseTimestamps1_5(timestampFilePath))
				return;

			if (TryParseTimestamp<LegacyTimestampProviderRc1>(timestampFilePath))
				return;

			TryParseTimestamp<LegacyTimestampProviderRc2AndRc3>(timestampFilePath);
		}

		private bool TryParseTimestamps1_5(string timestampFilePath)
		{
			try
			{
				_data = new LegacyTimestampProvider(timestampFilePath);
			}
			catch
			{
				// ignored
			}

			// Swallowing the exception makes a file the text parser cannot read count as not being
			// this format.
			return TimestampCount > 0;
		}

		private bool TryParseTimestamp<T>(string timestampFilePath) where T: class, ILegacyProjectDataProvider
		{
			try
			{
				_data = ObjectSerializer<T>.DeserializeFromFile(timestampFilePath, false);
			}
			catch (Exception)
			{
				// ignored
			}

			return TimestampCount > 0;
		}

		#endregion
	}

	internal class VideoImportSource : IDataImportSource, IDisposable
	{
		private readonly VideoReader _videoReader;
		private Matrix<byte> _frameData;

		public VideoImportSource(string videoFileName)
		{
			_videoReader = new VideoReader(videoFileName);
		}

		public int FrameCount => _videoReader.FrameCount;

		public void Dispose()
		{
			_videoReader.Dispose();
		}

		public string GetNextFramePath(string path)
		{
			// The path is checked before reading, so a bad call consumes no frame; at the end of
			// the video null is returned and nothing is written.
			if (string.IsNullOrWhiteSpace(path)) throw new ArgumentNullException("path");

			_frameData = _videoReader.ReadNextFrame();
			if (_frameData == null)
				return null;

			// Written as a grayscale image, and the same path is returned to the caller.
			ImageLoader.SaveGrayImage(path, _frameData);
			return path;
		}
	}
}
