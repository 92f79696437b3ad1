using System;
using System.Collections.Generic;

namespace cyberio
{
	public class ManagedAttributes
	{
		public DateTime timestamp;
		public List<ManagedAttributeChange> attributes = new List<ManagedAttributeChange>();
	}

	// One change for an attribute --- includes type of attribute and the amount the 
	// attribute has changed by.
	public class ManagedAttributeChange
	{
		public int attrid;
		/// <summary>
		/// A double, so fractional changes build up before any whole-number display.
		/// </summary>
		public double change;
	}


	public class PlayerStats
	{
		public int associationid;
		public string Season;
		public short ClubID;
		public string Comp;

		/// <summary>
		/// Byte counters wrap past 255 within one season and competition row.
		/// </summary>
		public byte App;
		public byte SubApp;
		public byte GS;
		public byte Ass;
		public byte MoM;
		public float AvP;
		public byte YC;
		public byte RC;
		public byte OG;
		public byte CS;

		public List<int> form = new List<int>();
	}
}
