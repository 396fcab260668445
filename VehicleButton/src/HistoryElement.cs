using System;
using System.Drawing;

namespace VehicleButton
{
	/// <summary>
	/// Beschreibt eine FMS-Meldung mit Zeitstempel, Statuszahl,
	/// Fahrzeug und Pfeilrichtung
	/// </summary>
	public class HistoryElement
	{
		public string Kennung { get; set; }
		public DateTime Date { get; set; }
		public int Status { get; set; }
		public int Direction { get; set; }
		public Color Background { get; set; }
		
		public HistoryElement(string k, DateTime date, int status, int dir, Color c)
		{
			Kennung = k;
			Date = date;
			Status = status;
			Direction = dir;
			Background = c;
		}
	}
}
