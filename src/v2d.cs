namespace cyberio
{
	/// <summary>
	/// A plain 2-D point or vector (formation spots, box corners).
	/// </summary>
	public class v2d
	{
		public float x;
		public float y;

		public v2d(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}
}
