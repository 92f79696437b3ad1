namespace cyberio
{
	/// <summary>
	/// Action codes put under "action" in a decision's options.
	/// </summary>
	public class ACTION
	{
		public const int DRIBBLE = (int)cSoccerEngine.actions.DRIBBLE;
		public const int SHOOT = (int)cSoccerEngine.actions.SHOOT;
	}
}
