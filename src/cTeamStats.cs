using System.Collections.Generic;

namespace cyberio
{
	/// <summary>
	/// One side's match statistics. Player slots count from 1; the lists of ids give the slots
	/// that have entries in the matching info tables.
	/// </summary>
	public class cTeamStats
	{
		public byte score;
		public byte shot;
		public byte shotot;
		public byte corner;
		public byte shootout;
		public int yc;
		public int rc;
		public float poss;
		public cPlayerStats[] playerStats;
		public List<int> scorerIDs = new List<int>();
		public Dictionary<int, List<cScorerInfo>> scorerInfo = new Dictionary<int, List<cScorerInfo>>();
		public List<int> ycIDs = new List<int>();
		public Dictionary<int, List<float>> ycInfo = new Dictionary<int, List<float>>();
		public List<int> rcIDs = new List<int>();
		public Dictionary<int, float> rcInfo = new Dictionary<int, float>();
		public List<int> injIDs = new List<int>();
		public Dictionary<int, List<cInjInfo>> injInfo = new Dictionary<int, List<cInjInfo>>();
		public List<cSubInfo> sub = new List<cSubInfo>();

		/// <summary>
		/// A substitution: the slots of the players going on and off, and the match time in seconds.
		/// </summary>
		public class cSubInfo
		{
			public int playerOn;
			public int playerOff;
			public float time;
		}
	}
}
