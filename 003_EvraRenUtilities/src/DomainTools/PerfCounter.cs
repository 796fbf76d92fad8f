using System.Runtime.InteropServices;

namespace EvraRen.Utilities.DomainTools
{
    /// <summary>
    /// This class is responsible for accessing the operating system's high resolution counter.
    /// </summary>
    public class PerfCounter
    {
        /// <summary>
        /// Lazy singleton with no locking, so concurrent first access can create two instances with
        /// different start points.
        /// </summary>
        private static PerfCounter _instance;

        private readonly long _counterStart;
        private readonly double _pcFreq;

        private PerfCounter()
        {
            // The same local first holds the frequency and is then reused for the start count.
            long lFrequency;
            QueryPerformanceFrequency(out lFrequency);
            // The frequency is stored as a double so that Seconds divides in floating point.
            _pcFreq = lFrequency;
            QueryPerformanceCounter(out lFrequency);
            _counterStart = lFrequency;
        }

        /// <summary>
        /// Gets singleton instance.
        /// </summary>
        public static PerfCounter Instance
        {
            get { return _instance ?? (_instance = new PerfCounter()); }
        }

        /// <summary>
        /// Gets seconds since the instance was created.
        /// </summary>
        public double Seconds
        {
            get
            {
                // The return value of the query is ignored; on failure the output value is used as
                // it stands.
                long lCurTime;
                QueryPerformanceCounter(out lCurTime);
                // Ticks divided by ticks per second. Example: 5,000,000 ticks at 10 MHz gives 0.5
                // s.
                return (lCurTime - _counterStart) / _pcFreq;
            }
        }

        /// <summary>
        /// Queries performance counter
        /// </summary>
        /// <param name="lpPerformanceCount">high res 64 bit counter</param>
        [DllImport("Kernel32.dll")]
        private static extern bool QueryPerformanceCounter(
            out long lpPerformanceCount);

        /// <summary>
        /// Query performance frequency.
        /// </summary>
        /// <param name="lpFrequency"> number of ticks per second </param>
        [DllImport("Kernel32.dll")]
        private static extern bool QueryPerformanceFrequency(
            out long lpFrequency);
    }
}
