// Example host: does the main program's part for the vehicle tile and the rule actions. Shows an
// ExtendedButton for each vehicle, applies the status changes one after another, and performs
// the actions of the FMS rule that matches a change, with the vehicle's wildcards:
//   VehicleBoard.exe -fzg="KENNUNG;Bezeichnung;Ortsname;Typ" ...
//                    -status=KENNUNG:STATUS:RICHTUNG ... -regel=STATUS:RICHTUNG:DATEI
// RICHTUNG 0 is vehicle to control room, 1 control room to vehicle; the rule writes a line into
// DATEI (a FileWrite action).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Demo;
using VehicleButton;

namespace VehicleBoard
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            // Buttons are keyed by Kennung, so a second -fzg with the same Kennung replaces the
            // entry here while both buttons stay on the panel, and status changes reach only the
            // later one.
            var buttons = new Dictionary<string, ExtendedButton>();
            // Each entry holds KENNUNG, STATUS and RICHTUNG, and the entries are applied one per
            // timer tick in command-line order.
            var changes = new Queue<string[]>();
            var rules = new List<FmsRule>();
            var board = new Form { Text = "Fahrzeuge", ClientSize = new Size(700, 240) };
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill };
            board.Controls.Add(panel);

            foreach (string arg in args)
            {
                // This is the text after the first '='. An argument without '=' gets IndexOf -1,
                // so value is the whole argument, which then matches no prefix and is ignored.
                string value = arg.Substring(arg.IndexOf('=') + 1);
                if (arg.StartsWith("-fzg="))
                {
                    // At least two fields are needed; "-fzg=1234;RTW 1" gives Ortsname "" and Typ
                    // "".
                    string[] f = value.Split(';');
                    var fms = new FMS { Kennung = f[0], Bezeichnung = f[1], Ortsname = f.Length > 2 ? f[2] : "", Typ = f.Length > 3 ? f[3] : "" };
                    var button = new ExtendedButton(fms.Bezeichnung, fms.Ortsname, DateTime.Now.ToString("dd.MM.yy HH:mm:ss"), DateTime.Now.ToString("HH:mm:ss"))
                    {
                        Fms = fms,
                        KennungUnique = fms.Kennung,
                        Ortsname = fms.Ortsname,
                        Size = new Size(220, 52)
                    };
                    buttons[fms.Kennung] = button;
                    panel.Controls.Add(button);
                }
                else if (arg.StartsWith("-status="))
                    changes.Enqueue(value.Split(':'));
                else if (arg.StartsWith("-regel="))
                {
                    // The split is limited to three parts so the file path may hold ':';
                    // "3:0:C:\log\fms.txt" gives r[2] = "C:\log\fms.txt".
                    string[] r = value.Split(new[] { ':' }, 3);
                    // A STATUS or RICHTUNG that is not a number throws here, before the board is
                    // shown.
                    var rule = new FmsRule("Regel " + value, Guid.NewGuid()) { Status = int.Parse(r[0]), Dir = int.Parse(r[1]) };
                    rule.Actions.Add(new RuleAction(Guid.NewGuid())
                    {
                        ActionType = 2,
                        ActionTypeDetail = 17,
                        Settings = new FileWriterSettings { File = r[2], Line = "{Datum} {Uhrzeit} {Kennung} {Bezeichnung} ({Ortsname}): Status {Status}", Append = true }
                    });
                    rules.Add(rule);
                }
            }

            // A Windows Forms timer raises Tick on the UI thread, which owns the buttons, and
            // applies one change every 1.5 s.
            var timer = new Timer { Interval = 1500 };
            timer.Tick += (s, e) =>
            {
                // Once the queue is empty the timer stops, but the board stays open.
                if (changes.Count == 0)
                {
                    timer.Stop();
                    return;
                }
                string[] change = changes.Dequeue();
                // A Kennung without a -fzg button throws KeyNotFoundException inside the tick
                // handler.
                ExtendedButton button = buttons[change[0]];
                int direction = int.Parse(change[2]);
                button.SetStatus(change[1], direction);

                var wildCards = new Dictionary<string, string>
                {
                    { "{Kennung}", button.Fms.Kennung },
                    { "{Bezeichnung}", button.Fms.Bezeichnung },
                    { "{Ortsname}", button.Fms.Ortsname },
                    { "{Status}", change[1] },
                    { "{Datum}", DateTime.Now.ToString("dd.MM.yy") },
                    { "{Uhrzeit}", DateTime.Now.ToString("HH:mm:ss") }
                };
                // The rule's Status is compared as text after int.Parse, so a rule from
                // "-regel=3:0:..." matches "-status=X:3:0" but not "-status=X:03:0".
                foreach (FmsRule rule in rules.Where(r => r.Status.ToString() == change[1] && r.Dir == direction))
                    foreach (RuleAction action in rule.Actions)
                    {
                        string returncode;
                        // The dictionary is assigned before every perform, so a shared action
                        // object always fills its line from the current change.
                        action.WildCardDict = wildCards;
                        action.perform(out returncode);
                    }
            };
            timer.Start();
            // Ticks are handled only while this message loop runs, and the program ends when the
            // board is closed.
            Application.Run(board);
        }
    }
}
