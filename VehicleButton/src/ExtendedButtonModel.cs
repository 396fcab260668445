using System.Drawing;

namespace VehicleButton
{
	/// <summary>
	/// Format to save the  display state of a vehicle button in an XML file
	/// Such a key can be read back from the xml file an a car is initalised with 
	/// this values to restore position and status
	/// </summary>
	public class ExtendedButtonModel
	{
		public ExtendedButtonModel()
		{
		}
		
		public string UniqueKey { get; set; }
		public Point Location { get; set; }
	}
}
