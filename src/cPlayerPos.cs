namespace cyberio
{
	/// <summary>
	/// A player and a position (the receiver of a throw and where he takes it).
	/// </summary>
	public class cPlayerPos
	{
		public cPlayer player;
		public v3d pos;

		public cPlayerPos(cPlayer player, v3d pos)
		{
			this.player = player;
			this.pos = pos;
		}
	}
}
