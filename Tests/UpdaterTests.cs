/*
 * Tests the updater's main window, changelog window, download with signature check, version query
 * and helper functions. Many private members are reached through the UI helpers and reflection.
 * Program keeps the current and new version, the download and changelog URLs and the signature in
 * static fields, so each test sets the fields it depends on before acting. UpdateServer answers
 * the version query, the changelog and the download. UI.Dialogs collects the forms and message
 * boxes shown while it is in scope. Two tests read update.log from the user data path, and two
 * change process-wide environment variables.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BosOperatorUpdater;
using Xunit;

namespace Tests
{
    public class UpdaterTests
    {
        /// <summary>
        /// Changelog served by UpdateServer: a newer version with one bug entry and one task entry,
        /// and an older version with no entries, which is used for the empty-list case.
        /// </summary>
        private const string Changes = "<changes><version name=\"7.6.0\"><bug id=\"#12\">Fehler</bug><task id=\"#13\">Aufgabe</task></version><version name=\"7.5.2\"></version></changes>";

        /// <summary>The update server: newest is the newest version, Changes its changelog.</summary>
        private static FakeWeb UpdateServer(string newest = "7.6.0")
        {
            // The version query answers FALSE when the posted body already names newest. Otherwise
            // it answers four lines: version, installer URL, signature and changelog URL. Any
            // other path returns a body of 300000 characters, which serves as the installer
            // download.
            return new FakeWeb((req, body) =>
            {
                if (req.Url.AbsolutePath == "/update.php")
                    return Tuple.Create(200, body.Contains("version=" + newest) ? "FALSE" : newest + "\nhttp://updates.example/download/setup.exe\nc2ln\nhttp://updates.example/download/changes.xml");
                if (req.Url.AbsolutePath == "/download/changes.xml")
                    return Tuple.Create(200, Changes);
                return Tuple.Create(200, new string('x', 300000));
            });
        }

        private static MainFrm ShowMainFrm(string newVersion)
        {
            // quiet keeps the missing-RadioOperator.exe message from appearing; the first test
            // shows that message by switching quiet off. These fields are static and keep their
            // values for whichever test runs next.
            Program.quiet = true;
            Program.cur_version = "7.5.2";
            Program.new_version = newVersion;
            var frm = new MainFrm();
            frm.Show();
            return frm;
        }

        [Fact]
        public void StartShowsTheVersionsOrThatRadioOperatorIsMissing()
        {
            using (var frm = ShowMainFrm("7.6.0"))
            {
                // A non-empty new_version makes the form show both versions and offer the download
                // button.
                Assert.Equal("Installierte Version: 7.5.2", UI.Field<Label>(frm, "label_cur_version").Text);
                Assert.Equal("Neue Version gefunden: 7.6.0", UI.Field<Label>(frm, "label_status").Text);
                Assert.True(UI.Field<Button>(frm, "button_download").Visible);
            }
            // An empty new_version means no update: a status text and a hidden download button.
            using (var frm = ShowMainFrm(""))
            {
                Assert.Equal("Keine neue Version verfügbar", UI.Field<Label>(frm, "label_status").Text);
                Assert.False(UI.Field<Button>(frm, "button_download").Visible);
            }

            // The test host's folder holds no RadioOperator.exe.
            Program.quiet = false;
            var shown = new List<Form>();
            // The form is created and shown inside the dialog capture, so the not-found message is
            // collected in shown.
            using (UI.Dialogs(shown))
            using (var frm = new MainFrm())
                frm.Show();
            Assert.Equal(new[] { "RadioOperator.exe wurde nicht gefunden." }, shown.Select(UI.MessageText));
        }

        [Fact]
        public void QuietStartWithoutNewerVersionExitsWithoutWindow()
        {
            using (var web = UpdateServer("7.5.2"))
            {
                // Runs the built updater as a separate process under mono, from the test's base
                // directory, so its quiet start-up path runs for real.
                var info = new ProcessStartInfo("mono", "BosOperatorUpdater.exe -quiet")
                {
                    UseShellExecute = false,
                    WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory
                };
                // The child process reaches the FakeWeb handler through http_proxy, set to the
                // address of this process's default proxy. PROCESSOR_ARCHITECTURE set to AMD64
                // yields arch=x64 in the query.
                info.EnvironmentVariables["http_proxy"] = ((System.Net.WebProxy)System.Net.WebRequest.DefaultWebProxy).Address.ToString();
                info.EnvironmentVariables["PROCESSOR_ARCHITECTURE"] = "AMD64";
                using (var p = Process.Start(info))
                    Assert.True(p.WaitForExit(30000));
                // RadioOperator.exe beside it carries the file version 7.5.0.2.
                Assert.Contains("version=7.5.2&arch=x64", web.Requests.Single());
            }
        }

        [Fact]
        public void ChangelogListsVersionsThatOpenAndCloseOnClick()
        {
            // new_version matches the newest version UpdateServer reports. The form's version
            // panels then follow the order of the versions in Changes.
            Program.new_version = "7.6.0";
            using (UpdateServer())
            using (var frm = new ChangelogFrm())
            {
                frm.Show();
                var versions = UI.Field<FlowLayoutPanel>(frm, "flowLayoutPanel1").Controls.Cast<CollapsControl>().ToList();
                Assert.Equal(new[] { "Version: 7.6.0", "Version: 7.5.2" }, versions.Select(c => UI.Field<Label>(c, "label1").Text));
                var items = UI.Field<ListView>(versions[0], "listView1").Items.Cast<ListViewItem>();
                // Each row is the entry text, its ID and its image index: 0 for a bug, 1 for a
                // task.
                Assert.Equal(new[] { "Fehler #12 0", "Aufgabe #13 1" }, items.Select(i => i.Text + " " + i.SubItems[1].Text + " " + i.ImageIndex));
                // The first version starts open. Clicking its header closes it to a height of 29,
                // and clicking the empty second version opens it and shows lblNoItems.
                Assert.True(versions[0].IsOpen());

                UI.Call(versions[0], "panel1_Click", null, EventArgs.Empty);
                Assert.False(versions[0].IsOpen());
                Assert.Equal(29, versions[0].Height);
                UI.Call(versions[1], "panel1_Click", null, EventArgs.Empty);
                Assert.True(versions[1].IsOpen());
                Assert.True(UI.Field<Label>(versions[1], "lblNoItems").Visible);
            }

            // A failed download is said as such, and no changelog fetched before is shown.
            var shown = new List<Form>();
            // Every request gets a 404, so the changelog download fails.
            using (new FakeWeb((req, body) => Tuple.Create(404, "")))
            using (UI.Dialogs(shown))
            using (var frm = new ChangelogFrm())
                frm.Show();
            Assert.Equal(new[] { "Fehler beim Herunterladen der Changelog" }, shown.Select(UI.MessageText));
        }

        [Fact]
        public void DownloadShowsProgressThenRefusesTheSignature()
        {
            // GetNewVersion fills these two fields, as its test below shows; here they are set
            // directly so the download can start without a version query.
            Program.download_url = "http://updates.example/download/setup.exe";
            Program.signature = "c2ln";
            var shown = new List<Form>();
            using (var web = UpdateServer())
            using (UI.Dialogs(shown))
            using (var frm = ShowMainFrm("7.6.0"))
            {
                // The click starts the download. Pump runs the message loop until a dialog appears
                // and returns true only if one did.
                UI.Call(frm, "button_download_Click", null, EventArgs.Empty);
                Assert.True(UI.Pump(() => shown.Count > 0));
                // The bar stands at 100 after the whole body arrived, and exactly one GET was made
                // for the installer.
                Assert.Equal(100, UI.Field<ProgressBar>(frm, "progressBar1").Value);
                Assert.Equal(new[] { "Überprüfung fehlgeschlagen" }, shown.Select(UI.MessageText));
                Assert.Contains("GET http://updates.example/download/setup.exe", web.Requests.Single());
            }
            // The file is read after the form is disposed. The entry shows that the download step
            // also tries to end RadioOperator.
            Assert.Contains("Attempting to kill RadioOperator", File.ReadAllText(Path.Combine(Globals.GetUserDataPath(), "update.log")));
        }

        [Fact]
        public void DoubleClickOnIdAsksBeforeOpeningTheBugTracker()
        {
            var shown = new List<Form>();
            // The ID is passed with its leading #, and the prompt adds another, which gives ##12.
            // Answering No ends the call after the question.
            using (UI.Dialogs(shown, DialogResult.No))
                UI.Call(new CollapsControl(), "OpenMantis", "#12");
            Assert.StartsWith("Soll ##12 im BugTrackingSystem angezeigt werden?", UI.MessageText(shown.Single()));

            // Yes, with no browser in the registry (Mono has none): the shell opens the address,
            // and a failure is shown.
            shown.Clear();
            using (UI.Dialogs(shown, DialogResult.Yes))
                UI.Call(new CollapsControl(), "OpenMantis", "#12");
            // Only the first dialog is checked, because a failure message may follow it.
            Assert.StartsWith("Soll ##12", UI.MessageText(shown.First()));

            // A double-click on the selected row's ID asks; beside the last column it asks nothing.
            shown.Clear();
            using (UI.Dialogs(shown, DialogResult.No))
            using (var frm = new Form())
            {
                var control = new CollapsControl();
                frm.Controls.Add(control);
                frm.Show();
                control.AddItemToList("Fehler", "#12", ItemTyp.Bug);
                var list = UI.Field<ListView>(control, "listView1");
                list.Items[0].Selected = true;
                // x = first column width + 10 lands in the ID column, and list.Width - 4 lands
                // past the last column; y sits 2 pixels into the first row.
                foreach (int x in new[] { list.Columns[0].Width + 10, list.Width - 4 })
                    UI.Call(control, "listView1_MouseDoubleClick", list, new MouseEventArgs(MouseButtons.Left, 2, x, list.Items[0].Bounds.Top + 2, 0));
            }
            Assert.StartsWith("Soll ##12", UI.MessageText(shown.Single()));
        }

        [Fact]
        public void CancelQuitsAndTheLogGoesToUpdateLog()
        {
            var frm = ShowMainFrm("");
            // PerformClick on the quit button must close and dispose the form and write the click
            // to update.log.
            UI.Field<Button>(frm, "button_quit").PerformClick();
            Assert.True(frm.IsDisposed);
            Assert.Contains("button_quit_Click by user", File.ReadAllText(Path.Combine(Globals.GetUserDataPath(), "update.log")));
        }

        [Theory]
        [InlineData("FALSE", "", null)]
        [InlineData("SERVER ERROR: version fehlt", null, "Fehler beim Prüfen auf Updates (1):\r\nSERVER ERROR: version fehlt")]
        [InlineData("7.6.0\nhttp://u/setup.exe", null, "Fehler beim Prüfen auf Updates (2)")]
        [InlineData("7.6.0\nhttp://u/setup.exe\nc2ln", "7.6.0", "")]
        [InlineData("7.6.0\nhttp://u/setup.exe\nc2ln\nhttp://u/changes.xml", "7.6.0", "http://u/changes.xml")]
        public void GetNewVersionReadsTheServersAnswer(string answer, string version, string changelogOrError)
        {
            // Fixed to x86 so the query GetNewVersion sends does not depend on the machine running
            // the tests.
            Environment.SetEnvironmentVariable("PROCESSOR_ARCHITECTURE", "x86");
            using (new FakeWeb((req, body) => Tuple.Create(200, answer)))
            {
                // A null version marks the error rows. GetNewVersion throws a plain Exception
                // whose message is compared: an error text from the server is numbered 1 and
                // repeated, and too few lines give 2.
                if (version == null)
                {
                    Assert.Equal(changelogOrError, Assert.Throws<Exception>(() => Program.GetNewVersion("7.5.2")).Message);
                    return;
                }
                // FALSE yields an empty version. Three lines set the version, download_url and
                // signature with an empty changelog_url, and a fourth line becomes changelog_url.
                Assert.Equal(version, Program.GetNewVersion("7.5.2"));
                if (version != "")
                {
                    Assert.Equal("http://u/setup.exe", Program.download_url);
                    Assert.Equal("c2ln", Program.signature);
                    Assert.Equal(changelogOrError, Program.changelog_url);
                }
            }
        }

        [Theory]
        [InlineData("x86", null, "x86")]
        [InlineData("AMD64", null, "x64")]
        [InlineData("x86", "AMD64", "x64")]
        [InlineData("IA64", "", "x64")]
        [InlineData("ARM", null, "")]
        public void GetOSArchitectureReadsTheEnvironment(string arch, string wow, string expected)
        {
            // A 32-bit process on 64-bit Windows sees x86 in PROCESSOR_ARCHITECTURE and AMD64 in
            // PROCESSOR_ARCHITEW6432, which gives x64. IA64 also counts as x64, and ARM gives an
            // empty string.
            Environment.SetEnvironmentVariable("PROCESSOR_ARCHITECTURE", arch);
            Environment.SetEnvironmentVariable("PROCESSOR_ARCHITEW6432", wow);
            Assert.Equal(expected, Program.GetOSArchitecture());
            // Environment variables are process-wide, so this one is cleared for the rows and
            // tests that follow.
            Environment.SetEnvironmentVariable("PROCESSOR_ARCHITEW6432", null);
        }

        [Fact]
        public void KillProcessWithoutSuchProcessSucceedsAndKillsNothing()
        {
            // The start values differ from the expected ones so the call is seen to reset both.
            // When no process has that name, the call returns true with an empty error and killed
            // false.
            string error = "alt";
            bool killed = true;
            Assert.True(Globals.KillProcess("KeinSolcherProzess", ref error, ref killed));
            Assert.Equal("", error);
            Assert.False(killed);
        }

        [Fact]
        public void SignatureCheckRefusesAnEmptyOrBrokenSignature()
        {
            string file = Path.GetTempFileName();
            using (var frm = new MainFrm())
            {
                // temp_path is private, so reflection points it at the empty file
                // Path.GetTempFileName created, giving check_signature a file to verify.
                typeof(MainFrm).GetField("temp_path", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(frm, file);
                // Both an empty signature and one that is not valid base64 make the check return
                // false instead of throwing.
                Program.signature = "";
                Assert.False((bool)UI.Call(frm, "check_signature"));
                Program.signature = "kein base64!";
                Assert.False((bool)UI.Call(frm, "check_signature"));
            }
        }
    }
}
