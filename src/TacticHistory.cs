namespace cyberio
{
	public class PlayerOffInfo
	{
		public int plyoff;
		public int time;
	};

	// Subbed off
	public class SubOffInfo
	{
		public int plyoff;
	};

	// Holds tactic information, plus tracking information for a team in a match.
	public class TacticInfo
	{
		public int numsubsmade;
		public int numinj;
		public int numreds;
		public int numreds_opp;
		public int formationid;

		public bool counterattack;
		public bool menbehindball;
		public bool tightmarking;
		public bool playoffside;

		public bool useplaymaker;
		public bool usetargetman;

		// Player ids.
		public int captain;
		public int penaltytaker;
		public int deadballtakerleft;
		public int cornertakerleft;
		public int playmaker;
		public int targetman;

		public int[] plyix = new int[18];
		public int[] fitness = new int[18];

		public int changedesc;

		/// <summary>
		/// Three slots, one per allowed substitution; numsubsmade is expected to stay at or below
		/// this length.
		/// </summary>
		public SubOffInfo[] subsmade = new SubOffInfo[3];         // Subs and who has come off.


		/// <summary>
		/// Injury and red-card slots are created ahead of time so writers can fill fields without a
		/// null check.
		/// </summary>
		public PlayerOffInfo[] injinfo = new PlayerOffInfo[12];   // Injured players.
		public PlayerOffInfo[] redinfo = new PlayerOffInfo[12];   // Players sent off.

		public int tacklingstyle = 3;               // Defaults to 3 (Normal Tackling).
		public int mentality = 3;                   // Defaults to 3 (Neutral).
		public int passingstyleid = 2;				// Defaults to 2 (Normal Passing).
		public int attackingstyle = 1;				// Defaults to 1 (Mixed attack)
		public int tempoid = 2;						// Defaults to 2 (normal tempo)
		public int pressingid = 2;					// Defaults to 2 (normal pressing)

		// Player instructions, uses SE layout were 0 is keeper, 1-4 is back four, 5-8 is midfield and 9-10 is forwards.
		public int[] plyrinst = new int[11];
		public int[] playerRoles = new int[11];

		public byte width;
		public byte backline;
		public byte creativity;
		public byte attforwards;
		public byte attmidfielders;
		public byte attwingers;

		public TacticInfo()
		{
			for (int i1 = 0; i1 < subsmade.Length; i1++)
			{
				subsmade[i1] = new SubOffInfo();
			}

			for (int i = 0; i < injinfo.Length; i++)
			{
				injinfo[i] = new PlayerOffInfo();
			}


			for (int i = 0; i < redinfo.Length; i++)
			{
				redinfo[i] = new PlayerOffInfo();
			}

			// International squads use 23 slots instead of 18 for both plyix and fitness.
			if (Game.isInternational)
			{
				plyix = new int[23];
				fitness = new int[23];
			}
		}
	};

	public class LiveMatchTacticTeamInfo
	{
		public string lineUpTeam = string.Empty;

		/// <summary>
		/// Each array has one slot per squad index, matching the 18-player default of plyix.
		/// </summary>
		public int[] subsOff = new int[18];
		public int[] subsOn = new int[18];
		public int[] redCards = new int[18];
		public int[] yellowCards = new int[18];
		public int[] secondYellowCards = new int[18];
		public int[] injuryTypes = new int[18];  // 0-regular injury // 1 serious injury // 2 , 3 reveal final attributes 
		public int[] injuryOff = new int[18];
		public int[] teamFitness = new int[18];
		public int[] teamPerformance = new int[18];

		public bool endOfMatch;
		/// <summary>
		/// Holds the tactics at kick-off, so changes made during the match can be compared against
		/// it.
		/// </summary>
		public TacticAction origTactics;

		public string kitHomeAway;
		public string screen = "currentScreen";
	}
}
