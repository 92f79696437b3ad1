using System;
using System.Collections.Generic;

namespace cyberio
{
	/// <summary>
	/// Statistics of both sides, keyed "home" and "away".
	/// </summary>
	public class cMatchStats
	{
		public Dictionary<string, cTeamStats> teams = new Dictionary<string, cTeamStats>()
		{
			{ meConst.KEY_home, new cTeamStats() },
			{ meConst.KEY_away, new cTeamStats() }
		};

		public void updateFitness(string homeAway, int playerNum, float fitness)
		{
			teams[homeAway].playerStats[playerNum].fitness = fitness;
		}
	}
}
