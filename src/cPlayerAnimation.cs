namespace cyberio
{
	/// <summary>
	/// An animation for a player model to play at a match time (cMatch.AddPlayerAnimation).
	/// </summary>
	public class cPlayerAnimation
	{
		public cPlayer player;
		public PlayerAnimation animation;
		public float time;
		public float power;
		public v3d targetPos;
		public bool mirror;

		public cPlayerAnimation(cPlayer player, PlayerAnimation animation, float time)
		{
			this.player = player;
			this.animation = animation;
			this.time = time;
		}
	}
}
