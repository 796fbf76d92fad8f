using System.Runtime.InteropServices;

namespace EvraRen.Utilities
{
    internal static class NativeMethods
    {
        /// <summary>
        /// ES_CONTINUOUS: the state stays until it is set again.
        /// </summary>
        internal const uint EsContinuous = 0x80000000;

        /// <summary>
        /// ES_SYSTEM_REQUIRED: keeps the system from idle sleep.
        /// </summary>
        internal const uint EsSystemRequired = 0x00000001;

        /// <summary>
        /// Returns the previous execution state, or 0 on failure.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern uint SetThreadExecutionState(uint esFlags);
    }
}
