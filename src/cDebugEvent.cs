namespace cyberio
{
	/// <summary>
	/// A tactics change handed to the engine during a match (cMatch's debug history): the side's
	/// tactics queued by setTeamTactics, or with no instructions the screen left with no change.
	/// </summary>
	public class cDebugEvent
	{
		public float time;
		public string side;
		public cInstructions inst;
		public int[] lineUp;
	}
}
