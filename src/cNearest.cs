namespace cyberio
{
	/// <summary>
	/// A player with his cost of reaching a point.
	/// </summary>
	public class cNearest
	{
		public cPlayer player;
		public float dist;

		public cNearest(cPlayer player, float dist)
		{
			this.player = player;
			this.dist = dist;
		}
	}
}
