/*
 * Supplies shared helpers for an updater: a per-user data folder under the roaming application
 * data directory, a log4net logger that writes to a log file in that folder, and a routine that
 * kills all running processes with a given name. GetLogger relies on GetUserDataPath creating the
 * folder, so the log file always has a directory to go in.
 */
using System;
using System.Diagnostics;
using System.IO;

using log4net;
using log4net.Appender;
using log4net.Layout;
using log4net.Config;

namespace BosOperatorUpdater
{

    public sealed class Globals
    {
        static Globals() { }
        public Globals() { }

        private static ILog _logger;

        /// <summary>
        /// Creates the folder if it is missing, so callers can write into the returned path
        /// straight away.
        /// </summary>
        public static string GetUserDataPath()
        {
            var path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            path = Path.Combine(path, "RadioOperator");
            if (!Directory.Exists(path)) 
                Directory.CreateDirectory(path);
            return path;
        }

        public static ILog GetLogger()
        {
            // After the first call, the cached logger is returned and no further configuration is
            // done.
            if (_logger != null) return _logger;

            var logFile = Path.Combine(GetUserDataPath(), "update.log");
            // AppendToFile is false, so building the logger empties any update.log left by an
            // earlier run.
            var appender = new FileAppender
            {
                Name = "LogFile",
                AppendToFile = false,
                File = logFile,
                LockingModel = new FileAppender.MinimalLock(),
                Layout = new PatternLayout("%date [%thread] %-5level %logger - %message%newline"),
                ImmediateFlush = true,
                Threshold = log4net.Core.Level.All
            };
            // Applies the properties set above before the appender is attached to the root
            // configuration.
            appender.ActivateOptions();
            BasicConfigurator.Configure(appender);
            _logger = LogManager.GetLogger("RadioOperatorUpdater");
            return _logger;
        }

        /// <summary>
        /// Returns false if any kill fails, sets killed once at least one process ends, and
        /// collects one message per failure in error. With no matching process it returns true,
        /// killed stays false and error is empty.
        /// </summary>
        public static bool KillProcess(string name, ref string error, ref bool killed)
        {
            bool Retval = true;
            error = "";
            killed = false;
            var processes = Process.GetProcessesByName(name);
            foreach (Process thisProcess in processes)
            {
                try
                {
                    thisProcess.Kill();
                    // Blocks without a timeout until the process has fully exited.
                    thisProcess.WaitForExit();
                    killed = true;
                }
                catch (System.ComponentModel.Win32Exception ex)
                {
                    error += $"WinException in KillProcess ({name}: {ex.Message}";
                    Retval = false;
                }
                catch (System.InvalidOperationException ex)
                {
                    error += $"InvalidException in KillProcess ({name}: {ex.Message}";
                    Retval = false;
                }
            }
            return Retval;
        }
    }

    public enum ItemTyp
    {
        Bug = 0,
        Task = 1
    }
}
