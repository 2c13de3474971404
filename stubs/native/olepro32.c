/* Stand-in for the Windows olepro32.dll function the program imports (built into
 * libolepro32.so): there are no OLE property pages here, so no property frame is shown and the
 * call returns at once, as a frame closed by the user would. */
#include <stdint.h>

int32_t OleCreatePropertyFrame(void *owner, int32_t x, int32_t y, const uint16_t *caption,
                               uint32_t objectCount, void **objects, uint32_t pageCount,
                               void *pageClsids, uint32_t lcid, uint32_t reserved1, void *reserved2)
{
    return 0; /* S_OK */
}
