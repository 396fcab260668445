using System.Collections.Generic;
using System.Windows.Forms;

namespace VehicleButton
{
	/// <summary>
	/// Lists the details of a vehicle, each name with its value.
	/// </summary>
	public partial class FmsDetails : Form
	{
		public FmsDetails(List<string> names, List<string> values)
		{
			InitializeComponent();
			
			for (int i = 0; i < names.Count; i++)
			{
				listView1.Items.Add(new ListViewItem(new string[] { names[i], i < values.Count ? values[i] : "" }));
			}
		}
		
		/// <summary>
		/// The program's data folder.
		/// </summary>
		public string AppDataPath { get; set; }
	}
}
