/*
 * Holds a destination and speed plus a start time; with no constructor arguments, startTime is -1,
 * dest null and speed zero.
 */
using UnityEngine;

namespace cyberio
{
	public class cTravel {
		public v3d dest;
		public float speed;
		public float startTime = -1f;
		public cTravel(float startTime=-1f, v3d dest = null, float speed=0f) {
			this.startTime = startTime;
			this.dest = dest;
			this.speed = speed;
		}
	};
}
