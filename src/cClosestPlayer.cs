namespace cyberio
{
	/// <summary>
	/// The player first to a point and the time he gets there (cTeam.firstToPoint).
	/// </summary>
	public class cClosestPlayer
	{
		public cPlayer player;
		public float time;
	}
}
