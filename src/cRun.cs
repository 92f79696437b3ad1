using System;
using System.Collections.Generic;

namespace cyberio
{
	/// <summary>
	/// A planned run: sections of constant acceleration, each starting at its time, ending at
	/// stop. The static helpers plan, cut and query runs and steer them round boxes (a box is two
	/// v2d corners, [0] the lower x and y and [1] the higher).
	/// </summary>
	public class cRun
	{
		public const int ACTION_ATTACK = 1;		// passed to cPlayer.move as its transition

		public List<cRunSection> sections;
		public int numSections;
		public float stop;

		public cRun(v3d pos, v3d vel, float t, v3d acc)
		{
			sections = new List<cRunSection>();
			sections.Add(new cRunSection(t, v3d.clone(pos), v3d.clone(vel), acc == null ? new v3d(0, 0, 0) : v3d.clone(acc)));
			numSections = 1;
			stop = t;
		}

		public v3d vel(float t)
		{
			return vel(this, t);
		}

		public static v3d vel(cRun run, float t)
		{
			// Past a stop that lies beyond the last section the run has ended and stands still.
			cRunSection sec = run.sections[sectionAt(run, t)];
			if (run.stop > sec.t && t > run.stop)
				return new v3d(0, 0, 0);
			float dt = t - sec.t;
			return new v3d(sec.vel.vx + sec.acc.vx * dt, sec.vel.vy + sec.acc.vy * dt, sec.vel.vz + sec.acc.vz * dt);
		}

		// index of the section in force at t (the last one starting at or before t, else the first)
		static int sectionAt(cRun run, float t)
		{
			int idx = 0;
			for (int i = 1; i < run.numSections; i++)
			{
				if (run.sections[i].t <= t)
					idx = i;
			}
			return idx;
		}

		public static v3d velocity(cRun run, float t, bool makeNew = false)
		{
			return vel(run, t);
		}

		public static v3d position(cRun run, float t)
		{
			cRunSection sec = run.sections[sectionAt(run, t)];
			// A stop beyond the last section ends the run there; otherwise the last section goes on.
			if (run.stop > sec.t && t > run.stop)
				t = run.stop;
			float dt = t - sec.t;
			float h = 0.5f * dt * dt;
			return new v3d(sec.pos.vx + sec.vel.vx * dt + sec.acc.vx * h, sec.pos.vy + sec.vel.vy * dt + sec.acc.vy * h, sec.pos.vz + sec.vel.vz * dt + sec.acc.vz * h);
		}

		public static cRun copy(cRun run, cRun oldRun = null)
		{
			cRun ret = oldRun ?? new cRun(new v3d(0, 0, 0), new v3d(0, 0, 0), 0, null);
			ret.sections = new List<cRunSection>();
			foreach (cRunSection sec in run.sections)
				ret.sections.Add(new cRunSection(sec.t, v3d.clone(sec.pos), v3d.clone(sec.vel), v3d.clone(sec.acc)));
			ret.numSections = run.numSections;
			ret.stop = run.stop;
			return ret;
		}

		public static void addSection(cRun run, float t, v3d pos, v3d vel, v3d acc = null)
		{
			run.sections.Add(new cRunSection(t, v3d.clone(pos), v3d.clone(vel), acc == null ? new v3d(0, 0, 0) : v3d.clone(acc)));
			run.numSections = run.sections.Count;
			if (t > run.stop)
				run.stop = t;
		}

		public static bool chop(cRun run, float t)
		{
			// Re-bases the run so that time t becomes 0; false when nothing of it is left.
			if (t >= run.stop)
				return false;
			int idx = sectionAt(run, t);
			cRunSection sec = run.sections[idx];
			v3d pos = position(run, t);
			v3d v = vel(run, t);
			run.sections.RemoveRange(0, idx);
			run.sections[0] = new cRunSection(0, pos, v, v3d.clone(sec.acc));
			for (int i = 1; i < run.sections.Count; i++)
				run.sections[i].t -= t;
			run.numSections = run.sections.Count;
			run.stop -= t;
			return true;
		}

		public static void chopEnd(cRun run, float t)
		{
			// Cuts the run off at t: later sections go and the run ends there.
			while (run.numSections > 1 && run.sections[run.numSections - 1].t > t)
			{
				run.sections.RemoveAt(run.numSections - 1);
				run.numSections--;
			}
			run.stop = t;
		}

		public static void scale(cRun run, float factor)
		{
			// Stretches the run in time: the same path taken factor times as long. A factor divided by a move's
			// 0 (the player had already moved) is not a stretch, and the run is left as is.
			if (float.IsNaN(factor) || float.IsInfinity(factor))
				return;
			foreach (cRunSection sec in run.sections)
			{
				sec.t *= factor;
				v3d.scale(sec.vel, 1f / factor);
				v3d.scale(sec.acc, 1f / (factor * factor));
			}
			run.stop *= factor;
		}

		public static void slowToStop(cRun run, float decel)
		{
			// From the last section on, brakes at decel until standing.
			cRunSection sec = run.sections[run.numSections - 1];
			float speed = v3d.length(sec.vel);
			if (speed <= 0)
			{
				v3d.set(sec.acc, 0, 0, 0);
				run.stop = sec.t;
				return;
			}
			sec.acc = v3d.scale(sec.vel, -decel / speed, true);
			float tStop = sec.t + speed / decel;
			run.stop = tStop;
			addSection(run, tStop, position(run, tStop), new v3d(0, 0, 0), null);
		}

