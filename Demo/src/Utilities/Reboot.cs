using System.Runtime.InteropServices;

namespace Utilities
{
    public class Reboot
    {
        public static bool DoReboot()
        {
            // Reboots the local machine after 30 seconds and force-closes applications; false when
            // the call fails, for example without the shutdown privilege.
            return InitiateSystemShutdown(null, null, 30, 1, 1);
        }
        [DllImport("advapi32.dll", EntryPoint = "InitiateSystemShutdown")]
        public static extern bool InitiateSystemShutdown(string Machinename,
            string Message, uint Timeout, int ForceAppsClosed, int RebootAfterShutdown);
    }
}
