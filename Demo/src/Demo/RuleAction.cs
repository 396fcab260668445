/*
 * RuleAction turns one stored rule action into a single run of a sound, program, plugin sender or
 * recorder. perform first waits DelayInMs, then switches on ActionType and, inside it, on
 * ActionTypeDetail, builds the helper for that case from ActionLine, Settings and WildCardDict,
 * and returns that helper's success flag. Settings must hold the object type that the chosen
 * plugin casts to. Both enums are stored as plain ints, so their member order has to stay fixed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using SkypeControl;
using Utilities;

namespace Demo
{
    /// <summary>
    /// One configured action of a rule; ActionType and ActionTypeDetail choose the behaviour and
    /// Settings holds the matching settings object.
    /// </summary>
    [Serializable]
    public class RuleAction
    {
        #region Fields...

        /// <summary>
        /// Values of ActionType; the stored numbers depend on this order.
        /// </summary>
        private enum Action
        {
            Play,
            Exec,
            Plugin,
            Record
        };

        #endregion

        /// <summary>
        /// Only Identifier is set here; every other property keeps its default, so a fresh action
        /// has no delay, ActionType 0 (Play) and detail 0, and would play the gong sound.
        /// </summary>
        public RuleAction(Guid g)
        {
            Identifier = g;
        }

        #region Properties...

        public Guid Identifier { get; set; }

        public string ClearName { get; set; }

        /// <summary>
        /// Holds an Action value as an int.
        /// </summary>
        public int ActionType { get; set; }

        /// <summary>
        /// For Plugin it holds a Plugin value; for Play and Exec it is a small index.
        /// </summary>
        public int ActionTypeDetail { get; set; }

        /// <summary>
        /// What ActionLine holds depends on the case: a sound file path for Play detail 2, a
        /// program path plus arguments for Exec, the Skype call target, the process name for
        /// KillProcess or the text handed to WOL.
        /// </summary>
        public string ActionLine { get; set; }

        /// <summary>
        /// Delay before the action runs; it blocks the calling thread.
        /// </summary>
        public int DelayInMs { get; set; }

        public int TimeUnit { get; set; }

        /// <summary>
        /// Each plugin case casts this to its own type, for example SMS, Mail, Twitter, Prowling,
        /// AndroidPush, FileWriterSettings or Cityruf, and Record casts it to Rec.
        /// </summary>
        public Object Settings { get; set; }

        /// <summary>
        /// Wildcard keys and their replacement values; ShellExecuter and Mp3Recorder skip
        /// replacement when the dictionary is null or empty.
        /// </summary>
        public Dictionary<string, string> WildCardDict { get; set; }

        #endregion

        #region Methods...

        /// <summary>
        /// Values of ActionTypeDetail for plugin actions; stored numbers depend on this order, so
        /// new entries go only at the end.
        /// </summary>
        private enum Plugin
        {
            SMS,
            Mail,
            ICQ,
            Screensaver_on,
            Screensaver_off,
            LockScreen,
            WindowToFront,
            Skype,
            Alarmwindow,
            KillProcess,
            ShutdownPc,
            RebootPc,
            WakeOnLan,
            Twitter,
            Prowl,
            Android_NMA,
            Android_RO,
            FileWrite,
            Alarmtool,
            Speaker,
            Cityruf
        }

        /// <summary>
        /// Same as perform(false, ...), so SMS sending runs outside test mode and the window is
        /// brought to the front.
        /// </summary>
        public bool perform(out string returncode)
        {
            return perform(false, out returncode);
        }

        /// <summary>
        /// Returns whether the action succeeded; test mode is passed to SMS sending and skips
        /// bringing the window to the front.
        /// </summary>
        public bool perform(bool test, out string returncode)
        {
            // Starts empty and stays empty unless the chosen helper has an out parameter, as SMS,
            // Mail, Twitter, Prowl, Android_RO, Cityruf and Record do.
            returncode = "";
            if (DelayInMs > 0)
                Thread.Sleep(DelayInMs);

            // Example: ActionType 2 selects Action.Plugin, and an ActionTypeDetail of 1 then
            // selects Plugin.Mail.
            switch (ActionType)
            {
                case (int) Action.Play:
                    switch (ActionTypeDetail)
                    {
                        case 0:
                        {
                            var sound = new Sound(Path.Combine(Application.StartupPath, "sounds\\gong.wav"));
                            return sound.Play();
                        }
                        // Details 0 and 1 play the built-in sounds; 2 plays the file in
                        // ActionLine.
                        case 1:
                        {
                            var sound = new Sound(Path.Combine(Application.StartupPath, "sounds\\beep.wav"));
                            return sound.Play();
                        }
                        case 2:
                        {
                            var sound = new Sound(ActionLine);
                            return sound.Play();
                        }
                    }
                    // A Play detail other than 0, 1 or 2 reaches this break and ends with the
                    // final return false.
                    break;

                case (int) Action.Exec:
                    switch (ActionTypeDetail)
                    {
                        case 0:
                        {
                            // The false argument makes the program run with a visible window; Run
                            // returns false when the program path does not exist, and otherwise
                            // waits until the program exits.
                            var se = new ShellExecuter(ActionLine, false, WildCardDict);
                            return se.Run();
                        }

                        case 1:
                        {
                            // Detail 1 runs the same command hidden, with no window.
                            var se = new ShellExecuter(ActionLine, true, WildCardDict);
                            return se.Run();
                        }
                    }
                    break;

                case (int) Action.Plugin:
                    switch (ActionTypeDetail)
                    {
                        // Plugin.SMS is the first member, so it matches ActionTypeDetail 0.
                        case (int) Plugin.SMS:

                            // Settings is cast directly, so a settings object of another type
                            // throws instead of returning false.
                            SMS sms = (SMS) Settings;
                            if (sms != null)
                            {
                                var smsSender = new SmsSender(sms);
                                // With several recipients, returncode holds only the reply of the
                                // last one.
                                return smsSender.Send(test, WildCardDict, out returncode);
                            }
                            
                            return false;

                        case (int) Plugin.Mail:
                            Mail mail = (Mail) Settings;
                            if (mail != null)
                            {
                                var m = new Mailer(mail);
                                return m.Send(WildCardDict, out returncode);
                            }
                            return false;

                        case (int) Plugin.ICQ:
                            // ICQ does nothing and always reports failure.
                            return false;

                        case (int) Plugin.Screensaver_on:
                        {
                            var sa = new Screensaver();
                            // No result is checked, so this case reports success whatever happens.
                            sa.SetScreenSaverRunning();
                            return true;
                        }

                        case (int) Plugin.Screensaver_off:
                        {
                            var sa = new Screensaver();
                            sa.Kill();
                            return true;
                        }

                        case (int) Plugin.LockScreen:
                            // The rundll32 path is fixed to C:\WINDOWS.
                            System.Diagnostics.Process.Start("C:\\WINDOWS\\system32\\rundll32.exe", "user32.dll,LockWorkStation");
                            return true;

                        case (int) Plugin.WindowToFront:
                            // In test mode nothing is done, but true is still returned.
                            if (!test)
                            {
                                var w = new Window();
                                w.BringToFront("RadioOperator.exe", "Radio Operator");
                            }
                            return true;

                        case (int) Plugin.Skype:

                            var skype = new SkypeProxy();
                            // If the connection fails the call is skipped and the action reports
                            // failure.
                            if (skype.Conect())
                            {
                                // ActionLine is appended unchanged after the CALL command.
                                skype.Command("#abc CALL " + ActionLine);
                            }
                            else
                            {
                                return false;
                            }

                            return true;

                        // Finds an existing alarm window by its title "Alarm"; ShowDialog blocks
                        // until it is closed.
                        case (int) Plugin.Alarmwindow:
                            FormCollection fc = Application.OpenForms;

                            bool alarmWindowAlreadyExists = false;
                            // Every open form is checked; one form titled "Alarm" is enough to
                            // skip opening a second window.
                            foreach (Form frm in fc)
                            {
                                if (frm.Text == "Alarm")
                                    alarmWindowAlreadyExists = true;
                            }

                            if (!alarmWindowAlreadyExists)
                            {
                                var pd = new PopDialog("Alarm", WildCardDict, System.Drawing.Color.Red);
                                // The method does not return until the user closes the dialog,
                                // which holds up any later actions on this thread.
                                pd.ShowDialog();
                            }

                            return true;

                        case (int) Plugin.KillProcess:
                            // The success flag comes straight from ProcessKiller.
                            return ProcessKiller.SeekAndDestroy(ActionLine);

                        case (int) Plugin.ShutdownPc:
                            // Forces shutdown after 60 seconds.
                            System.Diagnostics.Process.Start("shutdown", "/s /f /t 060");
                            return true;

                        case (int) Plugin.RebootPc:
                            // Unlike shutdown, the success flag here comes from Reboot.DoReboot.
                            return Reboot.DoReboot();

                        case (int) Plugin.WakeOnLan:
                            var wol = new WOL(ActionLine);
                            // ActionLine is passed to WOL unchanged, and the send result becomes
                            // the action's result.
                            return wol.SendMagicPaket();

                        case (int) Plugin.Twitter:
                            var twitter = (Twitter) Settings;
                            if (twitter != null)
                            {
                                var tweet = new Twitterer(twitter);
                                // Update posts only the Text from Settings, so WildCardDict is not
                                // applied; an error while opening the request stream is thrown out
                                // of perform rather than returned as false.
                                return tweet.Update(out returncode);
                            }
                            return false;

                        case (int) Plugin.Prowl:
                            Prowling prowl = (Prowling) Settings;
                            if (prowl != null)
                            {
                                Prowler prow = new Prowler(prowl);
                                return prow.Push(WildCardDict, out returncode);
                            }
                            return false;

                        // Android_RO and Android_NMA both take an AndroidPush object but hand it
                        // to different pushers.
                        case (int) Plugin.Android_RO:
                            AndroidPush arosettings = (AndroidPush)Settings;
                            if (arosettings != null)
                            {
                                AndroidRadioOperatorPusher aop = new AndroidRadioOperatorPusher(arosettings);
                                return aop.Push(WildCardDict, out returncode);
                            }
                            return false;

                        case (int) Plugin.Android_NMA:
                            AndroidPush ansettings = (AndroidPush) Settings;
                            if (ansettings != null)
                            {
                                var android = new AndroidPusher(ansettings);
                                // This pusher has no out parameter, so returncode stays empty.
                                return android.Push(WildCardDict);
                            }
                            return false;

                        case (int)Plugin.FileWrite:
                            FileWriterSettings r = (FileWriterSettings)Settings;
                            if (r != null)
                            {
                                FileWriter f = new FileWriter(r);
                                return f.WriteLine(WildCardDict);
                            }
                            return false;

                        case (int)Plugin.Speaker:
                            // Speaker does nothing and always reports success.
                            return true;

                        case (int)Plugin.Cityruf:
                            Cityruf cityruf = (Cityruf)Settings;
                            if (cityruf != null)
                            {
                                var cr = new Cityrufer(cityruf);
                                return cr.Send(WildCardDict, out returncode);
                            }
                            return false;
                    }
                    break;

                case (int) Action.Record:
                    // Unlike the plugins, a null setting is passed on and reported by Record as an
                    // error.
                    Rec rec = (Rec) Settings;

                    var rr = new Mp3Recorder(rec);
                    // Record returns true once radio-recorder.exe has started, and false with a
                    // message when Settings is null or the start throws.
                    return rr.Record(WildCardDict, out returncode);
            }
            // Reached for unknown type or detail values and for a break without a return.
            return false;
        }

        #endregion
    }
}
