/*
 * Holds one entry's text fields and tree position, and derives a short place code from its
 * identifier.
 */
namespace Demo
{
    public class FMS
    {
        ///<remarks/>
        public string Kennung { get; set; }

        ///<remarks/>
        public string Typ { get; set; }

        ///<remarks/>
        public string Bezeichnung { get; set; }

        ///<remarks/>
        public string Info { get; set; }

        ///<remarks/>
        public string Kennwort { get; set; }

        ///<remarks/>
        public string Ortsname { get; set; }

		/// <summary>
		/// Kennung must not be null, and a value shorter than 4 characters yields an empty string.
		/// For the prefixes 63, 6D, 73 and 7D it takes up to three characters after the prefix,
		/// otherwise exactly two: 6D123 gives 123 and 4012 gives 12.
		/// </summary>
		public string GetOrtsKenner()
		{
			string ortsKenner = "";
			if (Kennung.Length >= 4)
			{
				if (Kennung.Substring(0, 2) == "63"
					|| Kennung.Substring(0, 2) == "6D"
					|| Kennung.Substring(0, 2) == "73"
					|| Kennung.Substring(0, 2) == "7D")
				{
					// With exactly 4 characters only 2 are left.
					ortsKenner = Kennung.Substring(2, System.Math.Min(3, Kennung.Length - 2));
				}
				else
				{
					ortsKenner = Kennung.Substring(2, 2);
				}
			}
			return ortsKenner;
		}

        ///<remarks/>
        public int IndexInTree { get; set; } 
    }
}
