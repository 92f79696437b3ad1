namespace cyberio
{
	/// <summary>
	/// Action codes compared with cMatch.prevAction.
	/// </summary>
	public class MATCH_ACTION
	{
		public const int RECEIVE = 1;
		public const int SHIELD = 2;
	}
}
