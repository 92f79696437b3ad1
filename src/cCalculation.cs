namespace cyberio
{
	public class cCalculation
	{
		/// <summary>
		/// Kinds of kick passed as an int shotType.
		/// </summary>
		public static class ShotType
		{
			public const int clean = 0;
		}
	}
}
