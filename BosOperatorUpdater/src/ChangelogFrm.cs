/*
 * Shows the release notes as a scrollable list of collapsible panels, one per version. Opening the
 * dialog fires the load handler, which downloads the notes file into the temp folder when an
 * update is pending, parses it into panels, expands the first one, and closes the dialog if
 * fetching or parsing fails. It reads Program.new_version, so the version check must have run
 * first.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

using System.Net;
using System.IO;

using System.Xml;

namespace BosOperatorUpdater
{
    public partial class ChangelogFrm : Form
    {
        public ChangelogFrm()
        {
            InitializeComponent();
        }

        private void ChangelogFrm_Load(object sender, EventArgs e)
        {
            LoadData();
        }

        private void LoadData()
        {
            if (ReadXml())
            {
                // Only the first version panel is expanded; every panel starts collapsed because
                // its constructor calls Close.
                if (flowLayoutPanel1.Controls.Count > 0)
                {
                    ((CollapsControl)flowLayoutPanel1.Controls[0]).Open();
                }
            }
            else
            {
                // Any failure, including a missing file, closes the dialog; ReadXml has already
                // shown any error message.
                Close();
            }
        }

        private bool ReadXml()
        {
            bool ret = true;

            // This is a fixed temp location: with no pending update, nothing is downloaded and a
            // copy left here by an earlier run is shown if one exists.
            string localfile = Path.GetTempPath() + "changes.xml";

            if (Program.new_version != "")
            {
                try
                {
                    WebClient client = new WebClient();
                    AsyncCompletedEventArgs completed = null;
                    client.DownloadFileCompleted += (s, e) => completed = e;
                    client.DownloadFileAsync(
                        new Uri("http://updates.example/download/changes.xml"),
                        localfile
                        );

                    // This blocks the caller until the handler sets completed, while other UI
                    // input is still processed in the meantime.
                    while (completed == null) { Application.DoEvents(); /* Just wait: the end of the download is told on this thread */ }

                    client.Dispose();
                    // A failed async download reports its exception here instead of throwing, so
                    // it is rethrown to reach the catch.
                    if (completed.Error != null)
                        throw completed.Error;
                }
                catch
                {
                    MessageBox.Show("Fehler beim Herunterladen der Changelog", Application.ProductName);
                    ret = false;
                }
            }

            if (ret && File.Exists(localfile))
            {
                try
                {
                    XmlDocument doc = new XmlDocument();
                    // A null resolver stops the parser from fetching external resources, such as
                    // DTDs, that the file references.
                    doc.XmlResolver = null;
                    doc.Load(localfile);

                    XmlNodeList versionNodes = doc.GetElementsByTagName("version");
                    
                    foreach(XmlNode mnode in versionNodes)
                    {
                        // The expected shape is version elements with a name attribute, each
                        // holding child elements with an id attribute; a missing attribute throws,
                        // and the catch below handles it.
                        string version_number = mnode.Attributes["name"].Value;
                        
                        CollapsControl ccontrol = new CollapsControl();
                        
                        ccontrol.SetTitle("Version: " + version_number);
                        ccontrol.Show();
                        flowLayoutPanel1.Controls.Add(ccontrol);

                        foreach (XmlNode node in mnode)
                        {
                            string ticket = node.Attributes["id"].Value;
                            string desc = node.InnerText;
                            ItemTyp type = ItemTyp.Bug;
                            
                            // Any child element not named task is treated as a bug.
                            if (node.Name == "task")
                                type = ItemTyp.Task;

                            ccontrol.AddItemToList(desc, ticket, type);
                        }
                    }
                }
                catch
                {
                    MessageBox.Show("Fehler beim Anzeigen der Changelog", Application.ProductName);
                    ret = false;
                }
            }
            else
            {
                ret = false;
            }

            return ret;
        }
    }
}
