using System.Collections.Generic;

namespace cyberio
{
	/// <summary>
	/// Fixed settings of a match: pitch dimensions, kick strengths, squad sizes, movement speeds
	/// ("walk", "jog", "sprint") and AI tuning values (aiDefines, read by key).
	/// </summary>
	public class cMatchSetup
	{
		public static Dictionary<string, float> aiDefines;
		public static Dictionary<string, float> movements;

		public cDimensions dimensions;
		public cKick kick;
		public cPlayerSetup playerSetup;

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
