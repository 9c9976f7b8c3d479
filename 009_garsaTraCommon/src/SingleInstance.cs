using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace garsaTra.Common
{
    /// <summary>
    /// Used to determine if there is already an instance of an application running.
    /// </summary>
    public class SingleInstance
    {
        [DllImport("User32.dll")]
        private static extern int ShowWindowAsync(IntPtr hWnd, int swCommand);

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool PostMessage(IntPtr hWnd, [MarshalAs(UnmanagedType.U4)]int Msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        private static extern bool BringWindowToTop(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// Given the name of a process show that process
        /// </summary>
        /// <param name="processName"></param>
        public static void ShowApplication(string processName)
        {
            // Only the first process with this name is acted on. MainWindowHandle is IntPtr.Zero
            // when the process has no main window.
            Process[] instances = Process.GetProcessesByName(processName);
            if (instances.Length > 0)
            {
                // The window is restored first so a minimized window is visible before it is
                // brought forward. ShowWindowAsync does not wait for the target window to respond.
                ShowWindowAsync(instances[0].MainWindowHandle, (int)ShowWindowConstants.SW_RESTORE);
                SetForegroundWindow(instances[0].MainWindowHandle);
            }
        }

        /// <summary>
        /// Send a message to bring the application to front
        /// </summary>
        /// <param name="processName"></param>
        public static void SendBringToFrontMessage(string processName)
        {
            // The target window must recognise WM_COMMAND with a wParam of WM_USER + 1 (0x401) as
            // its bring-to-front request.
            int WM_USER = 0x400;
            int UWM_SULUTION_CHANGED = WM_USER + 1;
            int WM_COMMAND = 0x0111;

            Process[] instances = Process.GetProcessesByName(processName);
            if (instances.Length > 0)
            {
                IntPtr hwnd = instances[0].MainWindowHandle;

                // PostMessage queues the message and returns at once, so a hung target does not
                // block the caller.
                PostMessage(hwnd, WM_COMMAND, (IntPtr)UWM_SULUTION_CHANGED, IntPtr.Zero);
            }
        }

        /// <summary>
        /// The Win32 show-window command values. SW_NORMAL and SW_MAXIMIZE repeat other values, and
        /// SW_MAX marks the highest one.
        /// </summary>
        private enum ShowWindowConstants : int
        {
            SW_HIDE = 0, // Hides the window and activates another window.
            SW_SHOWNORMAL = 1, // Activates and displays a window. If the window is minimized or maximized, the system restores it to its original size and position. An application should specify this flag when displaying the window for the first time.
            SW_NORMAL = 1,
            SW_SHOWMINIMIZED = 2, // Activates the window and displays it as a minimized window.
            SW_SHOWMAXIMIZED = 3, // Activates the window and displays it as a maximized window.
            SW_MAXIMIZE = 3, // Maximizes the specified window.
            SW_SHOWNOACTIVATE = 4, // Displays a window in its most recent size and position. This value is similar to SW_SHOWNORMAL, except that the window is not activated.
            SW_SHOW = 5, // Activates the window and displays it in its current size and position. 
            SW_MINIMIZE = 6, // Minimizes the specified window and activates the next top-level window in the z-order.
            SW_SHOWMINNOACTIVE = 7, // Displays the window as a minimized window. This value is similar to SW_SHOWMINIMIZED, except the window is not activated.
            SW_SHOWNA = 8, // Displays the window in its current size and position. This value is similar to SW_SHOW, except the window is not activated.
            SW_RESTORE = 9, // Activates and displays the window. If the window is minimized or maximized, the system restores it to its original size and position. An application should specify this flag when restoring a minimized window.
            SW_SHOWDEFAULT = 10, // Sets the show state based on the SW_* value specified in the STARTUPINFO structure passed to the CreateProcess function by the program that started the application.
            SW_FORCEMINIMIZE = 11, // Windows 2000/XP: Minimizes a window, even if the thread that owns the window is not responding. This flag should only be used when minimizing windows from a different thread.
            SW_MAX = 11
        }
    }
}
