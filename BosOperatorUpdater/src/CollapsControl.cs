/*
 * A panel with a clickable header and a details list of changelog entries, which toggles between a
 * collapsed strip and an expanded height fitted to its items. Callers set the title, add items,
 * then call Open or Close; clicking the header, label or arrow flips the state kept in
 * _listviewStatus. Double-clicking an item's ID cell offers to open that entry on a bug tracker
 * page in the browser.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using System.Diagnostics;

namespace BosOperatorUpdater
{
    public partial class CollapsControl : UserControl
    {
        private bool _listviewStatus;

        public CollapsControl()
        {
            InitializeComponent();

            lblNoItems.Visible = false;

            // The control starts collapsed before it has any parent, which works because Close
            // touches no parent, unlike Open.
            Close();
        }

        public void SetTitle(string s)
        {
            label1.Text = s;
        }

        /// <summary>
        /// The control must be inside a FlowLayoutPanel, because the parent cast below throws
        /// otherwise, including when no parent is set yet.
        /// </summary>
        public void Open()
        {
            if (listView1.Items.Count > 0)
            {
                lblNoItems.Visible = false;
                int len = GetLenFromListView();
                this.Size = new System.Drawing.Size(this.Width, len);
            }
            else
            {
                lblNoItems.Visible = true;
                // An empty list still opens to 80 pixels so that the no-entries label is visible.
                this.Size = new System.Drawing.Size(this.Width, 80);
            }

            ((FlowLayoutPanel)this.Parent).ScrollControlIntoView(this);
            panel1.BackgroundImage = global::BosOperatorUpdater.Properties.Resources.arrow_up;
            line.Hide();
            _listviewStatus = true;
        }

        public void Close()
        {
            // 29 pixels shows only the header row and the separator line beneath it.
            this.Size = new System.Drawing.Size(this.Width, 29);
            panel1.BackgroundImage = global::BosOperatorUpdater.Properties.Resources.arrow;
            line.Show();
            _listviewStatus = false;
        }

        public bool IsOpen()
        {
            return _listviewStatus;
        }

        private void panel1_Click(object sender, EventArgs e)
        {
            if (_listviewStatus == true)
                Close();
            else
                Open();
        }

        private int GetLenFromListView()
        {
            int count = listView1.Items.Count;
            // This also resizes the list itself to the same height; for 3 items the height is 50 +
            // (3 + 1) × 16 = 114.
            int len = 50 + (count + 1) * 16;
            listView1.Height = len;

            return len;
        }

        public void AddItemToList(string description, string id, ItemTyp type)
        {
            ListViewItem item = new ListViewItem(description);

            
            // The enum's numeric value indexes the icon list, so its order must match the images:
            // 0 is the bug icon and 1 is the tag icon.
            item.ImageIndex = (int)type;
            // This is needed for the ID sub-item's own blue-on-white colors to apply instead of
            // the row style.
            item.UseItemStyleForSubItems = false;
            item.SubItems.Add(new ListViewItem.ListViewSubItem(item, id, Color.Blue, Color.White, item.Font));

            listView1.Items.Add(item);
        }

        private void listView1_MouseUp(object sender, MouseEventArgs e)
        {
        }

        private void OpenMantis(string text)
        {
            DialogResult d = MessageBox.Show(string.Format("Soll #{0} im BugTrackingSystem angezeigt werden? Hierzu wird ein Browserfenster geöffnet", text),
                "BTS",
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question
                );

            if (d == DialogResult.Yes)
            {
                // Removes every '#' and left-pads with zeros to eight characters, so '#123'
                // becomes '00000123'.
                string ticket = text.Replace("#", "").PadLeft(8, '0');

                string uri = string.Format("http://bugtracker.example/view.php?id={0}", ticket);

                string browser_path = GetDefaultBrowserPath();

                try
                {
                    // With a browser path, the address is passed as its argument; otherwise the
                    // shell opens it with the default handler.
                    if (browser_path != null)
                        Process.Start(browser_path, uri);
                    else
                        Process.Start(uri);
                }
                catch(Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        private static string GetDefaultBrowserPath()
        {
               string key = @"htmlfile\shell\open\command";
               using (Microsoft.Win32.RegistryKey registryKey =  Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(key, false))
               {
                   // get default browser; null without the key or a quoted path: the shell opens the address
                   string[] result = registryKey == null ? new string[0] : ((string)registryKey.GetValue(null, "")).Split('"');
                   // For a command like "C:\x\b.exe" -arg, the split yields an empty string, the
                   // path and the rest, so index 1 is the executable.
                   return result.Length > 1 ? result[1] : null;
               }
        }

        private void listView1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (listView1.SelectedItems.Count > 0)
            {
                if (listView1.SelectedItems[0] != null)
                {
                    ListViewHitTestInfo info = listView1.HitTest(e.Location);

                    // Only a double-click on column 1, the ID cell, with non-empty text triggers
                    // the prompt; clicks elsewhere give index -1 or 0.
                    int index = info.SubItem == null ? -1 : info.Item.SubItems.IndexOf(info.SubItem); 

                    string text = index == 1 ? info.Item.SubItems[index].Text : "";

                    if (text != "" && index == 1)
                    {
                        OpenMantis(text);
                    }
                }
            }

        }
    }
}
