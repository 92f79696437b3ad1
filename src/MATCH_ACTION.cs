namespace cyberio
{
	/// <summary>
	/// Action codes compared with cMatch.prevAction.
	/// </summary>
	public class MATCH_ACTION
	{
		public const int RECEIVE = (int)cSoccerEngine.actions.CONTROL;
		public const int SHIELD = (int)cSoccerEngine.actions.HOLD_BALL;
	}
}
