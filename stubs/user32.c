/*
 * Stand-in for Windows' user32.dll: the three functions that TimePilot's Tracker calls,
 * answered from the X display in $DISPLAY. Built into libuser32.so, which Mono loads for
 * DllImport("user32.dll").
 */
#include <stdint.h>
#include <time.h>
#include <X11/Xlib.h>
#include <X11/extensions/XRes.h>
#include <X11/extensions/scrnsaver.h>

static Display *display;

static Display *open_display(void)
{
    if (!display)
        display = XOpenDisplay(NULL);
    return display;
}

/* The window with the keyboard focus; where the focus follows the pointer, the top-level
   window under the pointer. */
void *GetForegroundWindow(void)
{
    Display *d = open_display();
    Window focus, root, child;
    int revert, rx, ry, wx, wy;
    unsigned int mask;

    if (!d)
        return 0;
    XGetInputFocus(d, &focus, &revert);
    if (focus != None && focus != PointerRoot && focus != DefaultRootWindow(d))
        return (void *)(uintptr_t)focus;
    if (!XQueryPointer(d, DefaultRootWindow(d), &root, &child, &rx, &ry, &wx, &wy, &mask))
        return 0;
    return (void *)(uintptr_t)child;
}

/* Process id of the X client that owns the window; returns 0 when it is not known. */
uint32_t GetWindowThreadProcessId(void *window, uint32_t *process_id)
{
    Display *d = open_display();
    XResClientIdSpec spec = { (XID)(uintptr_t)window, XRES_CLIENT_ID_PID_MASK };
    XResClientIdValue *ids = NULL;
    long count = 0;
    pid_t pid = -1;

    *process_id = 0;
    if (!d || !window)
        return 0;
    if (XResQueryClientIds(d, 1, &spec, &count, &ids) == Success)
    {
        for (long i = 0; i < count && pid < 0; i++)
            pid = XResGetClientPid(&ids[i]);
        XResClientIdsDestroy(count, ids);
    }
    if (pid <= 0)
        return 0;
    *process_id = (uint32_t)pid;
    return (uint32_t)pid;
}

typedef struct
{
    uint32_t cbSize;
    uint32_t dwTime;
} LASTINPUTINFO;

/* Time of the last input in the milliseconds of Environment.TickCount under Mono
   (CLOCK_MONOTONIC): now less the X server's idle time. */
int GetLastInputInfo(LASTINPUTINFO *info)
{
    Display *d = open_display();
    XScreenSaverInfo *saver;
    struct timespec now;

    if (!d || !(saver = XScreenSaverAllocInfo()))
        return 0;
    if (!XScreenSaverQueryInfo(d, DefaultRootWindow(d), saver))
    {
        XFree(saver);
        return 0;
    }
    clock_gettime(CLOCK_MONOTONIC, &now);
    info->dwTime = (uint32_t)(now.tv_sec * 1000 + now.tv_nsec / 1000000) - (uint32_t)saver->idle;
    XFree(saver);
    return 1;
}
