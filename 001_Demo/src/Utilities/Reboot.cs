using System.Runtime.InteropServices;

namespace Utilities
{
    public class Reboot
    {
        public static void DoReboot()
        {
            // Reboots the local machine after 30 seconds and force-closes applications; the result
            // is ignored.
            InitiateSystemShutdown(null, null, 30, 1, 1);
        }
        [DllImport("advapi32.dll", EntryPoint = "InitiateSystemShutdown")]
        public static extern bool InitiateSystemShutdown(string Machinename,
            string Message, long Timeout, int ForceAppsClosed, int RebootAfterShutdown);
    }
}
