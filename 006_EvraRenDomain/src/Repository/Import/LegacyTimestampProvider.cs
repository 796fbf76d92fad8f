/*
 * Reads a text timestamp file in which each frame is a <Props> block with one tagged value per
 * line, and serves the parsed frames through the provider interfaces. The constructor calls
 * ParseFile, which calls GetNextFrameInfo again and again on one shared StreamReader until the
 * stream ends. Each call consumes lines up to the next closing </Props> tag and returns either a
 * frame or null. The _firstFrameSkipped flag keeps state across those calls so that the first
 * complete block is dropped. Sensor and sync-box queries return nothing, since the file holds only
 * camera timing.
 */
using ILog = log4net.ILog;
using LogManager = log4net.LogManager;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.Testers;
using EvraRen.Utilities;

namespace EvraRen.Domain.Repository.Import
{
	internal class LegacyTimestampProvider : ILegacyProjectDataProvider, ITimestampProvider
	{
		#region Private definitions

		private const string PropsStartTag = "<Props>";
		private const string PropsEndTag = "</Props>";

		private const string NumberStartTag = "<Number>";
		private const string NumberEndTag = "</Number>";

		private const string TimestampStartTag = "<Timestamp>";
		private const string TimestampEndTag = "</Timestamp>";

		private const string FirewireStartTag = "<FirewireBusSeconds>";
		private const string FirewireEndTag = "</FirewireBusSeconds>";

		private const string CompTimeStartTag = "<HighPrecisionComputerTime>";
		private const string CompTimeEndTag = "</HighPrecisionComputerTime>";

		#endregion	// Private definitions

		#region Data members

		/// <summary>
		/// Holds only non-null frames in file order, because ParseFile drops nulls, so index 0 is
		/// the second complete block of the file.
		/// </summary>
		private readonly List<CameraFrameInfo> _frameInfoList = new List<CameraFrameInfo>();
		/// <summary>
		/// Set by the first GetNextFrameInfo call that reaches a closing Props tag; a block cut off
		/// by end of file does not set it.
		/// </summary>
		private bool _firstFrameSkipped;

		#endregion	// Data members

		#region Ctor and Dtor

		/// <summary>
		/// Contruct timestamp item and load it's content from specified timestamp file
		/// </summary>
		public LegacyTimestampProvider(string timestampFileName)
		{
			// A null or empty name leaves the list empty and TimestampCount at 0; a file that
			// cannot be opened throws from the StreamReader.
			if (!String.IsNullOrEmpty(timestampFileName))
				ParseFile(timestampFileName);
		}

		#endregion

		#region Public methods

		public int TimestampCount => _frameInfoList.Count(item => item != null);
		public int SensorDataCount => 0;

		public void SetPreferredSourceCameraIndex(int value)
		{
			// Has no meaning to complain...
		}

		public CameraFrameInfo GetCameraFrameInfo(int frameIndex)
		{
			// Indexes at or past the end return null rather than throwing.
			return frameIndex < _frameInfoList.Count ? _frameInfoList[frameIndex] : null;
		}

		public SensorData? GetTestingMachineSensorData(int frameIndex)
		{
			return null;
		}

		public SyncBoxData? GetSyncBoxData(int frameIndex)
		{
			return null;
		}

		#endregion	// Public methods

		#region Private methods

		private void ParseFile(string timestampFileName)
		{
			using (StreamReader reader = new StreamReader(timestampFileName))
			{
				while (!reader.EndOfStream)
				{
					var frameInfo = GetNextFrameInfo(reader);
					if (frameInfo != null)
						_frameInfoList.Add(frameInfo);
				}
			}
		}

		private CameraFrameInfo GetNextFrameInfo(StreamReader reader)
		{
			if (reader == null) return null;

			int? number = null;
			// Timestamp is optional: a block without a Timestamp line keeps the current time taken
			// at the start of this call.
			DateTime timestamp = DateTime.Now;
			double? firewireBusSeconds = null;
			double? highPrecCompTime = null;

			bool isRegionOpened = false;

			bool returnResult = false;

			while (true)
			{
				string line = reader.ReadLine();
				// End of file before the closing tag discards the partial block.
				if (line == null) return null;

				// Lines before the opening tag are skipped. Inside a block each line is checked
				// for one tag only, in the order Number, Timestamp, Firewire, computer time,
				// closing tag, so a line holding two tags yields only the first.
				if (!isRegionOpened && line.IndexOf(PropsStartTag) != -1)
					isRegionOpened = true;
				else if (isRegionOpened)
				{
					// Check for number
					int index = line.IndexOf(NumberStartTag);
					if (index != -1)
					{
						var startChar = index + NumberStartTag.Length;
						var lastChar = line.IndexOf(NumberEndTag);

						// Example: for "<Number>12</Number>" startChar is 8 and the end tag is at
						// 10, giving a length of 2 and the text "12"; text that does not convert
						// leaves number null.
						number = line.Substring(startChar, lastChar - startChar).ConvertToNullable<int>();
						continue;
					}

					// Check for timestamp
					index = line.IndexOf(TimestampStartTag);
					if (index != -1)
					{
						var startChar = index + TimestampStartTag.Length;
						var lastChar = line.IndexOf(TimestampEndTag);

						timestamp = line.Substring(startChar, lastChar - startChar).ConvertToDefault<DateTime>(out returnResult);

						continue;
					}

					// Check for firewireBusSeconds
					index = line.IndexOf(FirewireStartTag);
					if (index != -1)
					{
						var startChar = index + FirewireStartTag.Length;
						var lastChar = line.IndexOf(FirewireEndTag);

						firewireBusSeconds = line.Substring(startChar, lastChar - startChar).ConvertToNullable<double>();
						continue;
					}

					// Check for highPrecCompTime
					index = line.IndexOf(CompTimeStartTag);
					if (index != -1)
					{
						var startChar = index + CompTimeStartTag.Length;
						var lastChar = line.IndexOf(CompTimeEndTag);

						highPrecCompTime = line.Substring(startChar, lastChar - startChar).ConvertToNullable<double>();
						continue;
					}

					// Stop the parsing process
					if (line.IndexOf(PropsEndTag) != -1)
						break;
				}
			}

			// The first complete block is always dropped whatever it holds; any later block also
			// yields null unless Number, FirewireBusSeconds and HighPrecisionComputerTime all
			// parsed.
			bool skipThisIndex = !_firstFrameSkipped;
			_firstFrameSkipped = true;

			// Create and return result...
			return (!skipThisIndex && number.HasValue && highPrecCompTime != null && firewireBusSeconds != null)
				? new CameraFrameInfo(number.Value, timestamp, highPrecCompTime.Value, firewireBusSeconds.Value)
				: null;
		}

		#endregion	// Private methods
	}
}
