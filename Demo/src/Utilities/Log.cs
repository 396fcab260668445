/*
 * Sets up log4net in code. ConfigureLog attaches a file appender to the root logger of the default
 * repository and marks the repository configured. That appender writes every level to
 * RadioOperator/data.log in the user's application data folder, appending across runs.
 * GetConsoleAppender builds an error-only console appender with the same layout.
 */
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;
using log4net.Core;
using log4net.Repository.Hierarchy;

namespace Utilities
{
    public static class Log
    {
        private static ConsoleAppender GetConsoleAppender()
        {
            var appender = new ConsoleAppender();
            appender.Name = "Console";
            appender.Layout = new PatternLayout("%date{dd-MM-yyyy HH:mm:ss,fff} %5level [%2thread] %message (%logger{1}:%line)%n");
            appender.Threshold = Level.Error;
            // ActivateOptions applies the properties set above; log4net expects this call after an
            // appender is configured and before it is used.
            appender.ActivateOptions();
            return appender;
        }

        private static FileAppender GetFileAppender()
        {
            FileAppender appender = new FileAppender();
            appender.Name = "File";
            appender.AppendToFile = true;
            // The user's application data folder (Windows: %APPDATA%; Mono: ~/.config).
            appender.File = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), @"RadioOperator/data.log");
            appender.Layout = new PatternLayout("%date{dd-MM-yyyy HH:mm:ss,fff} %5level [%2thread] %message (%logger{1}:%line)%n");
            appender.Threshold = Level.All;
            appender.ActivateOptions();
            return appender;
        }

        public static void ConfigureLog()
        {
            Hierarchy hierarchy = (Hierarchy)LogManager.GetRepository();
            log4net.Repository.Hierarchy.Logger rootLogger = hierarchy.Root;
            rootLogger.AddAppender(GetFileAppender());
            // Marking the repository configured lets log4net treat it as set up without any XML
            // configuration.
            rootLogger.Repository.Configured = true;
        }
    }
}
