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

		public cSoccerEngine soccerEngine;
		public float startTime;				// match time the current flight began

		public cBall(cSoccerEngine soccerEngine)
		{
			this.soccerEngine = soccerEngine;
			posList = new v3d[600];
			for (int i = 0; i < posList.Length; i++)
				posList[i] = new v3d(0, 0, 0);
			move(new v3d(0, 0, 0));
		}

		// time into the current flight at t seconds after the current state's start
		float flightTime(float t)
		{
			return soccerEngine.match.time - startTime + t;
		}

		public v3d getPosition(float t = 0f)
		{
			// A held ball goes with its holder, at the height he carries it.
			if (player != null)
			{
				v3d pos = player.getPosition(t);
				pos.vz = t > 0 ? playerZPos1 : playerZPos0;
				return pos;
			}
			return movement.position(flightTime(t));
		}

		public v3d getVelocity(float t)
		{
			if (player != null)
				return player.getVelocity(t);
			return movement.velocity(flightTime(t));
		}

		public float getStartTime()
		{
			return startTime;
		}

		/// <summary>
		/// Starts a new flight now. The flags are preCalcSections' goal and side checks: a flight
		/// not yet worked out, or one asked to check them, is worked out here.
		/// </summary>
		public void kick(p3d projectile, bool checkGoal = false, bool checkSides = false)
		{
			if (projectile.numSections == 0 || checkGoal || checkSides)
				projectile.preCalcSections(checkGoal, checkSides);
			movement = projectile;
			player = null;
			startTime = soccerEngine.match.time;
			startPosition = projectile.position(0);
		}

		/// <summary>
		/// Puts the ball down at pos, at rest.
		/// </summary>
		public void move(v3d pos)
		{
			movement = new p3d(pos, new v3d(0, 0, 0));
			movement.preCalcSections();
			startTime = soccerEngine.match == null ? 0 : soccerEngine.match.time;
			startPosition = v3d.clone(pos);
			currentPos = v3d.clone(pos);
		}

		/// <summary>
		/// The next state begins nextStateInterval from now: the ball's start position moves on.
		/// </summary>
		public void prepareNextState(float nextStateInterval)
		{
			startPosition = getPosition(nextStateInterval);
		}
	}
}
