/*
 * Entry point and shared state of the updater. Main can run the version check up front in quiet
 * mode, quitting silently when nothing is new, and then runs the main window. GetCurrentVersion
 * reads the file version of the executable next to this program. GetNewVersion posts that version
 * with the OS architecture to the update server and parses the reply into the fields the forms use
 * later.
 */
using System;
using System.Windows.Forms;
using System.Linq;
using log4net;
using System.IO;
using System.Diagnostics;

namespace BosOperatorUpdater
{
    static class Program
    {
        #region Public Vars

        /// <summary>
        /// download_url, signature and changelog_url are set by GetNewVersion only when the server
        /// reports an update, and stay null otherwise.
        /// </summary>
        public static string download_url;
        public static string signature;
        public static string changelog_url;
        public static string cur_version;
        /// <summary>
        /// An empty string means no update; ChangelogFrm and MainFrm both branch on it.
        /// </summary>
        public static string new_version;
        /// <summary>
        /// Set only after a successful quiet-mode check, which tells MainFrm to skip its own check.
        /// </summary>
        public static bool quiet;
        #endregion

        [STAThread]
        static void Main(string [] args)
        {
            ILog _logger = Globals.GetLogger();
            _logger.Debug("Logger was initialized");
            
            string s = "";

            foreach (string a in args)
            {
                // Arguments are joined without separators, only for the log line.
                s += a;
            }
            
            _logger.DebugFormat("args ({0}): {1}", args.Count(), s);
            
            if (args.Length > 0)
            {
                // Only the first argument is checked, and it must be exactly -quiet.
                if (args[0] == "-quiet")
                {
                    try
                    {
                        _logger.Debug("Attempting to detect the current version");
                        cur_version = Program.GetCurrentVersion();
                        
                        _logger.Debug("Looking on the server for a newer version");
                        new_version = Program.GetNewVersion(cur_version);

                        if (new_version == "")
                        {
                            _logger.Debug("No newer version - App exit");
                            Application.Exit();
                            // Returning from Main ends the process before any window is created.
                            return;
                        }
                    }
                    catch (Exception ex)
                    {
                        _logger.ErrorFormat("Excption in Main: {0}", ex.Message);
                        _logger.DebugFormat("StackTrace: {0}", ex.StackTrace);
                        Application.Exit();
                        return;
                    }

                    quiet = true;
                }
            }
            
           Application.EnableVisualStyles();
           Application.SetCompatibleTextRenderingDefault(false);
           Application.Run(new MainFrm());
        }

        public static string GetCurrentVersion()
        {
            ILog _logger = Globals.GetLogger();
            
            var path = Path.Combine(Application.StartupPath, "RadioOperator.exe");
            
            _logger.DebugFormat("RadioOperator.exe is located at: {0}", path);
            
            string cur_version;

            try
            {
                _logger.Debug("Trying to get Version of RadioOperator.exe");

                FileVersionInfo version = FileVersionInfo.GetVersionInfo(
                    path
                );

                cur_version = version.FileMajorPart.ToString() + '.' + version.FileMinorPart.ToString() + '.' + version.FilePrivatePart.ToString();
                // Every occurrence of 754 in the joined string becomes 753, so 1.754.2 becomes
                // 1.753.2.
                cur_version = cur_version.Replace("754", "753");

                _logger.DebugFormat("Local Version is: {0}", cur_version);
            }
            catch (Exception ex)
            {
                _logger.ErrorFormat("Excption in GetCurrentVersion: {0}", ex.Message);
                _logger.DebugFormat("StackTrace: {0}", ex.StackTrace);
                // Any failure, not only a missing file, surfaces as this single exception, whose
                // message MainFrm shows.
                throw new Exception("RadioOperator.exe wurde nicht gefunden.");
            }

            return cur_version;
        }

        public static string GetNewVersion(string version)
        {
            ILog _logger = Globals.GetLogger();

            string uri = "http://updates.example/update.php";
            string parameters = String.Format(
                "version={0}&arch={1}", version, GetOSArchitecture()
            );

            _logger.DebugFormat("Sending request with the following params: {0}", parameters);
            
            string result = Http.HttpPost(uri, parameters);
         
            _logger.DebugFormat("Response is: {0}", result);

            // This is checked first, so an error reply that also contains FALSE still throws.
            if (result.Contains("SERVER ERROR"))
		    {
                string exception = string.Format("Fehler beim Prüfen auf Updates (1):\r\n{0}", result);
                _logger.DebugFormat("Exception: {0}", exception);
			    throw new Exception(exception);
		    }
		
            if (result.Contains("FALSE"))
                return "";

            char[] delim = { '\n' };
            // The reply lines are the new version, download URL, base64 signature and an optional
            // changelog URL. Splitting on '\n' only leaves any '\r' in the values, and blank lines
            // are dropped.
            string[] returned_array = result.Split(delim, StringSplitOptions.RemoveEmptyEntries);

            if (returned_array.Length < 3)
            {
                string exception = "Fehler beim Prüfen auf Updates (2)";
                _logger.DebugFormat("Exception: {0}", exception);
                throw new Exception(exception);
            }

            download_url = returned_array[1];
            signature = returned_array[2];
            changelog_url = returned_array.Length > 3 ? returned_array[3] : "";

            return returned_array[0];
        }

        public static string GetOSArchitecture()
        {
            ILog _logger = Globals.GetLogger();

            _logger.Debug("Attempting to find out OS Arch");

            // A 32-bit process on 64-bit Windows sees x86 here and AMD64 in
            // PROCESSOR_ARCHITEW6432. The later checks override the earlier ones, so that case
            // yields x64, and a value matching neither check leaves an empty string.
            string arch = System.Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE");
            string archW6432 = System.Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432");

            _logger.DebugFormat("arch: {0}", arch);
            _logger.DebugFormat("archWOW: {0}", archW6432);

            string ret = "";
            // optional, may be 'x86', 'amd64' or null

            //its a x86
            if (arch.Contains ("86"))
                ret = "x86";

            //its a amd64
            if (arch.Contains ("64"))
                ret = "x64";

            // its a wow64
            if (archW6432 != null && archW6432 != "" && archW6432.Contains("64"))
            {
                ret = "x64";
            }

            _logger.DebugFormat("Return Value: {0}", ret);

            return ret;
        }
    }
}
