/*
 * Holds live test settings in serialized private fields, and its getters mask some stored values
 * depending on RunMode. The constructor and the pre-deserialization hook share SetDefaults, since
 * the data contract serializer skips constructors. After deserialization, an obsolete RunMode is
 * replaced.
 */
using System;
using System.Runtime.Serialization;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.Settings
{
	/// <summary>
	/// Global Settings for live test.
	/// </summary>
	[DataContract]
	public class LiveTestParameters : MemberwiseEqualityAndClonableObject
	{
		private const Int32 DefaultSavingInterval = 1;
		private const Int32 DefaultSnapBatchSize = 1;
		private const Int32 DefaultTimerBatchSize = 10;
		private const Double DefaultTimerInterval = 1.0;

		/// <summary>
		/// Fields, not properties, are serialized, so the getters' mode-dependent masking never
		/// alters the stored values.
		/// </summary>
		[DataMember(Name = "BatchSizeFrames")]
		private Int32 _batchSizeFrames;

		[DataMember(Name = "DataComputed")]
		private Boolean _dataComputed;

		[DataMember(Name = "FramesSaved")]
		private Boolean _framesSaved;

		[DataMember(Name = "InitializeOnly")]
		private Boolean _initializeOnly;

		[DataMember(Name = "RunMode")]
		private LiveTestRunMode _runMode;

		[DataMember(Name = "SavingIntervalFrames")]
		private Int32 _savingIntervalFrames;

		public LiveTestParameters()
		{
			SetDefaults(default(StreamingContext));
		}


		public LiveTestRunMode RunMode
		{
			get { return _runMode; }
			set
			{
				// The early return keeps a batch size already set for the current mode; switching
				// to snap mode resets it to 1, and to timer mode to 10.
				if (_runMode == value)
				{
					return;
				}
				_runMode = value;
				if (value == LiveTestRunMode.RunInSnapMode) BatchSizeFrames = DefaultSnapBatchSize;
				else if (value == LiveTestRunMode.RunWithTimer) BatchSizeFrames = DefaultTimerBatchSize;
			}
		}

		public Boolean FramesSaved
		{
			get { return _framesSaved && !(RunMode == LiveTestRunMode.RunWithoutRecording); }
			set { _framesSaved = value; }
		}

		public Boolean DataComputed
		{
			get { return _dataComputed || RunMode == LiveTestRunMode.RunWithoutRecording; }
			set { _dataComputed = value; }
		}

		public Boolean InitializeOnly
		{
			get { return _initializeOnly && !(RunMode == LiveTestRunMode.RunInSnapMode); }
			set { _initializeOnly = value; }
		}

		public Int32 SavingIntervalFrames
		{
			// Example: a stored interval of 5 reads as 5 only under RunAndNotAppend, and as 1 in
			// every other mode.
			get { return RunMode == LiveTestRunMode.RunAndNotAppend ? _savingIntervalFrames : 1; }
			set
			{
				_savingIntervalFrames = value;
				// Raised on every set, even when the value is unchanged.
				SavingIntervalChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		public Int32 BatchSizeFrames
		{
			get
			{
				// Any mode other than snap or timer reads as -1, whatever is stored.
				return RunMode == LiveTestRunMode.RunInSnapMode || RunMode == LiveTestRunMode.RunWithTimer
					? _batchSizeFrames
					: -1;
			}
			set { _batchSizeFrames = value; }
		}

		[DataMember]
		public Double TimerIntervalMinutes { get; set; }

		[OnDeserializing]
		private void SetDefaults(StreamingContext context)
		{
			FramesSaved = true;
			DataComputed = true;
			SavingIntervalFrames = DefaultSavingInterval;
			TimerIntervalMinutes = DefaultTimerInterval;
		}

		[OnDeserialized]
		private void OnValuesDeserialized(StreamingContext context)
		{
			// This goes through the setter, and RunAndNotAppend is neither snap nor timer mode, so
			// the deserialized batch size is kept.
			if (RunMode.IsEnumObsolete())
			{
				RunMode = LiveTestRunMode.RunAndNotAppend;
			}
		}

		/// <summary>
		/// Occurs when the saving interval changed.
		/// </summary>
		public event EventHandler SavingIntervalChanged;
	}
}
