using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

namespace Utilities
{
    /// <summary>
    /// Brings the main window of a running program to the front.
    /// </summary>
    public class Window
    {
        private const int SW_RESTORE = 9;

        /// <summary>
        /// Looks for the program by its exe name, else for a window with the given title.
        /// </summary>
        public void BringToFront(string exeName, string windowTitle)
        {
            IntPtr hWnd = IntPtr.Zero;
            foreach (Process p in Process.GetProcessesByName(Path.GetFileNameWithoutExtension(exeName)))
                if (p.MainWindowHandle != IntPtr.Zero)
                    hWnd = p.MainWindowHandle;

            if (hWnd == IntPtr.Zero)
                hWnd = FindWindow(null, windowTitle);

            if (hWnd != IntPtr.Zero)
            {
                ShowWindow(hWnd, SW_RESTORE);
                SetForegroundWindow(hWnd);
            }
        }

        [DllImport("user32.dll")]
        private static extern IntPtr FindWindow(string className, string windowName);

        [DllImport("user32.dll")]
        private static extern bool ShowWindow(IntPtr hWnd, int cmdShow);

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);
    }
}
