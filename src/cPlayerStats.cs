namespace cyberio
{
	/// <summary>
	/// A player's fitness and performance rating during a match.
	/// </summary>
	public class cPlayerStats
	{
		public float fitness;
		public float perf;
	}
}
