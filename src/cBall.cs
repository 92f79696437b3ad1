using System;

namespace cyberio
{
	/// <summary>
	/// The ball: its flight (movement), the player holding it, and the sampled points of its
	/// predicted path (posList, filled by p3d.genPoints).
	/// </summary>
	public class cBall
	{
		public p3d movement;
		public v3d startPosition;
		public v3d currentPos;
		public cPlayer player;				// the player holding the ball, or null
		public float playerZPos0;			// height the holder carries it at
		public float playerZPos1;
		public v3d[] posList;
		public int posListLength;

		public v3d getPosition(float t = 0f)
		{
			throw new NotImplementedException();
		}

		public v3d getVelocity(float t)
		{
			throw new NotImplementedException();
		}

		public float getStartTime()
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Starts a new flight. What the two flags select is not shown by the callers.
		/// </summary>
		public void kick(p3d projectile, bool flag1 = false, bool flag2 = false)
		{
			throw new NotImplementedException();
		}

		public void move(v3d pos)
		{
			throw new NotImplementedException();
		}
	}
}
