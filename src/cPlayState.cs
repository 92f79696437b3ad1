namespace cyberio
{
	/// <summary>
	/// State and action codes that a play's outcome hands to the match (cPlayResult.engineState, .action).
	/// The states are compared with cMatch.engineState, so they take engineStates codes.
	/// </summary>
	public class cPlayState
	{
		public const int BALL_IN_PLAY = engineStates.PLAYER_IN_CONTROL;
		public const int CONTROL = (int)cSoccerEngine.actions.CONTROL;		// an action code
		public const int LONG_PASS = (int)cSoccerEngine.actions.LONG_BALL;	// an action code
		public const int LOOSE_BALL = engineStates.FREE_BALL;
		public const int TACKLE = (int)cSoccerEngine.actions.TACKLE;		// an action code
		public const int TACKLED = engineStates.TACKLE;
		public const int KEEPER_BALL_GAINED = engineStates.KEEPER_MAKING_SAVE;
		public const int CONCEDE_GOAL = engineStates.GOAL;
	}
}
