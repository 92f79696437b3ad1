using System.Collections.Generic;

namespace cyberio
{
	/// <summary>
	/// The opponents who can block a shot line, with the best ratio among them (cTeam.getInterceptors).
	/// </summary>
	public class cInterceptors
	{
		public List<cPlayer> interceptors;
		public float bestRatio;
	}
}
