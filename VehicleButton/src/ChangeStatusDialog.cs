using System.Windows.Forms;

namespace VehicleButton
{
	/// <summary>
	/// Shows the vehicle and its current status and lets the user pick a new vehicle status.
	/// </summary>
	public partial class ChangeStatusDialog : Form
	{
		public ChangeStatusDialog(string label, string status)
		{
			InitializeComponent();
			
			lblVehicle.Text = label;
			lblStatus.Text = "Aktueller Status: " + status;
			
			for (int i = 0; i <= 9; i++)
			{
				cbStatus.Items.Add(i + " - " + Helper.Status.GetInstance().GetStatusText(0, 0, i));
				if (i.ToString() == status)
				{
					cbStatus.SelectedIndex = i;
				}
			}
		}
		
		/// <summary>
		/// The chosen status, "" when none is chosen.
		/// </summary>
		public string Status
		{
			get { return cbStatus.SelectedIndex < 0 ? "" : cbStatus.SelectedIndex.ToString(); }
		}
	}
}
