/*
 * Builds an MP3 file name from wildcard values and starts an external recorder program with the
 * stored settings, without waiting for it to finish. Record can run any number of times. A null
 * settings object makes each call return false with an error text instead of throwing.
 */
using Demo;
using log4net;
using log4net.Config;
using ObjectDumperManager;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace Utilities
{
    public class Mp3Recorder
    {
        private readonly ILog logger;
        private Rec _recSettings;

        public Mp3Recorder(Rec r)
        {
            logger = LogManager.GetLogger(typeof(Mp3Recorder));
            XmlConfigurator.Configure();

            if (logger.IsDebugEnabled)
                ObjectDumper.DumpObject(r, "Rec", true);

            _recSettings = r;
        }

        public bool Record(Dictionary<string, string> wildCards, out string error)
        {
            error = "";
            if (_recSettings == null)
            {
                error = "Erforderliche Einstellungen wurden nicht gemacht.";
                return false;
            }

            // Wildcard keys must match these placeholders including the braces. With only
            // {RIC}=1234 and {Uhrzeit}=10:15 given, the name becomes 1234()__10-15- followed by
            // the millisecond and .mp3.
            string file = "{Kennung}{Folge}{RIC}{Sub-RIC}({Bezeichnung})_{Datum}_{Uhrzeit}";

            if (wildCards != null && wildCards.Count > 0)
                foreach (KeyValuePair<string, string> kvp in wildCards)
                    file = file.Replace(kvp.Key, kvp.Value);

            // The current millisecond, 0 to 999, is added so that names built from identical
            // wildcard values usually differ. It is appended before the leftover placeholders are
            // removed.
            file += "-" + DateTime.Now.Millisecond + ".mp3";
            foreach (string placeholder in new string[] { "{Kennung}", "{Folge}", "{RIC}", "{Sub-RIC}", "{Bezeichnung}", "{Datum}", "{Uhrzeit}" })
                file = file.Replace(placeholder, "");

            // Protect against ':'
            file = file.Replace(':', '-');
            // Quotes are removed because the name goes inside the quoted -filename argument below.
            file = file.Replace("\"", "");

            //
            // Run 'radio-recorder.exe':
            //
            try
            {
                string process = Path.Combine(Application.StartupPath, "radio-recorder.exe");
                logger.DebugFormat("exe: {0}", process);
                // Device, line, directory and file name are each quoted so their spaces survive.
                // Question marks and low quotation marks in the line name become ä. Duration is
                // divided by 1000 with integer division, so 2500 gives 2.
                string param = "\"-device=" + _recSettings.DeviceName + "\" "
                               + "\"-line=" + _recSettings.Line.Replace('?', 'ä').Replace('„', 'ä') + "\" "
                               + "\"-dir=" + _recSettings.TargetDir + "\" "
                               + "-sr=" + _recSettings.Samplerate + " "
                               + "-br=" + _recSettings.Bitrate + " "
                               + "-v=" + _recSettings.Volume + " "
                               + "\"-filename=" + file + "\" "
                               + "-duration=" + (_recSettings.Duration / 1000);
                logger.DebugFormat("param: {0}", param);
                var p = new Process
                {
                    StartInfo =
                    {
                        WindowStyle = ProcessWindowStyle.Hidden,
                        CreateNoWindow = true,
                        FileName = process,
                        Arguments = param
                    }
                };
                // Start returns at once and Dispose only releases the handle, so the recorder
                // keeps running and true means only that it was launched.
                p.Start();
                p.Dispose();
            }
            catch (System.Exception exc)
            {
                error = exc.Message;
                return false;
            }

            return true;
        }
    }
}
