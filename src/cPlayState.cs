namespace cyberio
{
	/// <summary>
	/// State and action codes that a play's outcome hands to the match (cPlayResult.engineState, .action).
	/// </summary>
	public class cPlayState
	{
		public const int BALL_IN_PLAY = 1;
		public const int CONTROL = 2;
		public const int LONG_PASS = 3;
		public const int LOOSE_BALL = 4;
		public const int TACKLE = 5;
		public const int TACKLED = 6;
		public const int KEEPER_BALL_GAINED = 7;
		public const int CONCEDE_GOAL = 8;
	}
}
