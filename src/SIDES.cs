namespace cyberio
{
	/// <summary>
	/// Sides of the goal a shot aims at.
	/// </summary>
	public class SIDES
	{
		public const int CENTRE = 0;
		public const int LEFT = 1;
		public const int RIGHT = 2;
	}
}
