using System;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.Settings
{
	/// <summary>
	/// Preferences for the camera control view in the HighSpeedCaptureTool.
	/// </summary>
	public class HighSpeedCaptureToolPreferences : MemberwiseEqualityAndClonableObject
	{
		/// <summary>
		/// Null leaves the recorded sequence length unset.
		/// </summary>
		public Int32? RecordedSequenceLength { get; set; }

		public SequenceLengthUnit SequenceLengthUnit { get; set; }

		public PretriggerLengthPercentage PretriggerLengthPercentage { get; set; }
	}
}
