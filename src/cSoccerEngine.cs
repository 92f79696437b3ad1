using System.Collections.Generic;

namespace cyberio
{
	/// <summary>
	///  Soccer Model 19 soccer engine
	///  </summary>
	public class cSoccerEngine
	{
		// POINTERS
		public SeController	seController;		// Pointer to seController (when it is running the SE integration)
		
		/// <summary>
		/// The half values must stay equal to half the length and width. isOnPitch uses these
		/// constants, while createPlaces halves the full values itself.
		/// </summary>
		public const float	pitchLength = 104;
		public const float	pitchWidth = 78;
		public const float	pitchHalfLength = 52;
		public const float	pitchHalfWidth = 39;
		public const float  goalDepth = 1.8f;
		/// <summary>
		/// Goal width and height in metres (7.32 × 2.44, the regulation size).
		/// </summary>
		public const float	goalY = 7.32f;
		public const float	goalZ = 2.44f;
		/// <summary>
		/// x of the goal line, times goalDirection for the goal a team attacks.
		/// </summary>
		public const float	GOAL_X = pitchHalfLength;
		public const float	gravity = meConst.BALL_GRAVITY;

		//  PROPERTIES
		public cPlaces	 places = new cPlaces();
		public cMatch	 match;
		public cMatchStats	matchStats;
		public cReferee		referee;
		public cMatchSetup	matchSetup;
		public cInjuries	injuries;
		public cMovement	movement;
		public cRand	rand;

		//***************************************************
		// CONSTRUCTOR
		//***************************************************
		// Called when we load a match sim in the SE.

		public cSoccerEngine(int seed, SeController seController)
		{
			// Store a link with the SE
			this.seController = seController;

			// Load the random number seed
			rand = new cRand( seed );
			// Create a match setup class - to store the dimensions of the pitch etc
			matchSetup = new cMatchSetup();
			
			matchStats = new cMatchStats();

			// Create the movement class - this stores the player name text & graphics
			movement = new cMovement(this);
			
			injuries = new cInjuries();
			// injuries needs its engine link set straight after creation.
			injuries.soccerEngine = this;

			match = new cMatch();

			// createPlaces reads matchSetup.dimensions, so matchSetup must exist first. match.init
			// runs last, after places are built.
			createPlaces();

			match.init( matchSetup, this );

		}

		public string otherTeam( string homeAway)
		{
			// Anything other than "home", null included, maps to "home".
			if ( homeAway == "home" )
				return "away";
			return "home";
		}

		public bool inPenaltyArea(v3d pos, int goalDirection)
		{
			// The position is mapped by goalDirection, so only the area at positive x is tested.
			// Points on the edges count as outside.
			cRect pArea = places.penaltyArea[1];

			v3d pPos = v3d.pitchPos( goalDirection, pos, true);

			bool ret = false;
			if (pPos.vx < pArea.bottomRight.vx && pPos.vx > pArea.topLeft.vx && pPos.vy < pArea.bottomRight.vy && pPos.vy > pArea.topLeft.vy)
			{
				ret = true;
			}
			return ret;
			
		}

		public bool isOnPitch(v3d pos, float delta = 0)
		{
			// delta shrinks every side. For example, delta 2 accepts |x| < 50 and |y| < 37. Points
			// on the lines themselves are off the pitch.
			return (pos.vx > -(pitchHalfLength - delta) && pos.vy > -(pitchHalfWidth - delta) && pos.vx < pitchHalfLength - delta && pos.vy < pitchHalfWidth - delta);
		}

		public void createPlaces()
		{
			//internal pitch dimensions
			float l = pitchLength;
			float w = pitchWidth;
			
			cMatchSetup.cDimensions cDims = matchSetup.dimensions;

			//let's make it a bit quicker
			float l2 =  l/2;
			float w2 = w/2;

			places.topCorner = new v3d[]{new v3d(-l2,-w2, 0), new v3d(l2,-w2, 0)};
			places.bottomCorner = new v3d[]{new v3d(-l2,w2, 0), new v3d(l2,w2, 0)};
			places.corner = new v3d(l2,w2, 0);
			places.goal = new v3d[]{new v3d(-l2, 0, 0), new v3d(l2, 0, 0)};
			places.penaltySpot = new v3d[]{new v3d(cDims.penaltyspot-l2, 0, 0), new v3d(l2 - cDims.penaltyspot, 0, 0)};
			places.penaltyTargetDefault = new v3d[]{new v3d(-l2 - cDims.goal.vz/2, 0, 0), new v3d(l2 + cDims.goal.vz/2, 0,0)};
			// Each rect's bottomRight must hold the larger x and y, because inPenaltyArea tests
			// strictly between bottomRight and topLeft.
			places.penaltyArea = new cRect[]{new cRect(new v3d(cDims.penaltyarea.x-l2, cDims.penaltyarea.y/2, 0), new v3d(-l2, -cDims.penaltyarea.y/2, 0)), new cRect(new v3d(l2, cDims.penaltyarea.y/2, 0), new v3d(l2 - cDims.penaltyarea.x, -cDims.penaltyarea.y/2, 0))};
			places.frontPost = new v3d[]{new v3d( -l2, -cDims.goal.vy/2, 0), new v3d( l2, -cDims.goal.vy/2, 0)};
			places.backPost = new v3d[]{new v3d( -l2,  cDims.goal.vy/2, 0), new v3d( l2,  cDims.goal.vy/2, 0)};
			places.tunnel = cDims.tunnel;
			places.subEntrance = new v3d[]{new v3d( 0, -w2, 0), new v3d( 0, -w2, 0)};
			// Benches sit 7 m either side of halfway, 5 m beyond the touchline.
			places.bench = new v3d[]{new v3d( -7, -w2-5, 0), new v3d( 7, -w2-5, 0)};

		}
		
