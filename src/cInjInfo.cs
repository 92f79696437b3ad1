namespace cyberio
{
	/// <summary>
	/// One injury of a player in a match: match time in seconds, type and length.
	/// </summary>
	public class cInjInfo
	{
		public float time;
		public int injType;
		public int injLen;
	}
}