		public static void stopAtEnd(cRun run, float decel)
		{
			// The last section runs at constant velocity to the run's end; it now brakes at decel so
			// that it comes to rest on the end point.
			cRunSection sec = run.sections[run.numSections - 1];
			v3d v = vel(run, run.stop);
			float speed = v3d.length(v);
			if (speed <= 0)
				return;
			v3d end = position(run, run.stop);
			float tb = run.stop - speed / (2 * decel);
			if (tb < sec.t)
				tb = sec.t;
			v3d posB = position(run, tb);
			float tEnd = tb + speed / decel;
			addSection(run, tb, posB, v, v3d.scale(v, -decel / speed, true));
			addSection(run, tEnd, end, new v3d(0, 0, 0), null);
			run.stop = tEnd;
		}

		public static cRun runToStop(v3d pos, v3d vel, float decel)
		{
			cRun run = new cRun(pos, vel, 0, null);
			slowToStop(run, decel);
			return run;
		}

		public static void checkNaN(cRun run)
		{
			// A run spoilt by a maths error (NaN) is dropped: the player stands where it starts
			// and its stop is 0, which the callers take as no run (cTeam.formationToBallPos).
			bool nan = float.IsNaN(run.stop);
			foreach (cRunSection sec in run.sections)
				nan |= float.IsNaN(sec.t) || float.IsNaN(sec.pos.vx) || float.IsNaN(sec.pos.vy) || float.IsNaN(sec.vel.vx) || float.IsNaN(sec.vel.vy) || float.IsNaN(sec.acc.vx) || float.IsNaN(sec.acc.vy);
			if (!nan)
				return;
			v3d start = run.sections[0].pos;
			if (float.IsNaN(start.vx) || float.IsNaN(start.vy))
				start = new v3d(0, 0, 0);
			run.sections = new List<cRunSection> { new cRunSection(0, v3d.clone(start), new v3d(0, 0, 0), new v3d(0, 0, 0)) };
			run.numSections = 1;
			run.stop = 0;
		}

		public static bool pointInsideAABB(v3d p, v2d[] box)
		{
			return p.vx >= box[0].x && p.vx <= box[1].x && p.vy >= box[0].y && p.vy <= box[1].y;
		}

		public static bool lineSegVAABB(v3d s, v3d e, v2d[] box)
		{
			// Slab test of the segment s-e against the box in x and y.
			float t0 = 0, t1 = 1;
			float[] p0 = { s.vx, s.vy };
			float[] d = { e.vx - s.vx, e.vy - s.vy };
			// A segment that only touches the box's edge or a corner does not cross it.
			float eps = 1e-3f;
			float[] lo = { box[0].x + eps, box[0].y + eps };
			float[] hi = { box[1].x - eps, box[1].y - eps };
			for (int i = 0; i < 2; i++)
			{
				if (Math.Abs(d[i]) < 1e-6f)
				{
					if (p0[i] < lo[i] || p0[i] > hi[i])
						return false;
				}
				else
				{
					float a = (lo[i] - p0[i]) / d[i];
					float b = (hi[i] - p0[i]) / d[i];
					if (a > b) { float tmp = a; a = b; b = tmp; }
					t0 = Math.Max(t0, a);
					t1 = Math.Min(t1, b);
					if (t0 > t1)
						return false;
				}
			}
			return true;
		}

		public static v3d projectPointOutOfAABB(v3d p, v2d[] box)
		{
			// A point inside the box is moved out through the nearest side.
			v3d ret = v3d.clone(p);
			if (!pointInsideAABB(p, box))
				return ret;
			float dl = p.vx - box[0].x, dr = box[1].x - p.vx, db = p.vy - box[0].y, dt = box[1].y - p.vy;
			float m = Math.Min(Math.Min(dl, dr), Math.Min(db, dt));
			if (m == dl) ret.vx = box[0].x;
			else if (m == dr) ret.vx = box[1].x;
			else if (m == db) ret.vy = box[0].y;
			else ret.vy = box[1].y;
			return ret;
		}

		public static float getAABBSide(v3d s, v3d e, v2d[] box)
		{
			// Which way round the box to go: the sign of the box centre's side of the line s-e
			// (+1 keeps the centre on the left, so the path passes on the right, -1 the other way).
			float cx = (box[0].x + box[1].x) / 2, cy = (box[0].y + box[1].y) / 2;
			float cross = (e.vx - s.vx) * (cy - s.vy) - (e.vy - s.vy) * (cx - s.vx);
			return cross >= 0 ? 1f : -1f;
		}

		public static v2d getAABBEdge(v3d s, v3d e, v2d[] box, float side)
		{
			// The box corner to head for next from s on the given side: of the corners on that
			// side of the line s-e, the one most in the direction of e that is not s itself.
			v2d[] corners = { new v2d(box[0].x, box[0].y), new v2d(box[1].x, box[0].y), new v2d(box[1].x, box[1].y), new v2d(box[0].x, box[1].y) };
			float dx = e.vx - s.vx, dy = e.vy - s.vy;
			v2d best = null;
			float bestScore = float.MinValue;
			foreach (v2d c in corners)
			{
				if (Math.Abs(c.x - s.vx) < 1e-4f && Math.Abs(c.y - s.vy) < 1e-4f)
					continue;
				float cross = dx * (c.y - s.vy) - dy * (c.x - s.vx);
				if (cross * side > 0)
					continue;
				float score = dx * (c.x - s.vx) + dy * (c.y - s.vy);
				if (score > bestScore)
				{
					bestScore = score;
					best = c;
				}
			}
			return best ?? new v2d(e.vx, e.vy);
		}
	}
}
