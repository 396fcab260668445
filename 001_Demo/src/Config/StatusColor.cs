using System.Drawing;

namespace Config
{
    /// <summary>
    /// Colour used to draw a status value in a given direction.
    /// </summary>
    public class StatusColor
    {
        public int Status { get; set; }

        public int Direction { get; set; }

        public Color DrawColor { get; set; }
        
    }
}
