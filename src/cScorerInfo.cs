namespace cyberio
{
	/// <summary>
	/// One goal of a scorer: match time in seconds, engine goal type and assisting player slot (0
	/// for none).
	/// </summary>
	public class cScorerInfo
	{
		public float time;
		public int goalType;
		public int assister;
	}
}
