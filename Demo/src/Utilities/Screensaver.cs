/*
 * Wraps user32 calls that start the Windows screen saver and close it while it is running. The
 * class holds no state, so its methods can be called in any order.
 */
using System;
using System.Runtime.InteropServices;

namespace Utilities
{
    /// <summary>
    /// Starts and stops the Windows screen saver.
    /// </summary>
    public class Screensaver
    {
        /// <summary>
        /// Message and parameter codes passed to the user32 functions below.
        /// </summary>
        private const int WM_SYSCOMMAND = 0x0112;
        private const int WM_CLOSE = 0x0010;
        private const int SC_SCREENSAVE = 0xF140;
        private const int SPI_GETSCREENSAVERRUNNING = 0x0072;

        public void SetScreenSaverRunning()
        {
            // SendMessage waits until the desktop window has handled the start request.
            SendMessage(GetDesktopWindow(), WM_SYSCOMMAND, (IntPtr)SC_SCREENSAVE, IntPtr.Zero);
        }

        /// <summary>
        /// Closes the running screen saver, which is then the foreground window.
        /// </summary>
        public void Kill()
        {
            bool running = false;
            // If the query fails, running stays false and nothing is closed.
            SystemParametersInfo(SPI_GETSCREENSAVERRUNNING, 0, ref running, 0);
            // PostMessage returns without waiting, and the close message goes to whichever window
            // is in front at that moment.
            if (running)
                PostMessage(GetForegroundWindow(), WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
        }

        [DllImport("user32.dll")]
        private static extern IntPtr GetDesktopWindow();

        [DllImport("user32.dll")]
        private static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        private static extern bool PostMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        private static extern bool SystemParametersInfo(int action, int param, ref bool vparam, int init);
    }
}
