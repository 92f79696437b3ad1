using System;
using System.Collections.Generic;

namespace cyberio
{
	/// <summary>
	/// The injury table and its lookup codes (cPlayer.checkForInjury).
	/// </summary>
	public class cInjuries
	{
		public cSoccerEngine soccerEngine;
		public Dictionary<int, cInjuredPart> data;			// keyed by injury id
		public Dictionary<string, int> direction;			// "BACK", "ANY" ...
		public Dictionary<string, int> causes;				// "CHALLENGE", "ANY" ...
		public Dictionary<string, float> height;			// "HIGHLEG" ...

		/// <summary>
		/// Length of the injury.
		/// </summary>
		public int getDuration(cInjuredPart injury)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// One injury of the table: where it strikes and how it comes about.
		/// </summary>
		public class cInjuredPart
		{
			public float height;
			public int direction;
			public int cause;
			public int severity;
		}
	}
}
