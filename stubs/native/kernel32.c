/* Stand-in for the Windows kernel32.dll functions that the project calls and that stop a job under Mono.
   Built as libkernel32.so into the output folder; the project's own DllImport("kernel32.dll") stays. */
#include <stdint.h>
#include <string.h>
#include <time.h>

static uint32_t execution_state = 0x80000000u; /* ES_CONTINUOUS */

/* Keeps the requested execution state and returns the previous one (never 0: no failure here). */
uint32_t SetThreadExecutionState(uint32_t flags)
{
    uint32_t previous = execution_state;
    execution_state = flags;
    return previous;
}

/* The performance counter: CLOCK_MONOTONIC in nanoseconds, so the frequency is 10^9 per second. */
int32_t QueryPerformanceFrequency(int64_t *frequency)
{
    *frequency = 1000000000LL;
    return 1;
}

int32_t QueryPerformanceCounter(int64_t *count)
{
    struct timespec now;
    clock_gettime(CLOCK_MONOTONIC, &now);
    *count = (int64_t)now.tv_sec * 1000000000LL + now.tv_nsec;
    return 1;
}

/* CopyMemory (RtlMoveMemory): copies the bytes, the ranges may overlap. */
void CopyMemory(void *destination, const void *source, uint32_t length)
{
    memmove(destination, source, length);
}

/* Job objects (CreateJobObjectW, SetInformationJobObject, AssignProcessToJobObject, CloseHandle of the job): there
   are none here, so a job is a token that accepts every process and every limit, and ends none of them. */
static int job_token;

void *CreateJobObjectW(void *attributes, const void *name)
{
    return &job_token;
}

int32_t SetInformationJobObject(void *job, int32_t info_class, void *info, uint32_t length)
{
    return 1;
}

int32_t AssignProcessToJobObject(void *job, void *process)
{
    return 1;
}

int32_t CloseHandle(void *handle)
{
    return 1;
}
