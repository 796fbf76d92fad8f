/* Stand-in for the Windows user32.dll functions that the project calls and that stop a job under Mono
   (FormMessagesRedirector's mouse-wheel redirection, TitleBarCustom's window drag). Built as libuser32.so
   into the output folder; the project's own DllImport("user32.dll") stays. Mono's windows are not Win32
   windows, so no Win32 window is ever found under the pointer and no message is sent to one. */
#include <stdint.h>

typedef struct { int32_t x; int32_t y; } POINT;

/* No Win32 window lies under any point: the caller then lets the message take its normal way. */
void *WindowFromPoint(POINT point)
{
    (void)point;
    return 0;
}

/* There is no Win32 window to receive the message: nothing is done and 0 is returned. */
intptr_t SendMessage(void *hwnd, uint32_t msg, intptr_t wparam, intptr_t lparam)
{
    (void)hwnd; (void)msg; (void)wparam; (void)lparam;
    return 0;
}

/* No Win32 mouse capture is held here, so releasing it always succeeds. */
int32_t ReleaseCapture(void)
{
    return 1;
}
