using System.Collections.Generic;

namespace cyberio
{
	/// <summary>
	/// Fixed settings of a match: pitch dimensions, kick strengths, squad sizes, movement speeds
	/// ("walk", "jog", "sprint") and AI tuning values (aiDefines, read by key).
	/// </summary>
	public class cMatchSetup
	{
		// Shot tuning in metres: the highest ball kicked or volleyed (above it, headed), the
		// reach of tap-ins and placed shots, the largest aim errors, the tap-in margins by the
		// posts, and the shooting range (cPlayer.inShootingRange): how far out and wide a shot
		// or header is tried, and how wide near the goal line.
		public static Dictionary<string, float> aiDefines = new Dictionary<string, float>()
		{
			{ "maxHeightKick", 0.6f },
			{ "maxHeightVolley", 1.4f },
			{ "maxDistTapIn", 6f },
			{ "maxDistPlaced", 20f },
			{ "maxShotErrH", 2f },
			{ "maxShotErrV", 1f },
			{ "maxHeadedShotErrV", 1.5f },
			{ "inPostAimTapIn", 0.5f },
			{ "outPostTapIn", 1f },
			{ "narrowShotDist", 6f },
			{ "narrowShotAllowedWidth", 12f },
			{ "neverShootNarrowDist", 2f },
			{ "maxShotDist", 30f },
			{ "maxShotWidth", 25f },
			{ "maxHeaderDist", 14f },
			{ "maxHeaderWidth", 12f }
		};
		// Running speeds in m/s.
		public static Dictionary<string, float> movements = new Dictionary<string, float>()
		{
			{ "walk", 1.5f },
			{ "jog", 4f },
			{ "sprint", 8f }
		};

		public cDimensions dimensions;
		public cKick kick;
		public cPlayerSetup playerSetup;

		public cMatchSetup()
		{
			// Regulation sizes in metres: goal 7.32 x 2.44 (cSoccerEngine.goalY, goalZ), penalty
			// area 16.5 deep and 40.32 wide, spot 11 m out, wall 9.15 m off; the tunnel is at
			// halfway beyond the near touchline, by the benches (cSoccerEngine.createPlaces).
			dimensions = new cDimensions();
			dimensions.goal = new v3d(cSoccerEngine.goalDepth, cSoccerEngine.goalY, cSoccerEngine.goalZ);
			dimensions.penaltyarea = new v2d(16.5f, 40.32f);
			dimensions.penaltyspot = 11f;
			dimensions.wall = 9.15f;
			dimensions.tunnel = new v3d(0, -cSoccerEngine.pitchHalfWidth - 8, 0);
			// Ball speeds in m/s of a placed pass, a driven ball, a struck shot and a header.
			kick = new cKick();
			kick.place = new cRange(8f, 22f);
			kick.drive = new cRange(15f, 28f);
			kick.strike = new cRange(18f, 32f);
			kick.head = new cRange(6f, 14f);
			// A side's starting eleven and its bench (SeController reads players 1..NUM_PLAYERS).
			playerSetup = new cPlayerSetup();
			playerSetup.starting = 11;
			playerSetup.subs = Game.isInternational ? 12 : 7;
		}

		/// <summary>
		/// Sizes in metres: goal (y width, z height, as cSoccerEngine.goalY and goalZ), penalty
		/// area (x depth, y width), penalty spot distance from the goal line, wall distance at free
		/// kicks, and the tunnel position.
		/// </summary>
		public class cDimensions
		{
			public v3d goal;
			public v2d penaltyarea;
			public float penaltyspot;
			public float wall;
			public v3d tunnel;
		}

		/// <summary>
		/// Speed ranges of the kinds of kick.
		/// </summary>
		public class cKick
		{
			public cRange place;
			public cRange drive;
			public cRange strike;
			public cRange head;
		}

		/// <summary>
		/// Players a side: starting line-up and substitutes.
		/// </summary>
		public class cPlayerSetup
		{
			public int starting;
			public int subs;
		}
	}
}
