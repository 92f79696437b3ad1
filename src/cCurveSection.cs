namespace cyberio
{
	/// <summary>
	/// One section of a projectile's flight: the start time with position, velocity and force at
	/// that time.
	/// </summary>
	public class cCurveSection
	{
		public float t;
		public v3d pos;
		public v3d vel;
		public v3d force;

		public cCurveSection(float t, v3d pos, v3d vel, v3d force)
		{
			this.t = t;
			this.pos = pos;
			this.vel = vel;
			this.force = force;
		}
	}
}
