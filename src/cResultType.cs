namespace cyberio
{
	/// <summary>
	/// Engine states that a dead ball or tracking result leads to; they are compared with
	/// cMatch.engineState, so the ones named like an engine state take its code.
	/// </summary>
	public class cResultType
	{
		public const int throwin = engineStates.THROW_IN;
		public const int corner = engineStates.CORNER;
		public const int penaltyShot = engineStates.PENALTY;
		public const int autoGoal = 1000;
		public const int posTracking = 1001;
	}
}
