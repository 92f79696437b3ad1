namespace cyberio
{
	/// <summary>
	/// Where and when a ball path first meets a post, the bar or a boundary (p3d.collidePoints).
	/// </summary>
	public class cCollisionInfo
	{
		public float t;
		public v3d pos;
		public v3d vel;
		public v3d pPos;
		public v3d pVel;
		public v3d p1;
		public v3d p2;
		public int[] boundaryInfo;
		public bool hitBoundary;
		// A boundary hit leaves this as it is, and callers test postIndex > -1 for a post hit.
		public int postIndex = -1;
	}
}
