namespace cyberio
{
	/// <summary>
	/// Values of cCollisionInfo.boundaryInfo[0].
	/// </summary>
	public class cBoundary
	{
		public const int DEAD = 0;
	}
}
