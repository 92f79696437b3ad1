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

		public cSoccerEngine soccerEngine;

		public cMovement(cSoccerEngine soccerEngine)
		{
			this.soccerEngine = soccerEngine;
			// The same speeds as each player takes in its constructor (cPlayer.cs).
			walkSpeed = cMatchSetup.movements["walk"];
			jogSpeed = cMatchSetup.movements["jog"];
		}

		/// <summary>
		/// A speed for the named pace ("jog" ...), varied at random.
		/// </summary>
		public float randSpeed(string pace)
		{
			// Anywhere from the named pace up to the next one (walk to jog, jog to sprint).
			float speed = cMatchSetup.movements[pace];
			float next = speed;
			if (pace == "walk")
				next = cMatchSetup.movements["jog"];
			else if (pace == "jog")
				next = cMatchSetup.movements["sprint"];
			return speed + (next - speed) * soccerEngine.rand.Float();
		}

		public static cRun moveBySpeed(v3d start, v3d end, float speed, v3d startVelocity, float accel)
		{
			// Turns the start velocity toward the end at up to accel, then runs on at speed and
			// arrives at the end at the run's stop.
			v3d s = v3d.flattenZ(start, true);
			v3d e = v3d.flattenZ(end, true);
			v3d v0 = startVelocity == null ? new v3d(0, 0, 0) : v3d.flattenZ(startVelocity, true);
			float dist = v3d.dist(s, e);
			if (dist < 0.001f || speed <= 0)
				return standStill(s, 0);
			v3d dir = v3d.scale(v3d.sub(e, s, true), 1f / dist, true);
			v3d vTarget = v3d.scale(dir, speed, true);
			v3d dv = v3d.sub(vTarget, v0, true);
			float t1 = accel > 0 ? v3d.length(dv) / accel : 0;
			cRun run;
			if (t1 > 0.001f)
			{
				v3d acc = v3d.scale(dv, 1f / t1, true);
				run = new cRun(s, v0, 0, acc);
				v3d p1 = cRun.position(run, t1);
				float along = v3d.dot(v3d.sub(p1, s, true), dir);
				if (along < dist && along > 0)
				{
					v3d rest = v3d.sub(e, p1, true);
					float t2 = v3d.length(rest) / speed;
					cRun.addSection(run, t1, p1, v3d.scale(v3d.normalize(rest, true), speed, true), null);
					run.stop = t1 + t2;
					return run;
				}
			}
			// Too short to get up to speed: straight there at speed.
			run = new cRun(s, vTarget, 0, null);
			run.stop = dist / speed;
			return run;
		}

		public static cRun moveByTime(v3d start, v3d end, float time, v3d startVelocity, float accel)
		{
			// Arrives at the end exactly at time, at the steady velocity that takes.
			v3d s = v3d.flattenZ(start, true);
			v3d e = v3d.flattenZ(end, true);
			if (time <= 0)
				return standStill(e, 0);
			cRun run = new cRun(s, v3d.scale(v3d.sub(e, s, true), 1f / time, true), 0, null);
			run.stop = time;
			return run;
		}

		public static cRun standStill(v3d pos, float time)
		{
			cRun run = new cRun(v3d.flattenZ(pos, true), new v3d(0, 0, 0), 0, null);
			run.stop = time;
			return run;
		}

		public static cRun append(cPlayer player, v3d target, float speed, float accel, int transition, float time = 0f)
		{
			// Adds a move to target after the end of the player's run (from where he stands when
			// he has none). Transition 1 goes at speed, otherwise it takes time.
			cRun run = player.run;
			if (run == null)
			{
				run = transition == 1 ? moveBySpeed(player.startPosition, target, speed, player.startVelocity, accel) : moveByTime(player.startPosition, target, time, player.startVelocity, accel);
				player.run = run;
				return run;
			}
			float t0 = run.stop;
			cRun next = transition == 1 ? moveBySpeed(cRun.position(run, t0), target, speed, cRun.vel(run, t0), accel) : moveByTime(cRun.position(run, t0), target, time, cRun.vel(run, t0), accel);
			foreach (cRunSection sec in next.sections)
				cRun.addSection(run, t0 + sec.t, sec.pos, sec.vel, sec.acc);
			run.stop = t0 + next.stop;
			return run;
		}
	}
}
