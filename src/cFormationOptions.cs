using System.Collections.Generic;

namespace cyberio
{
	/// <summary>
	/// Options for moving a team into formation (cTeam.formationToBallPos and the like).
	/// </summary>
	public class cFormationOptions
	{
		public float maxTime;
		public float biasMod;
		public bool destOffside;
		public float speed;
		public float jiggleDist;
		public float pullScale;
		public bool throwin;
		public cRange pause;
		public List<int> playersToIgnore;
	}
}
