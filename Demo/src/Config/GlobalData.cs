namespace Helper
{
    public static class GlobalData
    {
        /// <summary>
        /// Characters of the vehicle's display for the control room's statuses 0 to 13 (TR-BOS).
        /// </summary>
        private static readonly string[] _display = { "A", "E", "C", "F", "H", "J", "L", "P", "U", "c", "d", "h", "o", "u" };

        /// <summary>
        /// The control room's status number as the character that the vehicle's display shows,
        /// for example "1" gives "E"; anything else stays unchanged.
        /// </summary>
        public static string NumberToDisplay(string p)
        {
            int i;
            if (int.TryParse(p, out i) && i >= 0 && i < _display.Length)
                return _display[i];
            return p;
        }
    }
}
