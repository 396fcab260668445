using System;
using System.Collections.Generic;
using System.Text;

namespace Utilities
{
    using System.IO;

    using Demo;
    using log4net;
    using log4net.Config;

    /// <summary>
    /// Writes one wildcard-substituted line to a file set in the settings.
    /// </summary>
    public class FileWriter
    {
        private readonly ILog logger;

        public FileWriter(FileWriterSettings s)
        {
            this.logger = LogManager.GetLogger(typeof(FileWriter));
            XmlConfigurator.Configure();

            if (logger.IsDebugEnabled)
            {
                ObjectDumperManager.ObjectDumper.DumpObject(s, "FileWriterSettings", true);
            }
            this._settings = s;
        }

        private FileWriterSettings _settings;

        public bool WriteLine(Dictionary<string, string> wildCards)
        {
            string content = this._settings.Line;

            if (wildCards != null && wildCards.Count > 0)
            {
                if (logger.IsDebugEnabled)
                {
                    ObjectDumperManager.ObjectDumper.DumpObject(wildCards, "wildCards", true);
                }
                foreach (KeyValuePair<string, string> entry in wildCards)
                    content = content.Replace(entry.Key, entry.Value);
            }

            // Without Append the file is overwritten on every call, so it holds only the latest
            // line.
            // Encoding.Default is the system ANSI code page, so the file content depends on the
            // machine's locale.
            using (TextWriter writer = new StreamWriter(this._settings.File, this._settings.Append, Encoding.Default))
            {
                writer.WriteLine(content);
            }

            return true;
        }
    }
}
