/*
 * Stand-in for Alibre Design, the CAD program whose use TimePilot records: a native process
 * named AlibreDesign with one X window, titled "Alibre Design (stand-in)", that stays until
 * it is closed.
 */
#include <X11/Xlib.h>

int main(void)
{
    Display *d = XOpenDisplay(NULL);
    Atom close_atom;
    Window w;
    XEvent e;

    if (!d)
        return 1;
    w = XCreateSimpleWindow(d, DefaultRootWindow(d), 100, 100, 400, 300, 1,
                            BlackPixel(d, DefaultScreen(d)), WhitePixel(d, DefaultScreen(d)));
    XStoreName(d, w, "Alibre Design (stand-in)");
    close_atom = XInternAtom(d, "WM_DELETE_WINDOW", False);
    XSetWMProtocols(d, w, &close_atom, 1);
    XSelectInput(d, w, KeyPressMask | ButtonPressMask | StructureNotifyMask);
    XMapWindow(d, w);
    for (;;)
    {
        XNextEvent(d, &e);
        if (e.type == DestroyNotify || (e.type == ClientMessage && (Atom)e.xclient.data.l[0] == close_atom))
            break;
    }
    XCloseDisplay(d);
    return 0;
}
