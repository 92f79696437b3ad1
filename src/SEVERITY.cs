namespace cyberio
{
	/// <summary>
	/// Injury severities, in rising order.
	/// </summary>
	public class SEVERITY
	{
		public const int DIZZY = 1;
	}
}
