using System.Collections.Generic;

namespace cyberio
{
	/// <summary>
	/// Commentary keys that share one set of flag and mask bits.
	/// </summary>
	public class cNewComm
	{
		public int flags;
		public int mask;
		public List<string> keys;

		public cNewComm(int flags, int mask, List<string> keys)
		{
			this.flags = flags;
			this.mask = mask;
			this.keys = keys;
		}
	}
}
