/* Stand-in for the Windows kernel32.dll functions that the project calls and that stop a job under Mono.
   Built as libkernel32.so into the output folder; the project's own DllImport("kernel32.dll") stays. */
#include <stdint.h>
#include <string.h>
#include <time.h>
#include <stdio.h>
#include <sys/sysinfo.h>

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

/* MEMORYSTATUSEX: physical memory and swap from sysinfo(); the virtual address space is the 128 TiB user space of a
   64-bit process, of which the process's own size (/proc/self/statm) is in use. */
typedef struct {
    uint32_t dwLength;
    uint32_t dwMemoryLoad;
    uint64_t ullTotalPhys;
    uint64_t ullAvailPhys;
    uint64_t ullTotalPageFile;
    uint64_t ullAvailPageFile;
    uint64_t ullTotalVirtual;
    uint64_t ullAvailVirtual;
    uint64_t ullAvailExtendedVirtual;
} MEMORYSTATUSEX;

int32_t GlobalMemoryStatusEx(MEMORYSTATUSEX *status)
{
    struct sysinfo info;
    unsigned long pages = 0;
    uint64_t used_virtual;
    FILE *statm;

    if (!status || status->dwLength != sizeof(MEMORYSTATUSEX) || sysinfo(&info) != 0)
        return 0;

    statm = fopen("/proc/self/statm", "r");
    if (statm) {
        if (fscanf(statm, "%lu", &pages) != 1) pages = 0;
        fclose(statm);
    }
    used_virtual = (uint64_t)pages * 4096u;

    status->ullTotalPhys = (uint64_t)info.totalram * info.mem_unit;
    status->ullAvailPhys = ((uint64_t)info.freeram + info.bufferram) * info.mem_unit;
    status->ullTotalPageFile = status->ullTotalPhys + (uint64_t)info.totalswap * info.mem_unit;
    status->ullAvailPageFile = status->ullAvailPhys + (uint64_t)info.freeswap * info.mem_unit;
    status->ullTotalVirtual = 1ULL << 47;
    status->ullAvailVirtual = status->ullTotalVirtual - used_virtual;
    status->ullAvailExtendedVirtual = 0;
    status->dwMemoryLoad = status->ullTotalPhys
        ? (uint32_t)(100 - status->ullAvailPhys * 100 / status->ullTotalPhys) : 0;
    return 1;
}

/* RtlMoveMemory (CopyMemory): copies the bytes, the ranges may overlap. */
void RtlMoveMemory(void *destination, const void *source, uint32_t length)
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
