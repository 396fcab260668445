using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace VehicleButton
{
	/// <summary>
	/// Lists the status history of a vehicle, newest first, each row in the colour of its entry.
	/// </summary>
	public partial class VehicleHistory : Form
	{
		public List<HistoryElement> elements = new List<HistoryElement>();
		
		public VehicleHistory()
		{
			InitializeComponent();
		}
		
		public void FillList()
		{
			listView1.Items.Clear();
			foreach (HistoryElement e in elements.OrderByDescending(h => h.Date))
			{
				// The status was read as hex, so hex gives back the number that was received.
				ListViewItem item = new ListViewItem(new string[] {
					e.Date.ToString("dd.MM.yy HH:mm:ss"),
					e.Status.ToString("X"),
					e.Direction == 0 ? "Fahrzeug → Leitstelle" : "Leitstelle → Fahrzeug" });
				item.BackColor = e.Background;
				item.ForeColor = Helper.Utils.GetReadableForeColor(e.Background);
				listView1.Items.Add(item);
			}
		}
	}
}
