namespace cyberio
{
	/// <summary>
	/// The boxes round one goal frame that running players steer round (cPlayer.avoidGoal). Each
	/// box is two corners, [0] the lower x and y and [1] the higher.
	/// </summary>
	public class cGoal
	{
		public int sign;				// +1 for the goal at positive x, -1 for the other
		public v2d[] goalAABB;
		public v2d[] goalAABBwhole;
		public v2d[] goalAABBback;
		public v2d[] goalAABBside0;
		public v2d[] goalAABBside1;
	}
}
