namespace cyberio
{
	/// <summary>
	/// The fixture handed to the match engine: filled by Game.LoadFixtureToSE, read by
	/// SeController and the engine.
	/// </summary>
	public class SeFixtureInfo
	{
		public SeFixtureInfoData fixtureInfo = new SeFixtureInfoData();

		public class SeFixtureInfoData
		{
			public int seed;
			public string date;
			public string stadium;
			public int capacity;
			public int attendance;
			public SeFixtureInfoTeamData home;
			public SeFixtureInfoTeamData away;
			public bool extraTime;
			public bool penalties;
			public bool isLeg2;
			public int leg1HomeScore;
			public int leg1AwayScore;
		}

		/// <summary>
		/// One side. players[0] is unused: the line-up goes in from index 1.
		/// </summary>
		public class SeFixtureInfoTeamData
		{
			public short clubDataID;
			public string name;
			public string manager;
			public string kitID;
			public string kitIDAway;
			public string colour;
			public string numberColour;
			public string colourAway;
			public string numberColourAway;
			public bool isAI;
			public byte formationID;
			public cInstructions inst;
			public SePlayerInfo[] players;
		}

		/// <summary>
		/// One player with the attributes the engine plays him by.
		/// </summary>
		public class SePlayerInfo
		{
			public int id;
			public string foreName;
			public string surName;
			public int pos;
			public int injType;
			public string foot;				// "r", "l" or "b"
			public byte rating;
			public float fitness;
			public int skinColour;
			public int hairStyle;
			public int hairColour;
			public float height;			// metres
			public int weight;

			public float aggression;
			public float composure;
			public float concentration;
			public float pace;
			public float strength;
			public float aerialAbility;
			public float leadership;
			public float positioning;
			public float commandOfArea;
			public float distribution;
			public float handling;
			public float oneOnOnes;
			public float shotStopping;
			public float savingPenalties;
			public float flair;
			public float marking;
			public float tackling;
			public float creativity;
			public float movement;
			public float finishing;
			public float dribbling;
			public float longshots;
			public float crossing;
			public float control;
			public float longPassing;
			public float passing;
			public float corners;
			public float freekicks;
			public float penalties;
			public float stamina;
			public float workRate;
			public float volleying;
		}
	}
}
