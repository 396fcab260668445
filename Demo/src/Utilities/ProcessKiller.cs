/*
 * Kills the first running process found under the given name, disposes every handle returned and
 * returns true, or returns false when no process matches.
 */
using System.Diagnostics;

namespace Utilities
{
    public class ProcessKiller
    {
        public static bool SeekAndDestroy(string process2kill)
        {
            System.Diagnostics.Process[] procs = System.Diagnostics.Process.GetProcessesByName(process2kill);
            foreach (Process pr in procs)
            {
                pr.Kill();
                System.Array.ForEach(procs, p => p.Dispose());
                return true;
            }
            return false;
        }
    }
}
