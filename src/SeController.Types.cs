/*
 * Declares the nested data types and enums that SeController's partial files share. These are
 * integer and floating-point tallies of match events kept in two-element arrays, a pitch point
 * paired with a colour, and enumerations for perspective, result, view, control target, pitch
 * role, animation layer and stats page. The #define symbols apply only to this source file.
 */
#define FREE_CAM
#define USER_CONTROL_INDIVIDUALPLAYER
#define REAL_MOTION_CAPTURE

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;




namespace cyberio {
	public partial class SeController : MonoBehaviour {


        /// <summary>
        /// Each field is an int array of length two, so every counter has slots 0 and 1, and all
        /// slots start at zero.
        /// </summary>
        public class cDebugInfo {

            public int[] goals = new int[2];

            public int[] shot = new int[2];

            public int[] shotot = new int[2];

            
            public int[] yellows = new int[2];

            public int[] reds = new int[2];

            public int[] injuries = new int[2];

            public int[] ownGoals = new int[2];

            public int[] pens = new int[2];
            public int[] pensOT = new int[2];

            public int[] corners = new int[2];

            public int[] shootout = new int[2];
        }



        /// <summary>
        /// Tracks the same event categories as cDebugInfo plus played and deadBall, but the
        /// per-slot values are floats, so they can hold fractional amounts.
        /// </summary>
        public class cDebugStats {
            
            public int played = 0;
            public int deadBall = 0;
            public float[] throwins = new float[2];
            public float[] catches = new float[2];

            public float[] saves = new float[2];
            public float[] post = new float[2];
            public float[] cepts = new float[2];


            public float[] goals = new float[2];

            public float[] shot = new float[2];

            public float[] shotot = new float[2];

            
            public float[] yellows = new float[2];

            public float[] reds = new float[2];

            public float[] injuries = new float[2];

            public float[] ownGoals = new float[2];

            public float[] pens = new float[2];

            public float[] pensOT = new float[2];

            public float[] corners = new float[2];
            public float[] shootout = new float[2];

        }

        public class pitchDebugPoint {

            public v3d point;
            /// <summary>
            /// Defaults to yellow (red 1, green 1, blue 0); the one-argument constructor leaves
            /// this default in place.
            /// </summary>
            public Color color = new Color(1f,1f,0f);

            public pitchDebugPoint( v3d p)
            {
                point = p;
            }
            public pitchDebugPoint( v3d p, Color c)
            {
                point = p;
                color = c;
            }

        }

        private enum MatchPerspective
        {
            Overview,
            Real
        }

        public enum MatchResult
        {
            WON,
            DRAW,
            LOST
        }

		private enum MatchView
		{
			Pitch,
			Overview,
			Tactics,
			PlayerStats
		}

		public enum MatchViewType
		{
			/// <summary>
			/// The explicit values 1 and 2 mean default(MatchViewType) is 0, which matches neither
			/// member.
			/// </summary>
			View_3D = 1,
			View_2D = 2
		}

		public enum ObjectBeingControlled
		{
			PLAYER,
			SET_PIECE_TARGET
		}
        // define the players located on the pitch

		public enum PitchPlayerType
		{
			// the first 4 players are playable on the pitch
			HOME_GOALKEEPER, AWAY_GOALKEEPER,
			HOME_PLAYER, AWAY_PLAYER,
			REFEREE, PHYSIO, MEDIC
		};

		/// <summary>
		/// Values follow declaration order, BASE_LAYER 0 through READY_TO_ACT 6, so inserting a
		/// member renumbers every one after it.
		/// </summary>
		public enum PlayerAnimLayers {
			BASE_LAYER,
			UPPER_BODY,
			LOWER_BODY,
			HOLD_BALL,
			REFEREE,
			PHYSIO,
			READY_TO_ACT
		};
        private enum StatsView
        {
            Statistics,
            LiveScores,
            LiveTable,
            OtherGames
        }
	
	}
}
