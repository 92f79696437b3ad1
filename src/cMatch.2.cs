using System;
using System.Collections.Generic;

namespace cyberio
{
	/// <summary>
	/// The match state machine: the ball, both teams, referee and physio, the current, previous and
	/// next engine state (engineStates codes) with their info, who is on the ball, statistics,
	/// tactics and the debug counters. (cMatch.cs holds the small classes beside it.)
	/// </summary>
	public class cMatch
	{
		public static cMatch instance;

		public const int SHOT_INFO_OFF_TARGET = 1;	// engineStateInfo["shotInfo"] of a shot off target

		public SeController seController;
		public SeFixtureInfo.SeFixtureInfoData fixtureInfo;
		public cBall ball;
		public Dictionary<string, cTeam> teams;
		public cGoal[] goals;							// [0] the goal at negative x, [1] at positive x
		public cReferee referee;
		public cPhysio physio;
		public cMatchStats matchStats;
		public cCommentary commentary;

		public float time;
		public float timeTaken;
		public float prevStateTime;

		public int engineState;
		public Dictionary<string, object> engineStateInfo;
		public int prevEngineState;
		public Dictionary<string, object> prevEngineStateInfo;
		public int nextEngineState;
		public Dictionary<string, object> nextEngineStateInfo;

		public string teamInPlay;
		public int playerOnBall;
		public string prevTeamInPlay;
		public int prevPlayerOnBall;
		public string nextTeamInPlay;
		public int nextPlayerOnBall;
		public int action;
		public int prevAction;
		public v3d prevBallPos;

		public int afterGoalmouthDeadball;				// end of the goal-mouth restart (+1/-1), 0 for none
		public bool afterDirectFreekick;
		public int freeKickSidekick;

		public string tacticsChangeSuggested;			// the side asked to change tactics
		public bool forceSub;
		public bool rollback;

		public string debugAction;
		public bool debugSpot;
		public string debugSpotHomeAway;
		public List<string> debugPrint = new List<string>();
		// Debug counters, [0] home and [1] away.
		public int[] debugPens = new int[2];
		public int[] debugPensOT = new int[2];
		public int[] debugOwnGoals = new int[2];
		public int[] debugThrows = new int[2];
		public int[] debugCatches = new int[2];
		public int[] debugSaves = new int[2];
		public int[] debugPost = new int[2];
		public int[] debugCepts = new int[2];

		/// <summary>
		/// Codes used beside the engineStates codes: states named by an older scheme, and the
		/// outcomes of a tackle (cReferee.checkForFoul).
		/// </summary>
		public static class enums
		{
			public static class engineState
			{
				public const int PLAY = 701;
				public const int TAKE_FREEKICK = 702;
				public const int TAKE_DROP = 703;
				public const int TAKE_CORNER = 704;
				public const int TAKE_GOALKICK = 705;
				public const int TAKE_PC = 706;
				public const int CLEAR_PENALTY = 707;
				public const int FREEKICK_ADVANCE = 708;
				public const int GOAL_CELEB = 709;
				public const int PC_CELEB = 710;
				public const int CORNER_CELEB = 711;
				public const int FREEKICK_CELEB = 712;
				public const int DIVE_CELEB = 713;
				public const int HEADER_CELEB = 714;
				public const int PENALTY_CELEB = 715;
				public const int OWNGOAL_CELEB = 716;
			}

			public static class tackleOutcome
			{
				public const int FOUL = 1;
				public const int YC = 2;
				public const int YC_RC = 3;
				public const int RC = 4;
			}
		}

		public void init(cMatchSetup matchSetup, cSoccerEngine soccerEngine)
		{
			throw new NotImplementedException();
		}

		public void setController(SeController seController)
		{
			throw new NotImplementedException();
		}

		public void print(string text)
		{
			throw new NotImplementedException();
		}

		public double simTimeToMatchTime(float simTime)
		{
			throw new NotImplementedException();
		}

		public bool isSubState(int state)
		{
			throw new NotImplementedException();
		}

		public void AddPlayerAnimation(cPlayerAnimation animation)
		{
			throw new NotImplementedException();
		}

		public void AddPlayerAnimation(cPlayer player, PlayerAnimation animation, float time)
		{
			throw new NotImplementedException();
		}

		public void adjustRunSpeeds(float timeTaken)
		{
			throw new NotImplementedException();
		}

		public v3d clampToPitch(v3d pos, float delta = 0f)
		{
			throw new NotImplementedException();
		}

		public v3d clampInsideWalls(v3d pos)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Names the pitch quarter of pos, such as "topRight" or "bottomLeft".
		/// </summary>
		public string getCorner(v3d pos)
		{
			throw new NotImplementedException();
		}

		public cTactics getTeamTactics(string homeAway, bool latest = false)
		{
			throw new NotImplementedException();
		}

		public void setTeamTactics(cTactics tactics, string homeAway)
		{
			throw new NotImplementedException();
		}

		public void clearPendingTactics(string homeAway)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// The side asked to change tactics, or an empty string.
		/// </summary>
		public string isTacticsChangeSuggested()
		{
			throw new NotImplementedException();
		}

		public void clearSuggestedTacticsChange()
		{
			throw new NotImplementedException();
		}

		public void loadStateFromDebugHistory(float time)
		{
			throw new NotImplementedException();
		}

		public void chopDebugHistory(float time)
		{
			throw new NotImplementedException();
		}

		public void debugBack(float seconds)
		{
			throw new NotImplementedException();
		}

		public void saveStatetoDisc()
		{
			throw new NotImplementedException();
		}

		public void loadStateFromDisc()
		{
			throw new NotImplementedException();
		}

		public void deleteLoadFile()
		{
			throw new NotImplementedException();
		}
	}
}
