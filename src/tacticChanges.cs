/*
 * Tactic change kinds as distinct powers of ten, so a sum of different kinds keeps each in its own
 * decimal digit, as in 1 + 1000 = 1001.
 */
using UnityEngine;


namespace cyberio {
	public class tacticChanges {
	public const int CONST_TACTIC_CHANGE_NONE = 0;
	public const int CONST_TACTIC_CHANGE_DEFENSIVE = 1;
	public const int CONST_TACTIC_CHANGE_ATTACKING = 10;
	public const int CONST_TACTIC_CHANGE_SWAPPLAYER = 100;
	public const int CONST_TACTIC_CHANGE_SUB = 1000;
	public const int CONST_TACTIC_CHANGE_HUMAN_INITIATED = 10000;
	}

}
