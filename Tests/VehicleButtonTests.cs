/*
 * Tests the vehicle tile ExtendedButton and its helpers: painting, status handling, speech
 * requests, context menus, and the status texts and colours. Tile writes a generalconfig.xml with
 * the chosen display and speech-request options into a new folder, then builds a 220×52 tile for
 * one FMS vehicle. Every option under test therefore goes through this configuration file. Paint
 * renders the tile into a bitmap whose pixels are checked, and private fields and menus are read
 * through UI. SetStatus takes the status text and a direction: 0 sets StatusFromFrz and 1 sets
 * StatusFromLst.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Demo;
using VehicleButton;
using Xunit;

namespace Tests
{
    public class VehicleButtonTests
    {
        /// <summary>
        /// Writes generalconfig.xml into a folder of the test's own, which Mono takes as the
        /// application data folder, and returns a tile for the vehicle with the given Kennung.
        /// </summary>
        private static ExtendedButton Tile(string kennung = "61234567", bool square = false, bool noLst = false, int boxArt = 1,
            bool delAfterSek = false, int seconds = 0, bool delAfterQuittung = false, bool delAfterAnother = false)
        {
            // A new folder per call keeps each tile's configuration apart. XDG_CONFIG_HOME is
            // changed for the whole process on every call.
            string dir = Path.Combine(Path.GetTempPath(), "VehicleButtonTests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "RadioOperator"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", dir);
            // string.Format writes the booleans as True or False. BlinkField is fixed to false,
            // and the Sprechwunsch section holds the four clearing options.
            File.WriteAllText(Path.Combine(dir, "RadioOperator", "generalconfig.xml"), string.Format(
                "<configuration><Fahrzeug><Square>{0}</Square><DoNotShowLst>{1}</DoNotShowLst><BoxArt>{2}</BoxArt><BlinkField>false</BlinkField></Fahrzeug>" +
                "<Sprechwunsch><DelAfterSek>{3}</DelAfterSek><DelAfterSekValue>{4}</DelAfterSekValue><DelAfterQuittung>{5}</DelAfterQuittung><DelAfterAnotherStatus>{6}</DelAfterAnotherStatus></Sprechwunsch></configuration>",
                square, noLst, boxArt, delAfterSek, seconds, delAfterQuittung, delAfterAnother));
            var fms = new FMS { Kennung = kennung, Bezeichnung = "LF 20", Ortsname = "Musterstadt", Typ = "LF", Kennwort = "Florian 1", Info = "Allrad" };
            // The size matches Paint's bitmap, so every pixel position in the tests refers to this
            // layout.
            return new ExtendedButton(fms.Bezeichnung, fms.Ortsname, "01.01.26 08:00:00", "08:00:00") { Fms = fms, KennungUnique = kennung, Size = new Size(220, 52) };
        }

        private static Bitmap Paint(ExtendedButton tile)
        {
            var bitmap = new Bitmap(220, 52);
            tile.DrawToBitmap(bitmap, new Rectangle(0, 0, 220, 52));
            return bitmap;
        }

        /// <summary>
        /// Counts pixels with brightness under 0.3 in the half-open box [x0,x1)×[y0,y1). Dark text
        /// drawn in a band gives a count above zero, which shows whether a label area was painted.
        /// </summary>
        private static int DarkPixels(Bitmap b, int x0, int y0, int x1, int y1)
        {
            int n = 0;
            for (int x = x0; x < x1; x++)
                for (int y = y0; y < y1; y++)
                    if (b.GetPixel(x, y).GetBrightness() < 0.3) n++;
            return n;
        }

        /// <summary>
        /// Texts of a private context menu, in menu order.
        /// </summary>
        private static List<string> Menu(ExtendedButton tile, string name)
        {
            return UI.Field<ContextMenu>(tile, name).MenuItems.Cast<MenuItem>().Select(m => m.Text).ToList();
        }

        [Fact]
        public void TilePaintsLabelsAndLamps()
        {
            var round = Tile();
            // Status 3 from the vehicle paints the round lamp yellow at (104,16). (100,6), a
            // corner of its 24×24 box, lies outside the circle, and (129,16) to the right of the
            // lamp stays white. Both the upper and the lower text bands contain dark pixels.
            round.SetStatus("3", 0);
            Bitmap b = Paint(round);
            Assert.Equal(Color.Yellow.ToArgb(), b.GetPixel(104, 16).ToArgb());
            Assert.NotEqual(Color.Yellow.ToArgb(), b.GetPixel(100, 6).ToArgb());
            Assert.Equal(Color.White.ToArgb(), b.GetPixel(129, 16).ToArgb());
            Assert.True(DarkPixels(b, 4, 4, 90, 30) > 20);
            Assert.True(DarkPixels(b, 4, 36, 90, 50) > 20);
            Assert.Equal(new Rectangle(98, 4, 24, 24), round.InnerButton.Bounds);

            // With square lamps, noLst and BoxArt 0, the yellow lamp reaches (128,6) and no longer
            // covers (104,16). The lower text band has no dark pixel at all.
            var square = Tile(square: true, noLst: true, boxArt: 0);
            square.SetStatus("3", 0);
            b = Paint(square);
            Assert.Equal(Color.Yellow.ToArgb(), b.GetPixel(128, 6).ToArgb());
            Assert.NotEqual(Color.Yellow.ToArgb(), b.GetPixel(104, 16).ToArgb());
            Assert.Equal(0, DarkPixels(b, 4, 36, 90, 50));
        }

        [Fact]
        public void VehicleStatusSetsLampTimesTextAndHistory()
        {
            var tile = Tile();
            tile.SetStatus("3", 0);
            Assert.Equal("3", tile.InnerButton.Text);
            Assert.Equal(Color.Yellow, tile.InnerButton.BackColor);
            Assert.Equal(DateTime.Now.ToString("HH:mm"), tile.Label4.Substring(0, 5));
            // Label3 mirrors StatusDateAndTime, and the vehicle status is stored as text.
            Assert.Equal(tile.StatusDateAndTime, tile.Label3);
            Assert.Equal("Einsatz übernommen", tile.StatusAsText);
            Assert.Equal("3", tile.StatusFromFrz);
            // The history holds one entry per accepted status.
            var history = UI.Field<List<HistoryElement>>(tile, "_statusHistory");
            Assert.Equal(3, history.Single().Status);

            // Status 14 from the vehicle is not accepted: the lamp text and the history stay as
            // they were.
            tile.SetStatus("14", 0);
            Assert.Equal("3", tile.InnerButton.Text);
            Assert.Single(history);
        }

        [Fact]
        public void ControlRoomStatusShowsTheDisplayCharacter()
        {
            var tile = Tile();
            // From the control room the display shows a character instead of the number: 4 gives H
            // and 8 gives U. Status 15 keeps H after 4 but empties the display after 8.
            tile.SetStatus("4", 1);
            Assert.Equal("H", tile.InnerButton2.Text);
            Assert.Equal("4", tile.StatusFromLst);
            Assert.Equal("Wache anfahren", tile.StatusAsText);
            tile.SetStatus("15", 1);
            Assert.Equal("H", tile.InnerButton2.Text);
            tile.SetStatus("8", 1);
            Assert.Equal("U", tile.InnerButton2.Text);
            tile.SetStatus("15", 1);
            Assert.Equal("", tile.InnerButton2.Text);
        }

        [Theory]
        [InlineData("61234567", "5", true)]
        [InlineData("63123456", "9", true)]
        [InlineData("6D123456", "9", true)]
        [InlineData("61234567", "9", false)]
        [InlineData("61234567", "3", false)]
        public void SpeechRequestBlinksAndAddsTheMenuItemOnce(string kennung, string status, bool expected)
        {
            var tile = Tile(kennung);
            bool sprechwunsch;
            // SetStatus runs twice with the same status so the menu item can be seen to be added
            // only once. Status 5 is a speech request for 61234567; status 9 is one only for
            // Kennungen starting with 63 or 6D, not 61.
            tile.SetStatus(status, 0, out sprechwunsch);
            tile.SetStatus(status, 0, out sprechwunsch);
            Assert.Equal(expected, sprechwunsch);
            Assert.Equal(expected, UI.Field<System.Windows.Forms.Timer>(tile, "_timerSprechwunsch").Enabled);
            Assert.Equal(expected ? 1 : 0, Menu(tile, "OuterMenu").Count(t => t == "Sprechwunsch löschen"));

            // Without SprechwunschExec a speech request is dropped before anything is stored.
            var history = UI.Field<List<HistoryElement>>(tile, "_statusHistory");
            int count = history.Count;
            // The expected count grows by one only for the rows whose status is not a speech
            // request.
            tile.SetStatus(status, 0, out sprechwunsch, false);
            Assert.False(sprechwunsch);
            Assert.Equal(expected ? count : count + 1, history.Count);
        }

        [Theory]
        [InlineData(false, true, false, "15", 1, true)]
        [InlineData(false, false, false, "15", 1, false)]
        [InlineData(false, false, true, "3", 0, true)]
        [InlineData(false, false, true, "15", 1, false)]
        [InlineData(false, false, true, "5", 0, false)]
        [InlineData(true, false, false, null, 0, true)]
        public void SpeechRequestIsClearedAsTheConfigSays(bool delAfterSek, bool delAfterQuittung, bool delAfterAnother, string next, int direction, bool cleared)
        {
            // Each row sets one clearing option and a following event. With DelAfterQuittung,
            // control-room status 15 clears the request. With DelAfterAnotherStatus, vehicle
            // status 3 clears it, but a repeated 5 or control-room 15 does not. With no options
            // set, nothing clears it.
            var tile = Tile(delAfterSek: delAfterSek, seconds: 1, delAfterQuittung: delAfterQuittung, delAfterAnother: delAfterAnother);
            tile.SetStatus("5", 0);
            if (next != null)
                tile.SetStatus(next, direction);
            else
                UI.Pump(() => false, 1500);
            Assert.Equal(!cleared, UI.Field<bool>(tile, "_lastWasSprechwunsch"));
            Assert.Equal(!cleared, UI.Field<System.Windows.Forms.Timer>(tile, "_timerSprechwunsch").Enabled);
            // The menu is checked only after a status change. The timer row is judged by the field
            // and the timer alone.
            if (next != null)
                Assert.Equal(cleared ? 0 : 1, Menu(tile, "OuterMenu").Count(t => t == "Sprechwunsch löschen"));
        }

        [Fact]
        public void MenusOpenStatusDialogDetailsAndHistory()
        {
            var tile = Tile();
            tile.SetStatus("3", 0);
            // With status 3 the inner lamp's menu has one entry and the outer tile's menu has two;
            // there is no speech-request item yet.
            Assert.Equal(new[] { "Status ändern" }, Menu(tile, "InnerMenu"));
            Assert.Equal(new[] { "Fahrzeugdetails", "Fahrzeughistory" }, Menu(tile, "OuterMenu"));

            var shown = new List<Form>();
            // The dialog hook picks entry 6 in cbStatus and confirms with OK, so the vehicle
            // status becomes 6. The dialog itself showed the previous status, 3.
            using (UI.Dialogs(shown, DialogResult.OK, f => UI.Field<ComboBox>(f, "cbStatus").SelectedIndex = 6))
                UI.Field<ContextMenu>(tile, "InnerMenu").MenuItems[0].PerformClick();
            Assert.Equal("Aktueller Status: 3", UI.Field<Label>(shown[0], "lblStatus").Text);
            Assert.Equal("6", tile.InnerButton.Text);

            // Clicking both outer items opens the details form and the history form, which are
            // collected after the status dialog as shown[1] and shown[2].
            using (UI.Dialogs(shown))
                foreach (MenuItem item in UI.Field<ContextMenu>(tile, "OuterMenu").MenuItems)
                    item.PerformClick();
            var details = UI.Field<ListView>(shown[1], "listView1").Items.Cast<ListViewItem>().Select(i => i.Text + "=" + i.SubItems[1].Text);
            Assert.Equal(new[] { "Kennung=61234567", "Bezeichnung=LF 20", "Funkrufname=Florian 1", "Ortsname=Musterstadt", "Ortskenner=23", "Fahrzeugtyp=LF", "Info=Allrad" }, details);
            Assert.Equal("LF 20", shown[2].Text);
            var rows = UI.Field<ListView>(shown[2], "listView1").Items.Cast<ListViewItem>().ToList();
            // The history lists the newest status first, and its first row is grey.
            Assert.Equal(new[] { "6", "3" }, rows.Select(r => r.SubItems[1].Text));
            Assert.Equal(Color.Gray, rows[0].BackColor);
        }

        [Fact]
        public void StatusGettersAndTimeSetters()
        {
            var tile = Tile();
            // A new tile starts with no control-room status and vehicle status 2.
            Assert.Equal("", tile.GetLstStatus());
            Assert.Equal(2, tile.GetFrzStatus());
            tile.SetStatus("4", 0);
            tile.SetStatus("6", 1);
            Assert.Equal(4, tile.GetFrzStatus());
            Assert.Equal("L", tile.GetLstStatus());
            // The letter A as vehicle status reads back as 10.
            tile.SetStatus("A", 0);
            Assert.Equal(10, tile.GetFrzStatus());

            tile.SetStatusTime("12:34:56");
            Assert.Equal("12:34:56", tile.Label4);
            Assert.Equal("12:34:56", tile.StatusTime);
            // A text that is not a time is ignored, and the previous time stays.
            tile.SetStatusTime("kein Zeitpunkt");
            Assert.Equal("12:34:56", tile.StatusTime);

            // The thread culture is set to German before parsing, so the day-first text is read in
            // that order. The setting stays on this thread afterwards.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            tile.SetStatusDateAndTime("14.12.26 12:34:56");
            Assert.Equal("14.12.26 12:34:56", tile.Label3);
            Assert.Equal("14.12.26 12:34:56", tile.StatusDateAndTime);
        }

        [Theory]
        [InlineData("LF 20", "LF 20")]
        [InlineData("  Löschgruppenfahrzeug 20  ", "Löschgruppenfahrz.")]
        [InlineData(null, "")]
        public void ShortenCutsTheLabel(string text, string expected)
        {
            // The label is trimmed and cut: the padded long name ends as 17 letters and a dot, a
            // short name stays unchanged, and null gives an empty string.
            Assert.Equal(expected, new ExtendedButton(text, "", "", "").Label1);
        }

        [Theory]
        [InlineData("0", "A")]
        [InlineData("1", "E")]
        [InlineData("8", "U")]
        [InlineData("13", "u")]
        [InlineData("14", "14")]
        [InlineData("x", "x")]
        public void NumberToDisplayGivesTheDisplayCharacter(string p, string expected)
        {
            // Only some numbers have a display character; 13 gives the lower-case u. 14 and
            // non-numeric text come back unchanged.
            Assert.Equal(expected, Helper.GlobalData.NumberToDisplay(p));
        }

        [Fact]
        public void StatusColorsAndTexts()
        {
            // The colour depends on both status and direction. Direction 2 gives white even for
            // status 3, and so does 21 from the control room.
            Assert.Equal(Color.Yellow, Helper.StatusColor.GetColor(3, 0));
            Assert.Equal(Color.Red, Helper.StatusColor.GetColor(4, 0));
            Assert.Equal(Color.White, Helper.StatusColor.GetColor(21, 1));
            Assert.Equal(Color.White, Helper.StatusColor.GetColor(3, 2));
            // The fore colour follows the background: black on yellow, white on red.
            Assert.Equal(Color.Black, Helper.Utils.GetReadableForeColor(Color.Yellow));
            Assert.Equal(Color.White, Helper.Utils.GetReadableForeColor(Color.Red));

            var texts = Helper.Status.GetInstance();
            // GetInstance hands back the same object on every call.
            Assert.Same(texts, Helper.Status.GetInstance());
            // The third argument changes the text for the same status and direction: status 6 from
            // the vehicle reads differently for 2 and 9, and for 12 there is no text. 0xD gets its
            // own text.
            Assert.Equal("Einsatzbereit auf Wache", texts.GetStatusText(6, 0, 2));
            Assert.Equal("Notarzt aufgenommen", texts.GetStatusText(0xD, 0, 9));
            Assert.Equal("Fremdanmeldung", texts.GetStatusText(6, 0, 9));
            Assert.Equal("Sprechaufforderung", texts.GetStatusText(6, 1, 5));
            Assert.Equal("Quittung", texts.GetStatusText(6, 1, 15));
            Assert.Equal("", texts.GetStatusText(6, 0, 12));
        }
    }
}
