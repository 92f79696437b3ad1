using UnityEngine;

namespace cyberio
{
	/// <summary>
	/// Match commentary, with the team colours its lines are shown in.
	/// </summary>
	public class cCommentary
	{
		public cMatch match;
		public Color homeColour;
		public Color awayColour;

		public cCommentary(cMatch match)
		{
			this.match = match;
		}

		public void SetupHomeAwayColours(Color homeColour, Color awayColour)
		{
			this.homeColour = homeColour;
			this.awayColour = awayColour;
		}
	}
}
