using UnityEngine;
using System.Collections.Generic;

namespace cyberio
{
	/// <summary>
	/// One play outcome at time t, with the engine state and its info dictionary in force at that
	/// moment.
	/// </summary>
	public class cPlayResult {			//used when deciding which player is fouled if members of both teams are involved
		public float t;
		public int engineState;
		public Dictionary<string, object> engineStateInfo;											
		public string teamInPlay;									//the team of the player on the ball
		public int action;												//the player's action eg bicyle kick
		public int playerOnBall;
		public bool backpass;

		// Action codes of the decision options (cSoccerEngine.actions, as selectAction dispatches them).
		public const int passTo = (int)cSoccerEngine.actions.PASS;
		public const int crossToPos = (int)cSoccerEngine.actions.LONG_BALL;
		public const int crossOppGoal = (int)cSoccerEngine.actions.CROSS;	// subAction: longBall's result counts as a cross
		public const int spaceBall = (int)cSoccerEngine.actions.SPACE_BALL;
		public const int clean = (int)cSoccerEngine.actions.HOLD_BALL;
		public const int autoRemoveBall = (int)cSoccerEngine.actions.STANDOFF;
		public const int catchBall = (int)cSoccerEngine.actions.CATCH_BALL;
	};

	/// <summary>
	/// index0 and index1 go with player0 and player1; idxList holds indices that belong with
	/// ballPoints.
	/// </summary>
	public class cInterceptPointGenResult {
		// used during ball trajectory prediction and interception. Packages up all the components
		// which determine what actually happens when a ball meets a player
		public cPlayer player0;
		public cPlayer player1;
		public int index0;
		public int index1;
		public List<int> idxList;
		public v3d[] ballPoints;
		public cCollisionInfo collInfo;
	};

	/// <summary>
	/// hit tells whether the ball path met the player; ballPoints and idxList are stored as given,
	/// not copied.
	/// </summary>
	public class cInterceptPointGenSingleResult {
		public bool hit;
		public v3d[] ballPoints;
		public List<int> idxList;
		public cInterceptPointGenSingleResult(bool hit, v3d[] ballPoints, List<int> idxList) {
			this.hit = hit;
			this.ballPoints = ballPoints;
			this.idxList = idxList;
		}
	};
}
