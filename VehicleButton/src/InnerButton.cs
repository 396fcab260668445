/*
 * Holds one status lamp's text, fill colour and rectangle. OnPaint reassigns the rectangle on each
 * repaint, and the owning button reuses it for click and hover hit-testing.
 */
using System.Drawing;
using System.ComponentModel; // TypeConverter, ExpandableObjectConverter

namespace VehicleButton
{
	/// <summary>
	/// Description of InnerButton.
	/// </summary>
	public class InnerButton
	{
		private string text;
		private Color bgcolor;
		private Rectangle bounds;
		
		public InnerButton()
		{
			
		}
		
		public string Text
		{
			get	{ return text; }
			set { text = value; }
		}
		
		public Color BackColor
		{
			get	{ return bgcolor; }
			set { bgcolor = value; }
		}
		
		public Rectangle Bounds
		{
			get { return bounds; }
			set { bounds = value; }
		}
	}
}
