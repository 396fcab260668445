/*
 * Maps a status number and direction to a drawing colour through a static table built once from
 * two colour arrays, and falls back to white for any pair the table lacks. Each instance is one
 * row of that table.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Helper
{
    public class StatusColor
    {
        public int Status { get; set; }

        public int Direction { get; set; }

        public Color DrawColor { get; set; }
        
        /// <summary>
        /// The default colours, one entry per FMS status and direction: vehicle statuses 0 to 9
        /// (direction 0), control room statuses 0 to 13 (direction 1).
        /// </summary>
        private static readonly List<StatusColor> _colors = new List<StatusColor>();

        /// <summary>
        /// Runs once before the first GetColor call. Each row's status is its array index, so
        /// reordering an array changes which status gets which colour.
        /// </summary>
        static StatusColor()
        {
            Color[] vehicle = { Color.OrangeRed, Color.LightGreen, Color.LimeGreen, Color.Yellow, Color.Red, Color.Orange, Color.Gray, Color.LightSkyBlue, Color.DodgerBlue, Color.Violet };
            Color[] lst = { Color.Red, Color.LightGray, Color.Yellow, Color.LightBlue, Color.LightGreen, Color.Orange, Color.LightBlue, Color.LightCoral, Color.Gray, Color.Khaki, Color.LightSkyBlue, Color.LightSkyBlue, Color.LightGray, Color.PaleGreen };
            for (int i = 0; i < vehicle.Length; i++)
                _colors.Add(new StatusColor { Status = i, Direction = 0, DrawColor = vehicle[i] });
            for (int i = 0; i < lst.Length; i++)
                _colors.Add(new StatusColor { Status = i, Direction = 1, DrawColor = lst[i] });
        }

        /// <summary>
        /// White where no entry fits.
        /// </summary>
        public static Color GetColor(int status, int direction)
        {
            // A linear scan where the first match wins: status 4 with direction 0 returns Red,
            // while status 12 with direction 0 matches nothing and yields White.
            foreach (StatusColor c in _colors)
                if (c.Status == status && c.Direction == direction)
                    return c.DrawColor;
            return Color.White;
        }
    }
}
