namespace cyberio
{
	/// <summary>
	/// A player who can intercept a ball path, at index into the path's pruned point list (-1 for
	/// none).
	/// </summary>
	public class cInterception
	{
		public cPlayer player;
		public int index;
		public float space;

		public cInterception(cPlayer player, int index)
		{
			this.player = player;
			this.index = index;
		}
	}
}
