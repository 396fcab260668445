/*
 * Named collection of Mic objects; AddMic writes the group's name into each mic and increments
 * numMics, while GetMics returns the live list rather than a copy.
 */
using System;
using System.Collections.Generic;

namespace Demo
{
	public class MicGroup
	{
		public MicGroup(String name)
		{
			this.Name = name;
			this.miclist = new List<Mic>();
		}

		public String Name { get; set; }

		private List<Mic> miclist;

		public int numMics { get; set; }

		public void AddMic(Mic m)
		{
			m.GroupName = Name;
			this.miclist.Add(m);
			this.numMics++;
		}

		public List<Mic> GetMics()
		{
			return this.miclist;
		}
	}
}
