using System;
using System.Collections.Generic;
using Demo;

namespace Tests
{
    /// <summary>
    /// Runs one rule action in a process of its own, so that Application.StartupPath is this
    /// folder, where the built-in sounds and radio-recorder.exe lie (in the test host it is the
    /// host's folder): Tests.exe ActionType ActionTypeDetail [TargetDir of a Rec]. The exit code
    /// is 0 when perform succeeds; the return code goes to the output.
    /// </summary>
    public static class ActionRunner
    {
        public static readonly Dictionary<string, string> WildCards = new Dictionary<string, string>
        {
            { "{Kennung}", "61234567" },
            { "{Bezeichnung}", "LF 20" },
            { "{Text}", "Brand \"Wohnhaus\"" }
        };

        public static int Main(string[] args)
        {
            var action = new RuleAction(Guid.NewGuid())
            {
                ActionType = int.Parse(args[0]),
                ActionTypeDetail = int.Parse(args[1]),
                WildCardDict = WildCards
            };
            if (args.Length > 2)
                action.Settings = new Rec { DeviceName = "Karte 1", Line = "Line-In", Samplerate = 44100, Bitrate = 128, Volume = 80, TargetDir = args[2], Duration = 30500 };

            string returncode;
            bool ok = action.perform(out returncode);
            Console.Write(returncode);
            return ok ? 0 : 1;
        }
    }
}
