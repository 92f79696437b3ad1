/*
 * Holds a facility tree's branch list, stored as the reference passed in.
 */
using System.Collections.Generic;

namespace cyberio
{
	public class FacilityTree
	{
		public List<FacilityBranch> Branches;

		public FacilityTree(List<FacilityBranch> Branches)
		{
			this.Branches = Branches;
		}
	}
}
