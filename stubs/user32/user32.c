/*
 * Stand-in for Windows' user32.dll under Mono on X11: only the two functions that
 * Personification's Win32 class calls. Built into bin/libuser32.so, where Mono looks for
 * "user32.dll".
 *   FindWindow   - the handle of the form whose title (_NET_WM_NAME) is the given one, or 0.
 *   PostMessageA - posts the message to that form through Mono's _SWF_PostMessageAtom.
 */
#include <string.h>
#include <X11/Xlib.h>
#include <X11/Xatom.h>

static Window find_titled(Display *dpy, Window w, Atom name, Atom utf8, const char *title)
{
    Window root, parent, *children = NULL, found = 0;
    unsigned int n, i;
    Atom type;
    int format;
    unsigned long count, after;
    unsigned char *value = NULL;

    if (XGetWindowProperty(dpy, w, name, 0, 1024, False, utf8, &type, &format, &count, &after, &value) == Success && value) {
        int same = strcmp((char *)value, title) == 0;
        XFree(value);
        if (same && XQueryTree(dpy, w, &root, &parent, &children, &n) && n > 0)
            found = children[0]; /* the form's own window is the only child */
        if (children)
            XFree(children);
        if (same)
            return found;
    }
    if (!XQueryTree(dpy, w, &root, &parent, &children, &n))
        return 0;
    for (i = 0; i < n && !found; i++)
        found = find_titled(dpy, children[i], name, utf8, title);
    if (children)
        XFree(children);
    return found;
}

void *FindWindow(const char *lpClassName, const char *lpWindowName)
{
    Display *dpy;
    Window found;

    (void)lpClassName;
    if (!lpWindowName || !(dpy = XOpenDisplay(NULL)))
        return 0;
    found = find_titled(dpy, DefaultRootWindow(dpy), XInternAtom(dpy, "_NET_WM_NAME", False),
                        XInternAtom(dpy, "UTF8_STRING", False), lpWindowName);
    XCloseDisplay(dpy);
    return (void *)found;
}

int PostMessageA(void *hwnd, int wMsg, int wParam, int lParam)
{
    Display *dpy;
    XEvent ev;
    Status sent;

    if (!hwnd || !(dpy = XOpenDisplay(NULL)))
        return 0;
    memset(&ev, 0, sizeof ev);
    ev.xclient.type = ClientMessage;
    ev.xclient.window = (Window)hwnd;
    ev.xclient.message_type = XInternAtom(dpy, "_SWF_PostMessageAtom", False);
    ev.xclient.format = 32;
    ev.xclient.data.l[0] = (long)hwnd;
    ev.xclient.data.l[1] = wMsg;
    ev.xclient.data.l[2] = wParam;
    ev.xclient.data.l[3] = lParam;
    sent = XSendEvent(dpy, (Window)hwnd, False, 0, &ev);
    XCloseDisplay(dpy);
    return sent != 0;
}
