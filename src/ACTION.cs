namespace cyberio
{
	/// <summary>
	/// Action codes put under "action" in a decision's options.
	/// </summary>
	public class ACTION
	{
		public const int DRIBBLE = 1;
		public const int SHOOT = 2;
	}
}
