namespace cyberio
{
	/// <summary>
	/// Set-piece kinds of a shot.
	/// </summary>
	public class SHOT_SPECIALS
	{
		public const int FREE_KICK = 2;
		public const int PENALTY = 3;
	}
}
