using System;
using System.Collections.Generic;
using MccDaq;

namespace EvraRen.Domain.Testers
{
    /// <summary>
    /// Finds what an MCC board offers for analog reading: its channels, resolution and an input range it accepts.
    /// </summary>
    public class MccAnalogLib
    {
        /// <summary>
        /// The channel type of the analog inputs.
        /// </summary>
        private const int AnalogInput = 2;

        /// <summary>
        /// The input ranges tried, widest first, and their span in volts.
        /// </summary>
        private static readonly Dictionary<Range, RangeInfo> RangeInfos = new Dictionary<Range, RangeInfo>
        {
            { Range.Bip10Volts, new RangeInfo("+/- 10 V", -10.0f, 10.0f) },
            { Range.Bip5Volts, new RangeInfo("+/- 5 V", -5.0f, 5.0f) },
            { Range.Bip2Pt5Volts, new RangeInfo("+/- 2.5 V", -2.5f, 2.5f) },
            { Range.Bip1Volts, new RangeInfo("+/- 1 V", -1.0f, 1.0f) },
            { Range.Uni10Volts, new RangeInfo("0~10 V", 0.0f, 10.0f) },
            { Range.Uni5Volts, new RangeInfo("0~5 V", 0.0f, 5.0f) },
        };

        /// <summary>
        /// Returns the number of channels of the type (0 when the board has none or does not answer) and gives the A/D
        /// resolution in bits, the first range that channel 0 reads without error, the first channel and the trigger
        /// type.
        /// </summary>
        public int FindAnalogChansOfType(MccBoard board, int analogType, ref int resolution, ref Range range,
            ref int firstChannel, ref TriggerType triggerType)
        {
            if (analogType != AnalogInput
                || !IsOk(board.BoardConfig.GetNumAdChans(out int channelCount))
                || !IsOk(board.BoardConfig.GetAdResolution(out resolution)))
            {
                return 0;
            }

            firstChannel = 0;
            triggerType = default(TriggerType);
            foreach (Range candidate in RangeInfos.Keys)
            {
                ErrorInfo readResult = resolution > 16
                    ? board.AIn32(firstChannel, candidate, out uint _, 0)
                    : board.AIn(firstChannel, candidate, out ushort _);
                if (IsOk(readResult))
                {
                    range = candidate;
                    return channelCount;
                }
            }

            return 0;
        }

        public static RangeInfo GetRangeInfo(Range range)
        {
            if (!RangeInfos.TryGetValue(range, out RangeInfo info))
            {
                throw new ArgumentException(string.Format("{0} is not supported value range!", range));
            }

            return info;
        }

        private static bool IsOk(ErrorInfo result)
        {
            return result.Value == ErrorInfo.ErrorCode.NoErrors;
        }
    }
}
