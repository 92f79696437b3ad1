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
			throw new NotImplementedException();
		}

		public v3d vel(float t)
		{
			return vel(this, t);
		}

		public static v3d vel(cRun run, float t)
		{
			throw new NotImplementedException();
		}

		public static v3d velocity(cRun run, float t, bool makeNew = false)
		{
			throw new NotImplementedException();
		}

		public static v3d position(cRun run, float t)
		{
			throw new NotImplementedException();
		}

		public static cRun copy(cRun run, cRun oldRun = null)
		{
			throw new NotImplementedException();
		}

		public static void addSection(cRun run, float t, v3d pos, v3d vel, v3d acc = null)
		{
			throw new NotImplementedException();
		}

		public static bool chop(cRun run, float t)
		{
			throw new NotImplementedException();
		}

		public static void chopEnd(cRun run, float t)
		{
			throw new NotImplementedException();
		}

		public static void scale(cRun run, float factor)
		{
			throw new NotImplementedException();
		}

		public static void slowToStop(cRun run, float decel)
		{
			throw new NotImplementedException();
		}

		public static void stopAtEnd(cRun run, float decel)
		{
			throw new NotImplementedException();
		}

		public static cRun runToStop(v3d pos, v3d vel, float decel)
		{
			throw new NotImplementedException();
		}

		public static void checkNaN(cRun run)
		{
			throw new NotImplementedException();
		}

		public static bool pointInsideAABB(v3d p, v2d[] box)
		{
			return p.vx >= box[0].x && p.vx <= box[1].x && p.vy >= box[0].y && p.vy <= box[1].y;
		}

		public static bool lineSegVAABB(v3d s, v3d e, v2d[] box)
		{
			throw new NotImplementedException();
		}

		public static v3d projectPointOutOfAABB(v3d p, v2d[] box)
		{
			throw new NotImplementedException();
		}

		public static float getAABBSide(v3d s, v3d e, v2d[] box)
		{
			throw new NotImplementedException();
		}

		public static v2d getAABBEdge(v3d s, v3d e, v2d[] box, float side)
		{
			throw new NotImplementedException();
		}
	}
}
