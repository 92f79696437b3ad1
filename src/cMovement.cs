using System;

namespace cyberio
{
	/// <summary>
	/// Plans runs for players: by speed, by time, standing still, or appended to a current run.
	/// </summary>
	public class cMovement
	{
		public float walkSpeed;
		public float jogSpeed;

		public cMovement(cSoccerEngine soccerEngine)
		{
			// The same speeds as each player takes in its constructor (cPlayer.cs).
			walkSpeed = cMatchSetup.movements["walk"];
			jogSpeed = cMatchSetup.movements["jog"];
		}

		/// <summary>
		/// A speed for the named pace ("jog" ...), varied at random.
		/// </summary>
		public float randSpeed(string pace)
		{
			throw new NotImplementedException();
		}

		public static cRun moveBySpeed(v3d start, v3d end, float speed, v3d startVelocity, float accel)
		{
			throw new NotImplementedException();
		}

		public static cRun moveByTime(v3d start, v3d end, float time, v3d startVelocity, float accel)
		{
			throw new NotImplementedException();
		}

		public static cRun standStill(v3d pos, float time)
		{
			throw new NotImplementedException();
		}

		public static cRun append(cPlayer player, v3d target, float speed, float accel, int transition, float time = 0f)
		{
			throw new NotImplementedException();
		}
	}
}
