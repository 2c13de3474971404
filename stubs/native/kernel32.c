/* Stand-in for the Windows kernel32.dll functions the program imports (built into libkernel32.so):
 * the performance counter from the monotonic clock, the thread execution state and the process
 * priority class on the current process. */
#include <stdint.h>
#include <time.h>
#include <sys/resource.h>

#define ES_CONTINUOUS 0x80000000u

/* Counts nanoseconds of the monotonic clock. */
int QueryPerformanceCounter(int64_t *count)
{
    struct timespec now;
    clock_gettime(CLOCK_MONOTONIC, &now);
    *count = (int64_t)now.tv_sec * 1000000000 + now.tv_nsec;
    return 1;
}

int QueryPerformanceFrequency(int64_t *frequency)
{
    *frequency = 1000000000;
    return 1;
}

/* A call with ES_CONTINUOUS replaces the thread's standing state; one without it only resets
 * the idle timers once. Returns the previous state. */
static __thread uint32_t executionState = ES_CONTINUOUS;

uint32_t SetThreadExecutionState(uint32_t flags)
{
    uint32_t previous = executionState;
    if (flags & ES_CONTINUOUS)
        executionState = flags;
    return previous;
}

/* The pseudo handle that stands for the current process. */
#define CURRENT_PROCESS ((void *)(intptr_t)-1)

void *GetCurrentProcess(void)
{
    return CURRENT_PROCESS;
}

/* Priority classes and the nice values that stand for them. */
static const struct { uint32_t priorityClass; int nice; } classes[] = {
    { 0x00000040, 19 },  /* IDLE */
    { 0x00004000, 10 },  /* BELOW_NORMAL */
    { 0x00000020, 0 },   /* NORMAL */
    { 0x00008000, -5 },  /* ABOVE_NORMAL */
    { 0x00000080, -10 }, /* HIGH */
    { 0x00000100, -20 }, /* REALTIME */
};
#define CLASS_COUNT (sizeof classes / sizeof classes[0])

int SetPriorityClass(void *process, uint32_t priorityClass)
{
    unsigned i;
    if (process != CURRENT_PROCESS)
        return 0;
    for (i = 0; i < CLASS_COUNT; i++)
        if (classes[i].priorityClass == priorityClass)
            return setpriority(PRIO_PROCESS, 0, classes[i].nice) == 0;
    return 0;
}

/* The class whose nice value is nearest the process's own; 0 on failure. */
int GetPriorityClass(void *process)
{
    unsigned i, best = 0;
    int nice;
    if (process != CURRENT_PROCESS)
        return 0;
    nice = getpriority(PRIO_PROCESS, 0);
    for (i = 1; i < CLASS_COUNT; i++) {
        int d = nice - classes[i].nice, bestD = nice - classes[best].nice;
        if ((d < 0 ? -d : d) < (bestD < 0 ? -bestD : bestD))
            best = i;
    }
    return (int)classes[best].priorityClass;
}
