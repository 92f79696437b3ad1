using System;
using System.Collections.Generic;

namespace cyberio
{
	/// <summary>
	/// A team's squad during a match: bookings and substitutions.
	/// </summary>
	public class cSquad
	{
		// Substitutions a side may make in a match (TacticsScreen allows three).
		public const int MAX_SUBS = 3;

		public List<cSquadPlayer> players = new List<cSquadPlayer>();
		public int subsMade;

		public cSquad(int numPlayers)
		{
			for (int i = 0; i < numPlayers; i++)
				players.Add(new cSquadPlayer());
		}

		/// <summary>
		/// Times of the yellow cards of the player at index (player number - 1).
		/// </summary>
		public List<float> getYCs(int index)
		{
			return players[index].ycTimes;
		}

		public bool usedAllSubs()
		{
			return subsMade >= MAX_SUBS;
		}
	}
}
