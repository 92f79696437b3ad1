/*
 * Names the match engine's states as integer codes, grouped by numeric range, and maps a code back
 * to its constant name by reflection.
 */
using UnityEngine;
using System.Reflection;

namespace cyberio {
	public class engineStates {

	/// <summary>
	/// Codes up to 16 are in-play events; 52 to 57 mark the ends of periods.
	/// </summary>
	public const int PLAYER_IN_CONTROL = 1;
	public const int GOAL = 2;
	public const int HITTING_POST = 3;
	public const int FOUL = 5;
	public const int KICK_OFF = 6;
	public const int THROW_IN = 7;
	public const int GOAL_KICK = 8;
	public const int CORNER = 9;
	public const int FREE_KICK = 10;
	public const int PENALTY = 11;
	public const int KEEPER_KICK = 12;
	public const int INTERCEPT = 13;
	public const int FREE_BALL = 15;
	public const int SLIDING_TACKLE = 16;
	public const int MATCH_END = 52;
	public const int FIRST_HALF_END = 53;
	public const int SECOND_HALF_END = 54;
	public const int ET_FIRST_HALF_END = 55;
	public const int ET_SECOND_HALF_END = 56;
	public const int PENALTIES_END = 57;
	/// <summary>
	/// 60 to 74 are pause, run-up, run-down and back-up steps of set pieces.
	/// </summary>
	public const int KEEPER_KICK_PAUSE = 60;
	public const int KEEPER_KICK_RUN_UP = 61;
	public const int KEEPER_MAKING_SAVE = 62;
	public const int PENALTY_RUN_DOWN = 63;
	public const int PENALTY_RUN_UP = 64;
	public const int FREE_KICK_RUN_UP = 65;
	public const int FREE_KICK_PREPARE = 66;
	public const int FREE_KICK_RUN_DOWN = 67;
	public const int GOAL_KICK_BACK_UP = 68;
	public const int GOAL_KICK_RUN_DOWN = 69;
	public const int GOAL_KICK_RUN_UP = 70;
	public const int KEEPER_KICK_RUN_DOWN = 71;
	public const int CORNER_RUN_DOWN = 72;
	public const int CORNER_BACK_UP = 73;
	public const int KEEPER_KICK_RUN_UP_RELEASE = 74;
	/// <summary>
	/// 100 to 112 cover out-of-play handling and the preparation and ball-return steps of restarts.
	/// </summary>
	public const int OUT_OF_PLAY = 100;
	public const int KICK_OFF_PREPARE = 101;
	public const int THROW_IN_PREPARE = 102;
	public const int GOAL_KICK_PREPARE = 103;
	public const int CORNER_PREPARE = 104;
	public const int PENALTY_PREPARE = 106;
	public const int THROW_IN_RETRIEVE = 107;
	public const int GOAL_KICK_RETURN = 108;
	public const int CORNER_MOVE_TO_FLAG = 110;
	public const int PENALTY_BALL_RETURN = 112;
	/// <summary>
	/// 200 to 252 cover celebrations, half and match departures, breaks and the kickoff lineup.
	/// </summary>
	public const int GOAL_CELEBRATION = 200;
	public const int END_GOAL_CELEBRATION = 201;
	public const int CORNER_RUN_UP = 204;
	public const int FREE_KICK_PLAYER_SELECT = 205;
	public const int FREE_KICK_BALL_RETURN = 206;
	public const int MATCH_END_DEPART = 210;
	public const int HALF_END_DEPART = 211;
	public const int HALF_END_DEPART_END = 212;
	public const int FIRST_HALF_DEPART = 213;
	public const int SECOND_HALF_DEPART = 214;
	public const int ET_FIRST_HALF_DEPART = 215;
	public const int ET_SECOND_HALF_DEPART = 216;
	public const int PENALTIES_DEPART = 217;
	public const int HALF_TIME = 218;
	public const int PRE_ET = 219;
	public const int ET_HALF_TIME = 220;
	public const int PRE_PENALTIES = 221;
	public const int KICKOFF_RETURN = 224;
	public const int KICKOFF_LINEUP_START = 250;
	public const int KICKOFF_LINEUP_PAUSE = 251;
	public const int KICKOFF_LINEUP_END = 252;
	/// <summary>
	/// 300s are card and tackle decisions, 400s injury handling, 500s tactics, substitutions and
	/// swaps, and 600s the shootout sequence.
	/// </summary>
	public const int YELLOW_CARD = 301;
	public const int RED_CARD = 302;
	public const int SENDING_OFF = 303;
	public const int TACKLE = 304;
	public const int CARD_DECISION = 305;
	public const int NO_CARD = 306;
	public const int SECOND_YELLOW_CARD = 307;
	public const int INJURY_ASSESS = 401;
	public const int INJURY_PHYSIO_RUN_ON = 402;
	public const int INJURY_PHYSIO_ASSESS = 403;
	public const int INJURY_MEDICS_ASSESS = 404;
	public const int INJURY_NO_WITHDRAWAL = 405;
	public const int INJURY_WITHDRAWAL = 406;
	public const int INJURY_TEMP_WITHDRAWAL = 407;
	public const int INJURY = 408;
	public const int TACTICS_START = 500;
	public const int TACTICS_PREPARE = 501;
	public const int TACTICS_FAIL = 502;
	public const int TACTICS_END = 503;
	public const int SUB_START = 504;
	public const int SUB_END = 505;
	public const int SWAP_START = 506;
	public const int SWAP_END = 507;
	public const int INST_START = 508;
	public const int INST_END = 509;
	public const int SHOOTOUT_PREPARE = 600;
	public const int SHOOTOUT_BALL_RETURN = 601;
	public const int SHOOTOUT_RUN_DOWN = 602;
	public const int SHOOTOUT_RUN_UP = 603;
	public const int SHOOTOUT_PENALTY = 604;
	public const int SHOOTOUT_IN_PLAY = 605;
	public const int SHOOTOUT_LOOP = 606;
	public const int SHOOTOUT_CELEBRATE = 607;

	/// <summary>
	/// Scans every public field of engineStates, constants included, and returns the name of the
	/// first whose value equals code, or an empty string when none does; all values here are
	/// distinct, so at most one can match. Each call repeats the full reflection scan.
	/// </summary>
	public static string GetConstantName(int code)
			{
				 foreach (FieldInfo constant in typeof(engineStates).GetFields()) {
					if ((int)constant.GetValue(null) == code) {
							 return constant.Name.ToString();
					
					 }
				   }
					return string.Empty;
					   
			}


}

}
