/* Stand-in for the UT box's USBUT.dll (built into libUSBUT.so): the box can't be had here, and
 * every parameter call answers 0. */
#include <stdint.h>

int32_t USBUTParms(int32_t mode, int32_t reserved, int32_t wParam, int32_t lParam)
{
    return 0;
}
