/*
 * Runs a command line held as one string, with the program path first, after inserting wildcard
 * values into its arguments, and waits until the process exits. The constructor only stores the
 * command, the hidden flag and the wildcard map, so Run can be called repeatedly. The substitution
 * tracks quoting as it copies the arguments, so inserted values keep the argument boundaries the
 * text already had.
 */
using log4net;
using log4net.Config;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace Utilities
{
    public class ShellExecuter
    {
        private readonly ILog logger;

        private string _path;
        private bool _hidden;
        private Dictionary<string, string> _wildCardDict;

        public ShellExecuter(string path, bool hidden, Dictionary<string, string> wildCardDict)
        {
            logger = LogManager.GetLogger(typeof(ShellExecuter));
            XmlConfigurator.Configure();

            _path = path;
            _hidden = hidden;
            _wildCardDict = wildCardDict;
        }

        public bool Run()
        {
            logger.InfoFormat("Executing #1 {0}: {1}", _hidden ? "hidden" : "visible", _path);
            // Splits at the first space only, so the program path must contain no spaces.
            // Everything after that space becomes the parameter string.
            string[] lines = _path.Split(new char[] { ' ' }, 2);
            string program = lines[0];
            string param = "";

            // Runs at most once, because the split is limited to two parts.
            for (int i = 1; i < lines.Length; i++)
                param += lines[i];

            // Returns false without starting anything when the program file is missing. Only the
            // arguments ever receive wildcard values, never the program path.
            if (!File.Exists(program))
            {
                logger.DebugFormat("File to execute was not found: {0}", program);
                return false;
            }

            if (_wildCardDict != null && _wildCardDict.Count > 0)
                param = ReplaceWildCards(param, _wildCardDict);

            logger.InfoFormat("Executing #2 {0}: {1}", _hidden ? "hidden" : "visible", _path);

            ProcessStartInfo startInfo = new ProcessStartInfo();

            startInfo.CreateNoWindow = _hidden;
            // Starting the file directly, rather than through the shell, is what lets
            // CreateNoWindow take effect.
            startInfo.UseShellExecute = false;
            startInfo.FileName = program;
            startInfo.Arguments = param;

            if (_hidden)
                startInfo.WindowStyle = ProcessWindowStyle.Hidden;

            try
            {
                using (Process processToRun = Process.Start(startInfo))
                {
                    // Blocks until the program ends, so a program that never exits keeps Run from
                    // returning.
                    processToRun.WaitForExit();
                }
            }
            catch (Exception exc)
            {
                logger.Error(exc.Message);
                logger.Debug(exc.StackTrace);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Keys are tried in dictionary order, and the first one that matches at the current
        /// position wins. Values lose their double quotes. A value containing a space or tab
        /// outside quotes is wrapped in quotes, and its trailing backslashes are doubled when a
        /// quote follows so they do not escape it. Example: key %p with value C:\My Dir\ turns run
        /// %p into run "C:\My Dir\\".
        /// </summary>
        private static string ReplaceWildCards(string param, Dictionary<string, string> wildCards)
        {
            var result = new StringBuilder();
            bool inQuotes = false;
            int backslashes = 0;
            int i = 0;
            while (i < param.Length)
            {
                string key = null;
                foreach (string k in wildCards.Keys)
                {
                    if (!string.IsNullOrEmpty(k) && string.CompareOrdinal(param, i, k, 0, k.Length) == 0)
                    {
                        key = k;
                        break;
                    }
                }

                if (key != null)
                {
                    string value = wildCards[key] == null ? "" : wildCards[key].Replace("\"", "");
                    i += key.Length;
                    bool quote = !inQuotes && value.IndexOfAny(new[] { ' ', '\t' }) >= 0;
                    if (quote || (i < param.Length && param[i] == '"'))
                        value += new string('\\', value.Length - value.TrimEnd('\\').Length);
                    result.Append(quote ? "\"" + value + "\"" : value);
                    backslashes = 0;
                    continue;
                }

                char c = param[i];
                if (c == '\\')
                {
                    backslashes++;
                }
                else
                {
                    // A quote toggles the quoted state only after an even number of backslashes,
                    // since an odd count escapes it. An inserted value resets the count, so its
                    // backslashes never affect this.
                    if (c == '"' && backslashes % 2 == 0)
                        inQuotes = !inQuotes;
                    backslashes = 0;
                }
                result.Append(c);
                i++;
            }
            return result.ToString();
        }
    }
}
