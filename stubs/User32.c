/* Stand-in for the three functions of Windows' User32.dll that ViewSource's TheApp.Main calls,
   doing their work with Xlib on the X display that Mono's windows live on. Built by
   ViewSource/ViewSource.csproj into ViewSource.exe's folder as User32.dll when not on Windows. */
#include <string.h>
#include <X11/Xlib.h>

static Display *display;

static Display *Open(void)
{
    if (!display)
        display = XOpenDisplay(NULL);
    return display;
}

/* The class name is not looked at: a top-level window matches when its name is the caption. */
Window FindWindow(const char *className, const char *caption)
{
    Window root, parent, *children, found = 0;
    unsigned int count, index;
    if (!Open() || !XQueryTree(display, DefaultRootWindow(display), &root, &parent, &children, &count))
        return 0;
    for (index = 0; index < count && !found; ++index)
    {
        char *name = NULL;
        if (XFetchName(display, children[index], &name) && name)
        {
            if (caption && strcmp(name, caption) == 0)
                found = children[index];
            XFree(name);
        }
    }
    if (children)
        XFree(children);
    return found;
}

void SetForegroundWindow(Window window)
{
    if (Open())
    {
        XRaiseWindow(display, window);
        XFlush(display);
    }
}

/* Every command shows the window: it is mapped and raised. */
void ShowWindow(Window window, int cmdShow)
{
    if (Open())
    {
        XMapRaised(display, window);
        XFlush(display);
    }
}
