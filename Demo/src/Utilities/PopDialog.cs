using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Utilities
{
    /// <summary>
    /// The alarm window: lists the wildcards of the alarm with their values in the given colour.
    /// </summary>
    public partial class PopDialog : Form
    {
        public PopDialog(string title, Dictionary<string, string> wildCards, Color color)
        {
            InitializeComponent();

            Text = title;
            BackColor = color;
            lblTitle.Text = title;

            if (wildCards != null)
                foreach (KeyValuePair<string, string> entry in wildCards)
                    listView1.Items.Add(new ListViewItem(new[] { entry.Key, entry.Value }));
        }
    }
}
