using System;
using System.Collections.Generic;

namespace cyberio
{
	/// <summary>
	/// A team's squad during a match: bookings and substitutions.
	/// </summary>
	public class cSquad
	{
		/// <summary>
		/// Times of the yellow cards of the player at index (player number - 1).
		/// </summary>
		public List<float> getYCs(int index)
		{
			throw new NotImplementedException();
		}

		public bool usedAllSubs()
		{
			throw new NotImplementedException();
		}
	}
}
