/* Stand-in for the Windows user32.dll functions the program imports (built into libuser32.so):
 * the screen-saver setting kept here, and a SendMessage with no Windows window to reach. */
#include <stdint.h>

#define SPI_GETSCREENSAVEACTIVE 0x0010
#define SPI_SETSCREENSAVEACTIVE 0x0011

static int screenSaverActive = 1;

int SystemParametersInfo(uint32_t action, uint32_t uiParam, void *pvParam, uint32_t winIni)
{
    switch (action) {
    case SPI_GETSCREENSAVEACTIVE:
        *(int32_t *)pvParam = screenSaverActive;
        return 1;
    case SPI_SETSCREENSAVEACTIVE:
        screenSaverActive = uiParam != 0;
        return 1;
    default:
        return 0;
    }
}

/* Window handles here belong to Mono's Windows Forms, not to Windows, so no window gets the
 * message: the answer is 0 (not handled). */
intptr_t SendMessage(void *window, int32_t message, intptr_t wParam, intptr_t lParam)
{
    return 0;
}
