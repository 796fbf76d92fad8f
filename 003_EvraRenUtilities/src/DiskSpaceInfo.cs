/*
 * Estimates how long the remaining free disk space lasts at a given data rate, and rates that time
 * against two thresholds. Only Create sets the rate and thresholds; the public constructor leaves
 * the rate null, so Status is then NotAvailable. RemainingTime divides megabytes by megabytes per
 * second, and Status checks the warning threshold first, then the fail threshold.
 */
using System;

namespace EvraRen.Utilities
{
    public class DiskSpaceInfo
    {
        public DiskSpaceInfo(int? remainingSpaceMB)
        {
            RemainingSpaceMB = remainingSpaceMB;
        }

        public int? RemainingSpaceMB { get; }
        public double? DataFlowMBperS { get; private set; }

        public TimeSpan? RemainingTime
        {
            get
            {
                // A zero or negative rate gives no estimate, instead of dividing by zero or
                // producing a negative time.
                if (RemainingSpaceMB == null || DataFlowMBperS == null || DataFlowMBperS <= 0)
                {
                    return null;
                }

                // Example: 600 MB at 2 MB/s gives 300 seconds.
                return TimeSpan.FromSeconds((double)RemainingSpaceMB / (double)DataFlowMBperS);
            }
        }

        public DiskSpaceInfoStatus Status
        {
            get
            {
                if (RemainingTime == null)
                {
                    return DiskSpaceInfoStatus.NotAvailable;
                }

                // The comparison is strict, so a time exactly equal to the warning threshold
                // already counts as Warning.
                if (RemainingTime > ThresholdForWarning)
                {
                    return DiskSpaceInfoStatus.Safe;
                }

                if (RemainingTime > ThresholdForFail)
                {
                    return DiskSpaceInfoStatus.Warning;
                }

                return DiskSpaceInfoStatus.Fail;
            }
        }

        private TimeSpan ThresholdForFail { get; set; }
        private TimeSpan ThresholdForWarning { get; set; }

        public static DiskSpaceInfo Create(int? remainingSpaceMB,
                                           double? dataFlowMBperS,
                                           TimeSpan thresholdForFail,
                                           TimeSpan thresholdForWarning)
        {
            return new DiskSpaceInfo(remainingSpaceMB)
                   {
                       DataFlowMBperS = dataFlowMBperS,
                       ThresholdForFail = thresholdForFail,
                       ThresholdForWarning = thresholdForWarning,
                   };
        }
    }
}
