/*
 * Describes analog input ranges for the Automation.BDaq ValueRange enum. The GetRangeInfo
 * extension maps each supported ValueRange to a new immutable RangeInfo holding a display label
 * and low and high limits, and RangeInfo derives the span from those limits. The file also
 * declares MccException, an exception that carries only a message.
 */
using Automation.BDaq;
using System;

namespace EvraRen.Domain.Testers

{
    /// <summary>
    /// Adds no members beyond the message passed to the Exception base.
    /// </summary>
    public class MccException : Exception
    {
        public MccException(string msg) : base(msg) { }
    }

    /// <summary>
    /// Immutable after construction. Limits are stored in base units, so millivolt ranges appear as
    /// fractions of a volt.
    /// </summary>
    public class RangeInfo
    {
        public RangeInfo(string description, float rangeLow, float rangeHigh)
        {
            Description = description;
            RangeLowVolts = rangeLow;
            RangeHighVolts = rangeHigh;
        }

        public string Description { get; }

        public float RangeLowVolts { get;}

        public float RangeHighVolts { get;}

        /// <summary>
        /// Span is recomputed on each read as high minus low. For example, +/- 10 V gives 10 -
        /// (-10) = 20, and 0~5 V gives 5.
        /// </summary>
        public float RangeVolts { get { return RangeHighVolts - RangeLowVolts; } }
    }

    public static class ValueRangeExtensions
    {

        /// <summary>
        /// Builds a fresh RangeInfo on every call, so two calls never return the same instance. A
        /// ValueRange member without a case below falls to the default and throws ArgumentException
        /// naming the value.
        /// </summary>
        public static RangeInfo GetRangeInfo(this ValueRange valueRange)
        {
            switch (valueRange)
            {
                case ValueRange.V_Neg15To15: return new RangeInfo("+/- 15 V", -15.0f, 15.0f);
                case ValueRange.V_Neg10To10: return new RangeInfo("+/- 10 V", -10.0f, 10.0f);
                case ValueRange.V_Neg5To5: return new RangeInfo("+/- 5 V", -5.0f, 5.0f);
                case ValueRange.V_Neg2pt5To2pt5: return new RangeInfo("+/- 2.5 V", -2.5f, 2.5f);
                case ValueRange.V_Neg1pt25To1pt25: return new RangeInfo("+/- 1.25 V", -1.25f, 1.25f);
                case ValueRange.V_Neg1To1: return new RangeInfo("+/- 1 V", -1.0f, 1.0f);
                case ValueRange.V_0To15: return new RangeInfo("0~15 V", 0.0f, 15.0f);
                case ValueRange.V_0To10: return new RangeInfo("0~10 V", 0.0f, 10.0f);
                case ValueRange.V_0To5: return new RangeInfo("0~5 V", 0.0f, 5.0f);
                case ValueRange.V_0To2pt5: return new RangeInfo("0~2.5 V", 0.0f, 2.5f);
                case ValueRange.V_0To1pt25: return new RangeInfo("0~1.25 V", 0.0f, 1.25f);
                case ValueRange.V_0To1: return new RangeInfo("0~1 V", 0.0f, 1.0f);
                // Millivolt limits are converted to volts, so 625 mV becomes 0.625.
                case ValueRange.mV_Neg625To625: return new RangeInfo("+/- 625mV", -0.625f, 0.625f);
                case ValueRange.mV_Neg500To500: return new RangeInfo("+/- 500 mV", -0.5f, 0.5f);
                case ValueRange.mV_Neg312pt5To312pt5: return new RangeInfo("+/- 312.5 mV", -0.3125f, 0.3125f);
                case ValueRange.mV_Neg200To200: return new RangeInfo("+/- 200 mV", -0.2f, 0.2f);
                case ValueRange.mV_Neg150To150: return new RangeInfo("+/- 150 mV", -0.15f, 0.15f);
                case ValueRange.mV_Neg100To100: return new RangeInfo("+/- 100 mV", -0.1f, 0.1f);
                case ValueRange.mV_Neg50To50: return new RangeInfo("+/- 50 mV", -0.05f, 0.05f);
                case ValueRange.mV_Neg30To30: return new RangeInfo("+/- 30 mV", -0.03f, 0.03f);
                case ValueRange.mV_Neg20To20: return new RangeInfo("+/- 20 mV", -0.02f, 0.02f);
                case ValueRange.mV_Neg15To15: return new RangeInfo("+/- 15 mV", -0.015f, 0.015f);
                case ValueRange.mV_Neg10To10: return new RangeInfo("+/- 10 mV", -0.01f, 0.01f);
                case ValueRange.mV_Neg5To5: return new RangeInfo("+/- 5 mV", -0.005f, 0.005f);
                case ValueRange.mV_0To625: return new RangeInfo("0 ~ 625 mV", 0.0f, 0.625f);
                case ValueRange.mV_0To500: return new RangeInfo("0 ~ 500 mV", 0.0f, 0.5f);
                case ValueRange.mV_0To150: return new RangeInfo("0 ~ 150 mV", 0.0f, 0.15f);
                case ValueRange.mV_0To100: return new RangeInfo("0 ~ 100 mV", 0.0f, 0.1f);
                case ValueRange.mV_0To50: return new RangeInfo("0 ~ 50 mV", 0.0f, 0.05f);
                case ValueRange.mV_0To20: return new RangeInfo("0 ~ 20 mV", 0.0f, 0.02f);
                case ValueRange.mV_0To15: return new RangeInfo("0 ~ 15 mV", 0.0f, 0.015f);
                case ValueRange.mV_0To10: return new RangeInfo("0 ~ 10 mV", 0.0f, 0.01f);
                // Current ranges also use base units and are stored as amperes in the same
                // volt-named properties, so +/- 20 mA becomes -0.02 to 0.02.
                case ValueRange.mA_Neg20To20: return new RangeInfo("+/- 20mA", -0.02f, 0.02f);
                case ValueRange.mA_0To20: return new RangeInfo("0 ~ 20 mA", 0.0f, 0.02f);
                // This is the only range whose low limit is neither zero nor the negative of the
                // high limit. Its span is 0.02 - 0.004 = 0.016.
                case ValueRange.mA_4To20: return new RangeInfo("4 ~ 20 mA", 0.0040f, 0.02f);
                case ValueRange.mA_0To24: return new RangeInfo("0 ~ 24 mA", 0.0f, 0.024f);
                case ValueRange.V_Neg2To2: return new RangeInfo("+/- 2 V", -2.0f, 2.0f);
                case ValueRange.V_Neg4To4: return new RangeInfo("+/- 4 V", -4.0f, 4.0f);
                case ValueRange.V_Neg20To20: return new RangeInfo("+/- 20 V", -20.0f, 20.0f);
                // Unlisted values end here instead of yielding some default range.
                default: throw new ArgumentException(string.Format("{0} is not supported value range!", valueRange));
            }
        }
    }
}
