namespace cyberio
{
	/// <summary>
	/// The commentary lines of each action, as written out by debugCommentary.saveComm.
	/// </summary>
	public class cMakeCommentary
	{
		public static cEditCommentary[] Save;
		public static cEditCommentary[] Goal;
		public static cEditCommentary[] Shot;
		public static cEditCommentary[] Miss;
		public static cEditCommentary[] Pass;
		public static cEditCommentary[] Foul;
	}
}
