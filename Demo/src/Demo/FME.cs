/*
 * Plain data holder for one entry: text fields, a position in the tree and a background Color,
 * with no behaviour of its own.
 */
using System;
using System.Drawing;

namespace Demo
{
    public class FME
    {
        public String Folge { get; set; }

        public String Bezeichnung { get; set; }

        public int IndexInTree { get; set; }

        public String Ortsname { get; set; }

        public Color BgColor { get; set; }
    }
}
