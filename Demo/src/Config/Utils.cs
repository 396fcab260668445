using System.Drawing;

namespace Helper
{
    public static class Utils
    {
        /// <summary>
        /// Black on a light background, white on a dark one, by the perceived brightness.
        /// </summary>
        public static Color GetReadableForeColor(Color back)
        {
            int brightness = (back.R * 299 + back.G * 587 + back.B * 114) / 1000;
            return brightness >= 128 ? Color.Black : Color.White;
        }
    }
}
