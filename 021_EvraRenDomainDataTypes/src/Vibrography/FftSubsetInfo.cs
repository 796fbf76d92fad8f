/*
 * Describes one analysed subset by its start and end times in seconds and its optional start and
 * end excitation frequencies, and exports them as a four-column CSV row. The static header method
 * provides the column names without an instance. GetAverageInfoValue gives a single representative
 * value for the subset.
 */
#region Imports

using EvraRen.Utilities;

using System.Collections.Generic;

#endregion

namespace EvraRen.Domain.DataTypes.Vibrography
{
	public class FftSubsetInfo : ICsvExportable
	{
		#region Constructors

		public FftSubsetInfo(double? excitationFreqStart, double? excitationFreqEnd, double timestampStart, double timestampEnd)
		{
			ExcitationFreqStart = excitationFreqStart;
			ExcitationFreqEnd = excitationFreqEnd;
			TimestampSecStart = timestampStart;
			TimestampSecEnd = timestampEnd;
		}

		#endregion

		#region Properties

		private double? ExcitationFreqStart { get; }
		private double? ExcitationFreqEnd { get; }
		private double TimestampSecStart { get; }
		private double TimestampSecEnd { get; }
		#endregion

		#region Methods

		public IEnumerable<string> ExtractCsvHeaders()
		{
			return ExtractCsvHeadersStatic();
		}

		/// <summary>
		/// Missing frequencies become empty cells. A null decimalFormat uses default double
		/// formatting, which follows the current culture.
		/// </summary>
		public IEnumerable<string> ExtractCsvValues(string decimalFormat = null)
		{
			return new[]
			{
				TimestampSecStart.ToString(decimalFormat),
				TimestampSecEnd.ToString(decimalFormat),
				(ExcitationFreqStart?.ToString(decimalFormat)) ?? string.Empty,
				(ExcitationFreqEnd?.ToString(decimalFormat)) ?? string.Empty
			};
		}

		public static IEnumerable<string> ExtractCsvHeadersStatic()
		{
			return new[]
			{
				"Time at start [s]",
				"Time at end [s]",
				"Excitation frequency at start [Hz]",
				"Excitation frequency at end [Hz]"
			};
		}

		/// <summary>
		/// Uses the frequency midpoint when both frequencies are set, otherwise the time midpoint.
		/// For example, frequencies 10 and 20 give 15; with either frequency missing, times 1.0 and
		/// 3.0 give 2.0.
		/// </summary>
		public double GetAverageInfoValue()
		{
			if (ExcitationFreqStart != null && ExcitationFreqEnd != null)
			{
				return (ExcitationFreqEnd + ExcitationFreqStart).Value / 2;
			}

			return (TimestampSecEnd + TimestampSecStart) / 2;
		}
		#endregion
	}
}
