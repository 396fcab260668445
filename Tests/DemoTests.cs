/*
 * Tests for the rule actions and helper classes. Most tests build a RuleAction with ActionRunner's
 * shared wildcards, call perform, and check both the result and its side effects. Actions that
 * depend on Application.StartupPath run through ActionRunner in a separate mono process instead.
 * Each test file goes into a fresh temporary folder, and several tests need a Unix-like host with
 * mono, sh, chmod and /bin/sleep.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Demo;
using Utilities;
using Xunit;

namespace Tests
{
    public class DemoTests
    {
        /// <summary>
        /// Each call makes a new folder, so files with the same name, such as fehlt.wav, never
        /// collide, and the folder of the returned path can serve as an empty target directory.
        /// </summary>
        private static string Temp(string name)
        {
            string dir = Path.Combine(Path.GetTempPath(), "DemoTests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, name);
        }

        private static bool Perform(int type, int detail, string line = null, object settings = null)
        {
            string returncode;
            return Perform(type, detail, out returncode, line, settings);
        }

        private static bool Perform(int type, int detail, out string returncode, string line = null, object settings = null)
        {
            var action = new RuleAction(Guid.NewGuid())
            {
                ActionType = type,
                ActionTypeDetail = detail,
                ActionLine = line,
                Settings = settings,
                WildCardDict = ActionRunner.WildCards
            };
            return action.perform(out returncode);
        }

        /// <summary>Runs ActionRunner in a process of its own; returns its exit code and output.</summary>
        private static Tuple<int, string> RunApart(params string[] args)
        {
            // Each argument is wrapped in quotes so that a path with spaces stays one argument.
            // The exit code is 0 only when perform succeeded, and the output is its return code.
            var info = new ProcessStartInfo("mono", "Tests.exe " + string.Join(" ", args.Select(a => "\"" + a + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory
            };
            // Lets mono map Windows-style paths and letter case onto the file system.
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (var p = Process.Start(info))
            {
                // The output is read to the end before waiting, so a full pipe cannot block the
                // child process.
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return Tuple.Create(p.ExitCode, output);
            }
        }

        /// <summary>A silent mono WAV file of the given format tag.</summary>
        private static string Wave(short formatTag)
        {
            string file = Temp("ton.wav");
            using (var w = new BinaryWriter(File.Create(file)))
            {
                // The RIFF size is 36 header bytes plus 8000 data bytes. The format is 1 channel
                // at 8000 samples per second, 16000 bytes per second and 2-byte blocks, so the
                // 8000 zero bytes make 4000 samples, half a second of silence.
                w.Write("RIFF".ToCharArray()); w.Write(36 + 8000); w.Write("WAVEfmt ".ToCharArray());
                w.Write(16); w.Write(formatTag); w.Write((short)1); w.Write(8000); w.Write(16000); w.Write((short)2); w.Write((short)16);
                w.Write("data".ToCharArray()); w.Write(8000); w.Write(new byte[8000]);
            }
            return file;
        }

        private static string Script(string body)
        {
            string file = Temp("prog.sh");
            // Writes a shell script with a shebang and makes it executable so it can be started
            // directly.
            File.WriteAllText(file, "#!/bin/sh\n" + body + "\n");
            Process.Start("chmod", "+x \"" + file + "\"").WaitForExit();
            return file;
        }

        [Fact]
        public void PlayTheBuiltInSoundsAndAGivenFile()
        {
            // The built-in sounds (details 0 and 1) run apart so their files are found next to
            // Tests.exe. Detail 2 plays the file named in the action line, and a missing file
            // fails.
            Assert.Equal(0, RunApart("0", "0").Item1);
            Assert.Equal(0, RunApart("0", "1").Item1);
            Assert.True(Perform(0, 2, Wave(1)));
            Assert.False(Perform(0, 2, Temp("fehlt.wav")));
        }

        [Fact]
        public void ExecRunsTheProgramWithWildcardsInItsArguments()
        {
            string output = Temp("args.txt");
            // The script writes each argument it receives in brackets on its own line, which shows
            // how the command line was split.
            string program = Script("for a in \"$@\"; do echo \"[$a]\"; done > \"" + Path.GetDirectoryName(output) + "/args.txt\"");

            // The quoted {Text} arrives as one argument without its inner quotes, and LF 20 also
            // stays one argument.
            Assert.True(Perform(1, 0, program + " {Kennung} {Bezeichnung} \"{Text}\""));
            Assert.Equal(new[] { "[61234567]", "[LF 20]", "[Brand Wohnhaus]" }, File.ReadAllLines(output));
            File.Delete(output);
            Assert.True(Perform(1, 1, program + " {Text}"));
            Assert.Equal(new[] { "[Brand Wohnhaus]" }, File.ReadAllLines(output));
            // A program that does not exist makes perform return false.
            Assert.False(Perform(1, 0, Temp("fehlt.sh") + " {Kennung}"));
        }

        /// <summary>
        /// The cases expect these rules. A value with spaces is quoted and loses its own quotes.
        /// Inside an open quote it is not quoted again. An escaped quote does not open one. A
        /// trailing backslash is doubled before a following quote. A null value becomes empty.
        /// </summary>
        [Theory]
        [InlineData("a {Text} b", "a \"Brand Wohnhaus\" b")]
        [InlineData("\"x {Text}\"", "\"x Brand Wohnhaus\"")]
        [InlineData("\\\"{Text}", "\\\"\"Brand Wohnhaus\"")]
        [InlineData("{Pfad}\"", "C:\\Alarm\\\\\"")]
        [InlineData("{Kennung}{Leer}", "61234567")]
        public void ShellExecuterQuotesWildcardValues(string param, string expected)
        {
            // Copies the shared wildcards so the shared dictionary gains no entries.
            var wildCards = new Dictionary<string, string>(ActionRunner.WildCards) { { "{Pfad}", "C:\\Alarm\\" }, { "{Leer}", null } };
            Assert.Equal(expected, UI.Call(typeof(ShellExecuter), "ReplaceWildCards", param, wildCards));
        }

        [Fact]
        public void AlarmwindowShowsTheWildcardsAndOpensOnlyOnce()
        {
            var shown = new List<Form>();
            using (UI.Dialogs(shown))
                Assert.True(Perform(2, 8));
            var window = (PopDialog)shown.Single();
            Assert.Equal("Alarm", window.Text);
            Assert.Equal(System.Drawing.Color.Red, window.BackColor);
            var rows = UI.Field<ListView>(window, "listView1").Items.Cast<ListViewItem>().Select(i => i.Text + "=" + i.SubItems[1].Text);
            Assert.Equal(new[] { "{Kennung}=61234567", "{Bezeichnung}=LF 20", "{Text}=Brand \"Wohnhaus\"" }, rows);

            // With a visible form already titled Alarm, perform still succeeds but no second
            // window is added.
            using (var open = new Form { Text = "Alarm" })
            using (UI.Dialogs(shown))
            {
                open.Show();
                Assert.True(Perform(2, 8));
            }
            Assert.Single(shown);
        }

        [Fact]
        public void KillProcessKillsOneRunningProcessByName()
        {
            // A copy of sleep under a unique name, so only this process matches the name given to
            // perform.
            string sleeper = Temp("ProbeSleeper");
            File.Copy("/bin/sleep", sleeper);
            Process.Start("chmod", "+x \"" + sleeper + "\"").WaitForExit();
            using (var p = Process.Start(sleeper, "60"))
            {
                // Gives the process time to start before perform looks it up by name.
                Thread.Sleep(300);
                Assert.True(Perform(2, 9, "ProbeSleeper"));
                Assert.True(p.WaitForExit(5000));
            }
            // Once the process has exited, no process of that name is left, so perform fails.
            Assert.False(Perform(2, 9, "ProbeSleeper"));
        }

        [Fact]
        public void FileWriteAppendsOrOverwritesTheLineWithWildcards()
        {
            string file = Temp("alarm.txt");
            var settings = new FileWriterSettings { File = file, Line = "{Kennung} {Bezeichnung}", Append = true };
            // With Append set, each call adds one line with the wildcards filled in. Without it,
            // the file holds only the last line.
            Assert.True(Perform(2, 17, null, settings));
            Assert.True(Perform(2, 17, null, settings));
            Assert.Equal(new[] { "61234567 LF 20", "61234567 LF 20" }, File.ReadAllLines(file));
            settings.Append = false;
            settings.Line = "{Text}";
            Assert.True(Perform(2, 17, null, settings));
            Assert.Equal(new[] { "Brand \"Wohnhaus\"" }, File.ReadAllLines(file));
        }

        [Fact]
        public void RecordStartsTheRecorderOrNamesTheMissingSettings()
        {
            string dir = Path.GetDirectoryName(Temp("x"));
            // Runs apart so the recorder is found next to Tests.exe. The file appears later, named
            // from Kennung and Bezeichnung.
            Assert.Equal(0, RunApart("3", "0", dir).Item1);
            Assert.True(UI.Pump(() => Directory.GetFiles(dir).Length > 0, 10000));
            Assert.Matches(@"^61234567\(LF 20\)__-\d+\.mp3$", Path.GetFileName(Directory.GetFiles(dir).Single()));

            string returncode;
            // Without Rec settings perform fails, and the return code names the missing settings.
            Assert.False(Perform(3, 0, out returncode));
            Assert.Equal("Erforderliche Einstellungen wurden nicht gemacht.", returncode);
        }

        [Fact]
        public void SkypeCallsAndSpeakerIcqAndAlarmtoolAnswerAsWritten()
        {
            var log = new log4net.Appender.MemoryAppender();
            log4net.Config.BasicConfigurator.Configure(log);
            Assert.True(Perform(2, 7, "max.mustermann"));
            Assert.Contains(log.GetEvents(), e => e.RenderedMessage.Contains("#abc CALL max.mustermann"));

            // Detail 19 succeeds, detail 2 fails, and detail 18 fails with empty settings.
            Assert.True(Perform(2, 19));
            Assert.False(Perform(2, 2));
            Assert.False(Perform(2, 18, null, new ClassLibrary1.Ruling.ActionSettings.Alarmtool()));
        }

        [Fact]
        public void ConfigureLogWritesIntoDataLogInTheApplicationDataFolder()
        {
            Log.ConfigureLog();
            string line = "Fehler " + Guid.NewGuid();
            log4net.LogManager.GetLogger(typeof(DemoTests)).Error(line);
            ((log4net.Repository.Hierarchy.Hierarchy)log4net.LogManager.GetRepository()).Root.RemoveAppender("File").Close();
            // The File appender was removed and closed just before this read, so the line has been
            // flushed and the file released.
            Assert.Contains(line, File.ReadAllText(Path.Combine(BosOperatorUpdater.Globals.GetUserDataPath(), "data.log")));
        }

        [Theory]
        [InlineData("Tag", "2026-12-14 12:00", "08:00", "16:00", true)]
        [InlineData("Tag", "2026-12-14 17:00", "08:00", "16:00", false)]
        [InlineData("Tag", "2026-12-14 23:30", "22:00", "02:00", true)]
        [InlineData("Tag", "2026-12-14 01:00", "22:00", "02:00", true)]
        [InlineData("Tag", "2026-12-14 12:00", "22:00", "02:00", false)]
        [InlineData("Tag", "2026-12-14 12:00", "09:00", "09:00", true)]
        [InlineData("Woche", "2026-12-14 12:00", "08:00", "16:00", true)]
        [InlineData("Woche", "2026-12-15 12:00", "08:00", "16:00", false)]
        [InlineData("Monat", "2026-12-15 12:00", "08:00", "16:00", true)]
        [InlineData("Monat", "2026-11-16 12:00", "08:00", "16:00", false)]
        [InlineData("Jahr", "2027-12-15 12:00", "08:00", "16:00", true)]
        [InlineData("Jahr", "2026-11-15 12:00", "08:00", "16:00", false)]
        [InlineData("Tage", "2026-12-14 12:00", "08:00", "16:00", false)]
        // Every second week, month or year, and the last day of the month (ZTag 99).
        [InlineData("Woche", "2026-12-14 12:00", "08:00", "16:00", true, 2)]
        [InlineData("Woche", "2026-12-21 12:00", "08:00", "16:00", false, 2)]
        [InlineData("Monat", "2026-12-15 12:00", "08:00", "16:00", false, 2)]
        [InlineData("Monat", "2027-01-15 12:00", "08:00", "16:00", true, 2)]
        [InlineData("Jahr", "2026-12-15 12:00", "08:00", "16:00", true, 2)]
        [InlineData("Jahr", "2027-12-15 12:00", "08:00", "16:00", false, 2)]
        [InlineData("Monat", "2026-11-30 12:00", "08:00", "16:00", true, 1, 99)]
        [InlineData("Monat", "2026-12-30 12:00", "08:00", "16:00", false, 1, 99)]
        public void ProbeScheduleMatches(string intervall, string now, string from, string to, bool expected, int wert = 1, short tag = 15)
        {
            // Schedules are fixed to Mondays and Wednesdays, day 15 and month 12; 2026-12-14 is a
            // Monday and the 15th a Tuesday. The cases expect that a 22:00 to 02:00 window spans
            // midnight and that equal times cover the whole day. An unknown interval never
            // matches. ZTag 99 is the month's last day, and value 2 matches every other week,
            // month or year.
            var schedule = new ProbeSchedule
            {
                ZIntervall = intervall,
                ZIntervallwert = wert,
                ZWochentage = new List<int> { (int)DayOfWeek.Monday, (int)DayOfWeek.Wednesday },
                ZTag = tag,
                ZMonat = 12,
                ZUhrzeitFrom = DateTime.Parse("1900-01-01 " + from),
                ZUhrzeitTo = DateTime.Parse("1900-01-01 " + to)
            };
            Assert.Equal(expected, schedule.Matches(DateTime.Parse(now, CultureInfo.InvariantCulture)));
        }

        [Theory]
        [InlineData("Tag", 1, "1", "Täglich von 08:00 Uhr bis 16:00 Uhr")]
        [InlineData("Woche", 1, "1,3,5", "Wöchentlich am Mo, Mi, Fr von 08:00 Uhr bis 16:00 Uhr")]
        [InlineData("Woche", 2, "1,7", "alle 2 Wochen am Mo und So von 08:00 Uhr bis 16:00 Uhr")]
        [InlineData("Woche", 1, "", "")]
        [InlineData("Monat", 1, "99", "Monatlich am Letzten von 08:00 Uhr bis 16:00 Uhr")]
        [InlineData("Monat", 3, "1", "alle 3 Monate am Ersten von 08:00 Uhr bis 16:00 Uhr")]
        [InlineData("Monat", 1, "15", "Monatlich am 15. von 08:00 Uhr bis 16:00 Uhr")]
        [InlineData("Jahr", 1, "15", "Jährlich am 15. Dezember von 08:00 Uhr bis 16:00 Uhr")]
        [InlineData("Jahr", 2, "15", "alle 2 Jahre am 15.Dezember von 08:00 Uhr bis 16:00 Uhr")]
        [InlineData("Stunde", 1, "1", "")]
        public void ProbeScheduleTextualIntervall(string intervall, int wert, string tage, string expected)
        {
            // German culture supplies the weekday and month names.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            var schedule = new ProbeSchedule
            {
                ZIntervall = intervall,
                ZIntervallwert = wert,
                ZWochentage = tage.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList(),
                ZTag = short.Parse(tage.Split(',')[0] == "" ? "0" : tage.Split(',')[0]),
                ZMonat = 12,
                ZUhrzeitFrom = new DateTime(1900, 1, 1, 8, 0, 0),
                ZUhrzeitTo = new DateTime(1900, 1, 1, 16, 0, 0)
            };
            Assert.Equal(expected, schedule.TextualIntervall);
        }

        [Fact]
        public void ProbeScheduleInfoAndEquals()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            Func<ProbeSchedule> make = () => new ProbeSchedule { ZID = 4, ZName = "Probealarm", ZIntervall = "Woche", ZIntervallwert = 2, ZUhrzeitFrom = new DateTime(1900, 1, 1, 18, 0, 0), ZUhrzeitTo = new DateTime(1900, 1, 1, 19, 30, 0) };
            Assert.Equal("Probealarm  (alle 2 Woche von 18:00 Uhr bis 19:30)", make().ZeitplanKomplettInfo);

            var other = make();
            Assert.True(make().Equals(other));
            // Equality depends on ZWochentage and ZTag. Another type never counts as equal, and a
            // default schedule throws on the info text.
            other.ZWochentage = new List<int> { 3 };
            Assert.False(make().Equals(other));
            other = make();
            other.ZTag = 1;
            Assert.False(make().Equals(other));
            Assert.False(make().Equals("Probealarm"));
            Assert.Throws<NullReferenceException>(() => new ProbeSchedule().ZeitplanKomplettInfo);
        }

        [Theory]
        [InlineData("6312AB", "12A")]
        [InlineData("6D45XY", "45X")]
        [InlineData("7312AB", "12A")]
        [InlineData("7D12AB", "12A")]
        [InlineData("4512AB", "12")]
        [InlineData("631", "")]
        public void GetOrtsKennerTakesThreeOrTwoCharacters(string kennung, string expected)
        {
            // Cases: identifiers starting with 6 or 7 give three characters from the third on, one
            // starting with 4 gives two, and a too-short identifier gives empty text.
            Assert.Equal(expected, new FMS { Kennung = kennung }.GetOrtsKenner());
        }

        [Theory]
        [InlineData("0171 1234567 (Max)", "0171 1234567")]
        [InlineData("abc(", "abc")]
        [InlineData("abc  ", "abc")]
        public void CutBracesCutsTheNote(string input, string expected)
        {
            Assert.Equal(expected, input.CutBraces());
        }

        [Fact]
        public void SoundRefusesANonPcmOrMissingFile()
        {
            // Format tag 3 plays and tag 2 is refused. leer.wav is never written, so like
            // fehlt.wav it is missing.
            Assert.True(new Sound(Wave(3)).Play());
            Assert.False(new Sound(Wave(2)).Play());
            Assert.False(new Sound(Temp("fehlt.wav")).Play());
            Assert.False(new Sound(Temp("leer.wav")).Play());
        }
    }
}
