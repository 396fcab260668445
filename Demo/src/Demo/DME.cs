/*
 * Plain data holder made of strings plus a tree index and a background colour. It has no logic of
 * its own, and every property stays null, zero or the empty colour until it is set.
 */
using System.Drawing;

namespace Demo
{
    public class DME
    {
        ///<remarks/>
        public string RIC { get; set; }

        ///<remarks/>
        public string Bezeichnung { get; set; }

        ///<remarks/>
        public string SubA { get; set; }

        ///<remarks/>
        public string SubB { get; set; }

        ///<remarks/>
        public string SubC { get; set; }

        ///<remarks/>
        public string SubD { get; set; }

        ///<remarks/>
        public string Ortsname { get; set; }

        ///<remarks/>
        public int IndexInTree { get; set; }

        ///<remarks/>
        public Color BgColor { get; set; }
    }
}
