/*
 * Wraps the Win32 FlashWindowEx call: Flash and Stop both go through Send, which fills a
 * FLASHWINFO for the window's handle and passes it by reference.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace FENRARA.Frame.CustomUI
{
    /// <summary>
    /// Flashes a window's taskbar button (FlashWindowEx).
    /// </summary>
    public static class FlashWindow
    {
        /// <summary>
        /// FLASHW_ALL flashes both the caption and the taskbar button; FLASHW_STOP ends any
        /// flashing.
        /// </summary>
        private const uint FLASHW_STOP = 0;
        private const uint FLASHW_ALL = 3;

        [StructLayout(LayoutKind.Sequential)]
        private struct FLASHWINFO
        {
            /// <summary>
            /// Windows checks cbSize against the struct's own size, so Send fills it from
            /// Marshal.SizeOf.
            /// </summary>
            public uint cbSize;
            public IntPtr hwnd;
            public uint dwFlags;
            public uint uCount;
            public uint dwTimeout;
        }

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool FlashWindowEx(ref FLASHWINFO pwfi);

        public static bool Flash(Window window, uint count)
        {
            return Send(window, FLASHW_ALL, count);
        }

        public static bool Stop(Window window)
        {
            return Send(window, FLASHW_STOP, 0);
        }

        private static bool Send(Window window, uint flags, uint count)
        {
            // A null window returns false without calling Windows.
            if (window == null)
            {
                return false;
            }
            // A dwTimeout of 0 makes Windows flash at the cursor blink rate.
            FLASHWINFO info = new FLASHWINFO
            {
                cbSize = (uint)Marshal.SizeOf(typeof(FLASHWINFO)),
                hwnd = new WindowInteropHelper(window).Handle,
                dwFlags = flags,
                uCount = count,
                dwTimeout = 0
            };
            return FlashWindowEx(ref info);
        }
    }
}
