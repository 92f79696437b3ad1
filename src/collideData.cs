namespace cyberio
{
	/// <summary>
	/// The earliest contact found so far within one step of a ball path, as a ratio of the step.
	/// </summary>
	public class collideData
	{
		// A contact counts only when its ratio is below this, so it starts at the end of the step.
		public float ratio = 1f;
		public v3d pos;
		public v3d normal;
		public int postIndex = -1;
	}
}
