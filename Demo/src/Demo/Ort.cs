/*
 * Named place holding three private lists of FMS, FME and DME entries, each paired with a public
 * counter that its Add method increments. The Get methods return the lists themselves, not copies,
 * so entries added or removed through them leave the counters unchanged. The counters also have
 * public setters, so they can differ from the list sizes.
 */
using System;
using System.Collections.Generic;

namespace Demo
{
    public class Ort
    {
        /// <summary>
        /// The constructor creates all three lists, so the Add and Get methods never meet a null
        /// list.
        /// </summary>
        public Ort(String name)
        {
            this.Name = name;
            this.fmslist = new List<FMS>();
            this.fmelist = new List<FME>();
            this.dmelist = new List<DME>();
        }

        public bool Update { get; set; }
        public bool Protected { get; set; }
        public bool Share { get; set; }
        public String Name { get; set; }
        public String Kenner { get; set; }
        public int IndexInTree { get; set; }

        /*
         * 
         * FMS
         * 
         */

        private List<FMS> fmslist;

        public int numFMS { get; set; }

        public void AddFms(FMS f)
        {
            this.fmslist.Add(f);
            this.numFMS++;
        }

        /*
         * 
         * FME
         * 
         */

        private List<FME> fmelist;

        public int numFME { get; set; }

        public void AddFme(FME f)
        {
            this.fmelist.Add(f);
            this.numFME++;
        }

        /*
         * 
         * DME
         * 
         */

        private List<DME> dmelist;

        public int numDME { get; set; }

        public void AddDme(DME d)
        {
            this.dmelist.Add(d);
            this.numDME++;
        }

        public List<FME> GetFMEs()
        {
            return this.fmelist;
        }

        public List<FMS> GetFMSs()
        {
            return this.fmslist;
        }

         public List<DME> GetDMEs()
        {
            return this.dmelist;
        }
    }
}
