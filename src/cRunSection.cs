/*
 * Pairs a time with position, velocity and acceleration vectors, each held by reference.
 */
using UnityEngine;

namespace cyberio {
		public class cRunSection {
		public float t;
		public v3d pos;
		public v3d vel;
		public v3d acc;
		public cRunSection(float t, v3d pos, v3d vel, v3d acc) {
		this.t = t;
		this.pos = pos;
		this.vel = vel;
		this.acc = acc;
		}
		}
	
}
