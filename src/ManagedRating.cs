/*
 * Holds one byte-sized rating with the time it was recorded.
 */
using System;

namespace cyberio
{
	public class ManagedRating
	{
		public Byte rating;
		public DateTime timestamp;
	};
}
