using System.Collections.Generic;

namespace cyberio
{
	/// <summary>
	/// A charge rule: when every filter holds, its actions are applied (cTeam.checkChargeRules).
	/// </summary>
	public class cChargeRule
	{
		public List<List<object>> filters;
		public List<List<object>> actions;
	}
}
