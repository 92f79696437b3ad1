namespace cyberio
{
	/// <summary>
	/// A commentary line being edited: its flag and mask bits, text key and text.
	/// </summary>
	public class cEditCommentary
	{
		public int flags;
		public int mask;
		public string key;
		public string text;

		public cEditCommentary(int flags, int mask, string key, string text)
		{
			this.flags = flags;
			this.mask = mask;
			this.key = key;
			this.text = text;
		}
	}
}
