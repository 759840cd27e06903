/*
 * Handles WM_GETMINMAXINFO in a window hook. It finds the monitor nearest the window, reads that
 * monitor's full and work rectangles, and rewrites the maximised position and size in the
 * MINMAXINFO that lParam points to. Every other message passes through untouched, and handled is
 * never set, so WPF still processes each message.
 */
using System;
using System.Runtime.InteropServices;

namespace FENRARA.Frame.Utils
{
    /// <summary>
    /// The main window's message hook: a maximised borderless window fills the monitor's work area
    /// (leaving the taskbar) instead of the whole screen. Full screen takes the hook off.
    /// </summary>
    public static class WindowProcHelper
    {
        private const int WM_GETMINMAXINFO = 0x0024;
        /// <summary>
        /// Nearest monitor, so a window partly off every screen still gets a monitor handle.
        /// </summary>
        private const uint MONITOR_DEFAULTTONEAREST = 2;

        [StructLayout(LayoutKind.Sequential)]
        private struct POINT
        {
            public int X;
            public int Y;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct MINMAXINFO
        {
            public POINT ptReserved;
            public POINT ptMaxSize;
            public POINT ptMaxPosition;
            public POINT ptMinTrackSize;
            public POINT ptMaxTrackSize;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct MONITORINFO
        {
            public int cbSize;
            public RECT rcMonitor;
            public RECT rcWork;
            public uint dwFlags;
        }

        [DllImport("user32.dll")]
        private static extern IntPtr MonitorFromWindow(IntPtr hwnd, uint dwFlags);

        [DllImport("user32.dll")]
        private static extern bool GetMonitorInfo(IntPtr hMonitor, ref MONITORINFO lpmi);

        public static IntPtr WindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_GETMINMAXINFO)
            {
                IntPtr monitor = MonitorFromWindow(hwnd, MONITOR_DEFAULTTONEAREST);
                // GetMonitorInfo needs cbSize set to the struct size before the call.
                MONITORINFO info = new MONITORINFO { cbSize = Marshal.SizeOf(typeof(MONITORINFO)) };
                if (monitor != IntPtr.Zero && GetMonitorInfo(monitor, ref info))
                {
                    MINMAXINFO mmi = (MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(MINMAXINFO));
                    // ptMaxPosition is relative to the monitor, hence the subtraction: for a
                    // monitor at x 1920 with a 40 px taskbar on its left, rcWork.Left 1960 minus
                    // rcMonitor.Left 1920 gives 40.
                    mmi.ptMaxPosition.X = info.rcWork.Left - info.rcMonitor.Left;
                    mmi.ptMaxPosition.Y = info.rcWork.Top - info.rcMonitor.Top;
                    // The size is the work area's: a 1920x1080 monitor with a 40 px bottom taskbar
                    // yields 1920x1040.
                    mmi.ptMaxSize.X = info.rcWork.Right - info.rcWork.Left;
                    mmi.ptMaxSize.Y = info.rcWork.Bottom - info.rcWork.Top;
                    // Copies the edited struct back into the memory lParam points to, which is how
                    // Windows receives the change.
                    Marshal.StructureToPtr(mmi, lParam, true);
                }
            }
            return IntPtr.Zero;
        }
    }
}
