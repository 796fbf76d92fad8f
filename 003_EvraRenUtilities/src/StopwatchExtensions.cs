using System.Diagnostics;

namespace EvraRen.Utilities
{
    /// <summary>
    /// Provides extension methods to <see cref="Stopwatch"/>.
    /// </summary>
    public static class StopwatchExtensions
    {
        /// <summary>
        /// Predicts remaining time of a process from the elapsed time of the <see cref="Stopwatch"/> and the completed percentage <paramref name="percentageCompleted"/>.
        /// </summary>
        /// <param name="percentageCompleted">Percentage completed with single decimal precision.</param>
        /// <param name="stopwatch">Stopwatch running since the beginning of the process.</param>
        /// <returns>Estimated remaining time in seconds if in the middle of process; 0 if the process is completed or has not progressed yet.</returns>
        public static int GetRemainingTimeSeconds(this Stopwatch stopwatch, double percentageCompleted)
        {
            // The negated comparisons also reject NaN, and the range check prevents dividing by
            // zero.
            if (!(percentageCompleted > 0) || !(percentageCompleted < 100))
            {
                return 0;
            }
            double elapsedTime = stopwatch.ElapsedMilliseconds / 1000d;
            // Linear extrapolation. Example: 25 percent after 30 s gives 75 * (30 / 25) = 90 s,
            // truncated toward zero.
            return (int)((100 - percentageCompleted) * (elapsedTime / percentageCompleted));
        }
    }
}
