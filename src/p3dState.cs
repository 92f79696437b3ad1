using System.Collections.Generic;

namespace cyberio
{
	/// <summary>
	/// A projectile's state as saved by p3d.serialize and restored by p3d.deserialize.
	/// </summary>
	public class p3dState
	{
		public v3d vInitPosition;
		public v3d vInitVelocity;
		public v3d vForce;
		public int maxBounces;
		public float[] bounceRatios;
		public float friction;
		public float airFriction;
		public float frictionHeight;
		public float mass;
		public int numSections;
		public List<cCurveSection> curveSections;
	}
}
