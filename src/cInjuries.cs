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

		// Days out for an injury of each severity, from and to (index: severity; DIZZY and below
		// keep the player on the pitch).
		static readonly int[][] daysOut = { null, null, new[] { 3, 14 }, new[] { 14, 42 }, new[] { 42, 120 }, new[] { 120, 270 } };

		public cInjuries()
		{
			direction = new Dictionary<string, int> { { "ANY", 0 }, { "BACK", 1 } };
			causes = new Dictionary<string, int> { { "ANY", 0 }, { "CHALLENGE", 1 } };
			// Heights in metres from the ground: up to the top of the thigh is the leg.
			height = new Dictionary<string, float> { { "HIGHLEG", 0.9f } };
			// The id is the injury's type, named by the text "injury-type-" and the id. A knock (0)
			// is never reported.
			data = new Dictionary<int, cInjuredPart>
			{
				{ 0, new cInjuredPart { height = 0.5f, direction = direction["ANY"], cause = causes["ANY"], severity = SEVERITY.DIZZY } },
				{ 1, new cInjuredPart { height = 0.6f, direction = direction["ANY"], cause = causes["ANY"], severity = 2 } },
				{ 2, new cInjuredPart { height = 0.1f, direction = direction["ANY"], cause = causes["CHALLENGE"], severity = 2 } },
				{ 3, new cInjuredPart { height = 0.7f, direction = direction["BACK"], cause = causes["ANY"], severity = 3 } },
				{ 4, new cInjuredPart { height = 0.5f, direction = direction["ANY"], cause = causes["CHALLENGE"], severity = 4 } },
				{ 5, new cInjuredPart { height = 0.1f, direction = direction["BACK"], cause = causes["CHALLENGE"], severity = 4 } },
				{ 6, new cInjuredPart { height = 0.5f, direction = direction["ANY"], cause = causes["CHALLENGE"], severity = 5 } },
				{ 7, new cInjuredPart { height = 0.3f, direction = direction["BACK"], cause = causes["CHALLENGE"], severity = 5 } },
				{ 8, new cInjuredPart { height = 1.1f, direction = direction["BACK"], cause = causes["ANY"], severity = 3 } },
				{ 9, new cInjuredPart { height = 1.4f, direction = direction["ANY"], cause = causes["CHALLENGE"], severity = 4 } },
			};
		}

		/// <summary>
		/// Length of the injury.
		/// </summary>
		public int getDuration(cInjuredPart injury)
		{
			// Days out, drawn from the range of its severity.
			int[] range = daysOut[injury.severity];
			return (int)Math.Round(soccerEngine.rand.minMax(range[0], range[1]));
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
