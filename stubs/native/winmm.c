/* Stand-in for the Windows winmm.dll function the program imports (built into libwinmm.so):
 * the timer resolution. Linux timers already run finer than 1 ms, so any period from 1 ms up is
 * granted. */
#include <stdint.h>

#define TIMERR_NOERROR 0
#define TIMERR_NOCANDO 97

uint32_t timeBeginPeriod(uint32_t period)
{
    return period == 0 ? TIMERR_NOCANDO : TIMERR_NOERROR;
}
