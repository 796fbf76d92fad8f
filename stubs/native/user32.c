/* Stand-in for the Windows user32.dll functions that the project calls and that stop a job under Mono
   (FormMessagesRedirector's mouse-wheel redirection, TitleBarCustom's window drag, the messages that a second
   start of EvraRen posts to the running one). Built as libuser32.so
   into the output folder; the project's own DllImport("user32.dll") stays. Mono's windows are not Win32
   windows, so no Win32 window is ever found under the pointer and no message is sent to one. */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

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

/* Registered window messages: one ID per name, from 0xC000 up, as Windows gives them. Names are UTF-16. */
#define MAX_MESSAGES 256
static uint16_t *message_names[MAX_MESSAGES];
static int message_count = 0;

static int same_name(const uint16_t *a, const uint16_t *b)
{
    while (*a && *a == *b) { a++; b++; }
    return *a == *b;
}

int32_t RegisterWindowMessage(const uint16_t *name)
{
    int i, length = 0;
    if (!name || !*name) return 0;
    for (i = 0; i < message_count; i++)
        if (same_name(message_names[i], name)) return 0xC000 + i;
    if (message_count == MAX_MESSAGES) return 0;
    while (name[length]) length++;
    message_names[message_count] = malloc((length + 1) * sizeof(uint16_t));
    memcpy(message_names[message_count], name, (length + 1) * sizeof(uint16_t));
    return 0xC000 + message_count++;
}

/* No Win32 window (of this or another process) can receive a posted message: it is dropped, and the post
   counts as done. */
int32_t PostMessage(void *hwnd, uint32_t msg, intptr_t wparam, intptr_t lparam)
{
    (void)hwnd; (void)msg; (void)wparam; (void)lparam;
    return 1;
}
