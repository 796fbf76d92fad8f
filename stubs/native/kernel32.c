/* Stand-in for the Windows kernel32.dll functions that the project calls and that stop a job under Mono.
   Built as libkernel32.so into the output folder; the project's own DllImport("kernel32.dll") stays. */
#include <stdint.h>

static uint32_t execution_state = 0x80000000u; /* ES_CONTINUOUS */

/* Keeps the requested execution state and returns the previous one (never 0: no failure here). */
uint32_t SetThreadExecutionState(uint32_t flags)
{
    uint32_t previous = execution_state;
    execution_state = flags;
    return previous;
}