		//similarity factor per skill (1.5 = averageish)
		//skills managed by tweaks: marking, positioning, pace, acceleration, shotstopping, sliding	
		//shotPower, finishing, longShots, placedShots, heading, dribbling, control, flair, tackling, aerialAbility, creativity, penalties, savingPenalties
		public static Dictionary<string, float> skillSkews = new Dictionary<string, float>(){
			{"aerialAbility", 1.5f},
			{"aggression", 1.5f},
			{"composure", 1.5f},
			{"concentration", 1.5f},
			{"control", 1.5f},
			{"corners", 1.5f},
			{"creativity", 1.5f},
			{"crossing", 1.5f},
			{"dribbling", 1.5f},
			{"finishing", 1.5f},
			{"flair", 1.5f},
			{"freekicks", 1.5f},
			{"leadership", 1.5f},
			{"longPassing", 1.5f},
			{"longshots", 1.5f},
			{"marking", 1.5f},
			{"movement", 1.5f},
			{"pace", 1.5f},
			{"passing", 1.5f},
			{"penalties", 1.5f},
			{"positioning", 1.5f},
			{"stamina", 1.5f},
			{"strength", 1.5f},
			{"tackling", 1.5f},
			{"workrate", 1.5f},
			{"commandOfArea", 1.5f},
			{"distribution", 1.5f},
			{"handling", 1.5f},
			{"oneOnOnes", 1.5f},
			{"savingPenalties", 1.5f},
			{"shotStopping", 1.5f}
		};

		/**
		 * Enums
		 */
		
		//ACTIONS
		public enum actions
		{
			/// <summary>
			/// Numbering starts at 1. Keep existing values when adding actions.
			/// </summary>
			PASS = 1,
			DRIBBLE = 2,
			TACKLE = 3,
			INTERCEPT = 4,
			INTERCEPT_DRIBBLE = 5,
			SHOOT = 6,
			NONE = 7,
			CONTROL = 8,
			FOUL = 9,
			FAILED_TACKLE = 10,
			LONG_BALL = 11,
			HOLD_BALL = 12,
			WAIT_BALL = 13,
			CATCH_BALL = 14,
			SPACE_BALL = 15,
			STANDOFF = 16,
			CROSS = 17,
			OFFSIDE = 18,
			OWN_GOAL = 19
		}
		
		public enum celebTypes {
			DEFAULT = 0,
			POOL = 1,
			CONGA = 2,
			BEHINDGOAL = 3,
			BABY = 4
		};
	

	
		public enum formAddonTypes
		{
			/// <summary>
			/// checkForFoul casts these to int, so the existing numbers must not change.
			/// </summary>
			GOAL = 1,
			YELLOW_CARD = 2,
			OWN_GOAL = 3,
			RED_CARD = 4,
			LOSING = 5
		}
		
		public enum formPlayerTypes
		{
			keeper = 1,
			defender = 2,
			midfield = 3,
			forward = 4
		}
		
		
	
		public enum goalTypes
		{
			OPEN_PLAY = 1,
			PENALTY = 2,
			/// <summary>
			/// OWN_GOAL is 300, set apart from the other goal types.
			/// </summary>
			OWN_GOAL = 300
		}
		
	
	

		public enum kickPlacements
		{
			TO_FEET = 1,
			FRONT_GOAL = 2,
			FRONT_GOALLINE = 3,
			FRONT_DIRECTION = 4,
			FRONT_POINT = 5,
			SHOT = 6
		}
	
		public enum runTypes
		{
			SPEED = 1,
			TIME = 2
		}
		
		public enum saveMethods {
			NULL = 0,
			NO_REACT = 1,					// Keeper does not react to a shot
			EASY_MOVE_TO_POSITION = 2,		// Keeper moves to the save position
			DIVE = 3,						// Keeper dives to the save position
			RUN_AND_DIVE = 4,				// Keeper run about before diving to save position
			NO_REACT_BODY = 5				// Keeper does not react and gets struck by the shot
		};
		
		public enum shotAimHeight {
			LOW = 0,
			MIDDLE = 1,
			HIGH = 2
		};
		public enum shotAimWidth {
			LEFT = 0,
			MIDDLE = 1,
			RIGHT = 2
		};
		
		public enum shotTypes {
			NULL = 0,
			KICK = 1,
			PLACED = 2,
			DRIVE = 3,
			HEADER = 4,
			CHIP = 5,
			VOLLEY = 6,
			FLYING_VOLLEY = 7,
			OVERHEAD_KICK = 8,
			BACKHEEL = 9,
			DIVING_HEADER = 10,
			NONE = 11
		};


		public enum specialShotTypes {
			NULL = 0,
			OPEN_PLAY = 1,
			FREE_KICK = 2,
			PEN = 3,
			CORNER = 4
		};

	}
}
