using UnityEngine;

namespace cyberio
{
	/// <summary>
	/// A player is identified by team name and shirt slot together, since playerNum alone repeats
	/// across teams.
	/// </summary>
	public class cPlayerID {
		public int playerNum;
		public string team;

		public cPlayerID(int playerNum, string team) {
			this.playerNum = playerNum;
			this.team = team;
		} //constructor
	};

	/// <summary>
	/// Per-player snapshot of the match state, saved and restored alongside the engine state.
	/// </summary>
	public class cPlayerState {
		public int playerNum;					
		public int teamPos;				
		public cRun run;					//object representing current direction and speed
		public float deadTime;				//how long the player has been injured for
		public float freshness;				//how much stamina left
		public float startTime;				//what time the player came onto the pitch
		public float formSuccess;			//used to work out realistic percentage success
		public float formTries;
		public float formAddons;
		public float workDone;				
		public int blockerNum;
		public int debugMarkee;
		public int debugMarkSort;
		public float paceScale;				//how far to deviate his position from the default
		public float paceTime;
		public bool standingOff;
	};
}
