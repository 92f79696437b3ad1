namespace cyberio
{
	/// <summary>
	/// One club's row of the live league table shown during a match (SeController.seLiveTable).
	/// </summary>
	public class LiveTableOutput
	{
		public short clubID;
		public string clubName;
		public int leagueID;
		public int StartPosition;
		public int startingPoints;
		public int StartingGD;
		public int currentPosition;
		public int currentPoints;
		public int currentGoalDifference;
		public int played;
		public bool redraw;
	}
}
