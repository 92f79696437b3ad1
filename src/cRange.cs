namespace cyberio
{
	/// <summary>
	/// A span of values from min to max (kick speeds, pauses).
	/// </summary>
	public class cRange
	{
		public float min;
		public float max;

		public cRange(float min, float max)
		{
			this.min = min;
			this.max = max;
		}
	}
}
