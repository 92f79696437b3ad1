namespace cyberio
{
	/// <summary>
	/// One candidate of a ball played into space (cTeam.spaceBallPlayers).
	/// </summary>
	public class cSpaceBallResult
	{
		public v3d target;
		public float score;
		public bool alongGround;
		public float error;
	}
}
