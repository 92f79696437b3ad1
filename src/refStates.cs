/*
 * Integer codes for the referee's state, from idle through assessment and decision to warnings,
 * each card kind and the post-card step.
 */
using UnityEngine;


namespace cyberio {
	public class refStates {

	public const int NONE = 0;
	public const int ASSESS = 1;
	public const int DECISION = 2;
	public const int WARNING = 3;
	public const int YELLOW_CARD = 4;
	public const int SECOND_YELLOW_CARD = 5;
	public const int RED_CARD = 6;
	public const int AFTER_CARD = 7;
}

}
