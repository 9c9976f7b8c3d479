/*
 * Talks to the X server through P/Invoke into libX11 over one display connection, which is opened
 * from DISPLAY in the constructor and closed in Dispose. ShownWindows walks the root window's
 * children and keeps those that are viewable and have a name. Activate and PressKey act on a
 * window id taken from that list. Activate and PressKey each end with XSync, so their requests
 * have been processed by the server before the method returns.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace Desktop.Tests
{
    /// <summary>
    /// Test helper: what a desktop's window manager does and Xvfb lacks, done through libX11 on the test's
    /// display: it lists the top-level windows shown with a title, activates one (the root window's
    /// _NET_ACTIVE_WINDOW and the input focus, from which Mono's WinForms raises Activated), and presses a key
    /// in it as the user would.
    /// </summary>
    public sealed class WindowManager : IDisposable
    {
        private const string X11 = "libX11.so.6";
        /// <summary>
        /// These values are Xlib's: the map_state value for IsViewable, the KeyPress and KeyRelease
        /// event types, the masks for bits 0 and 1, and the RevertToParent focus mode.
        /// </summary>
        private const int IsViewable = 2;
        private const int KeyPress = 2, KeyRelease = 3;
        private const long KeyPressMask = 1, KeyReleaseMask = 2;
        private const int RevertToParent = 2;

        [DllImport(X11)] private static extern IntPtr XOpenDisplay(string name);
        [DllImport(X11)] private static extern int XCloseDisplay(IntPtr display);
        [DllImport(X11)] private static extern IntPtr XDefaultRootWindow(IntPtr display);
        [DllImport(X11)] private static extern int XQueryTree(IntPtr display, IntPtr window, out IntPtr root, out IntPtr parent, out IntPtr children, out int count);
        [DllImport(X11)] private static extern int XFetchName(IntPtr display, IntPtr window, out IntPtr name);
        [DllImport(X11)] private static extern int XFree(IntPtr data);
        [DllImport(X11)] private static extern int XGetWindowAttributes(IntPtr display, IntPtr window, ref WindowAttributes attributes);
        [DllImport(X11)] private static extern IntPtr XInternAtom(IntPtr display, string name, bool onlyIfExists);
        [DllImport(X11)] private static extern int XChangeProperty(IntPtr display, IntPtr window, IntPtr property, IntPtr type, int format, int mode, IntPtr[] data, int count);
        [DllImport(X11)] private static extern int XSetInputFocus(IntPtr display, IntPtr window, int revertTo, IntPtr time);
        [DllImport(X11)] private static extern int XSendEvent(IntPtr display, IntPtr window, bool propagate, IntPtr mask, byte[] xevent);
        [DllImport(X11)] private static extern byte XKeysymToKeycode(IntPtr display, IntPtr keysym);
        [DllImport(X11)] private static extern int XSync(IntPtr display, bool discard);

        /// <summary>
        /// The fields follow Xlib's XWindowAttributes order. IntPtr stands for each C long or
        /// pointer so the offsets match on 64-bit; only map_state is read.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct WindowAttributes
        {
            public int x, y, width, height, border_width, depth;
            public IntPtr visual, root;
            public int c_class, bit_gravity, win_gravity, backing_store;
            public IntPtr backing_planes, backing_pixel;
            public int save_under;
            public IntPtr colormap;
            public int map_installed, map_state;
            public IntPtr all_event_masks, your_event_mask, do_not_propagate_mask;
            public int override_redirect;
            public IntPtr screen;
        }

        private readonly IntPtr _display;
        private readonly IntPtr _root;

        public WindowManager()
        {
            _display = XOpenDisplay(Environment.GetEnvironmentVariable("DISPLAY"));
            // XOpenDisplay returns null when it cannot connect, so the class fails at once instead
            // of passing a null display to later calls.
            if (_display == IntPtr.Zero) throw new InvalidOperationException("No X display; run the tests under xvfb-run.");
            _root = XDefaultRootWindow(_display);
        }

        /// <summary>
        /// The top-level windows now shown, with their titles.
        /// </summary>
        public Dictionary<IntPtr, string> ShownWindows()
        {
            var shown = new Dictionary<IntPtr, string>();
            IntPtr root, parent, children;
            int count;
            XQueryTree(_display, _root, out root, out parent, out children, out count);
            for (int i = 0; i < count; i++)
            {
                // Each child is an X Window id, which is pointer-sized on LP64, so it is read at i
                // times IntPtr.Size.
                IntPtr window = Marshal.ReadIntPtr(children, i * IntPtr.Size);
                WindowAttributes attributes = new WindowAttributes();
                IntPtr name;
                // Windows that are not mapped and viewable, and windows whose attributes cannot be
                // read, are skipped.
                if (XGetWindowAttributes(_display, window, ref attributes) == 0 || attributes.map_state != IsViewable) continue;
                // XFetchName returns zero when the window has no WM_NAME, so untitled windows are
                // left out.
                if (XFetchName(_display, window, out name) == 0 || name == IntPtr.Zero) continue;
                shown[window] = Marshal.PtrToStringAnsi(name);
                // Xlib allocates the name string, so it is freed once it has been copied into a
                // .NET string.
                XFree(name);
            }
            if (children != IntPtr.Zero) XFree(children);
            return shown;
        }

        public void Activate(IntPtr window)
        {
            // The call uses format 32 and mode 0, which replaces the property, and writes one
            // WINDOW item on the root window. Window managers announce the active window through
            // this property.
            XChangeProperty(_display, _root, XInternAtom(_display, "_NET_ACTIVE_WINDOW", false), XInternAtom(_display, "WINDOW", false), 32, 0, new[] { window }, 1);
            // A time of zero is CurrentTime, so the focus change is not refused as out of date.
            XSetInputFocus(_display, window, RevertToParent, IntPtr.Zero);
            XSync(_display, false);
        }

        /// <summary>
        /// Presses and releases the key (an X keysym, e.g. 0xFF0D Return) in the window.
        /// </summary>
        public void PressKey(IntPtr window, int keysym)
        {
            // XKeysymToKeycode gives 0 when no key produces the keysym.
            byte keycode = XKeysymToKeycode(_display, (IntPtr)keysym);
            foreach (int type in new[] { KeyPress, KeyRelease })
            {
                // XKeyEvent inside the 192-byte XEvent (LP64 offsets).
                byte[] xevent = new byte[192];
                // In XKeyEvent on LP64, the type is at 0, send_event at 16, display at 24, window
                // at 32 and root at 40. Subwindow, time, coordinates and state are left zero.
                BitConverter.GetBytes(type).CopyTo(xevent, 0);
                BitConverter.GetBytes(1).CopyTo(xevent, 16);
                BitConverter.GetBytes(_display.ToInt64()).CopyTo(xevent, 24);
                BitConverter.GetBytes(window.ToInt64()).CopyTo(xevent, 32);
                BitConverter.GetBytes(_root.ToInt64()).CopyTo(xevent, 40);
                // The keycode is at offset 84 and same_screen at 88, which is set to true.
                BitConverter.GetBytes((int)keycode).CopyTo(xevent, 84);
                BitConverter.GetBytes(1).CopyTo(xevent, 88);
                // Propagate is true and the mask matches the event type, so the event goes to
                // clients that selected key events on the window or an ancestor.
                XSendEvent(_display, window, true, (IntPtr)(type == KeyPress ? KeyPressMask : KeyReleaseMask), xevent);
            }
            XSync(_display, false);
        }

        public void Dispose()
        {
            XCloseDisplay(_display);
        }
    }
}
