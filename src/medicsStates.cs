/*
 * Integer codes for the medics' state: idle or assessing.
 */
using UnityEngine;


namespace cyberio {
	public class medicsStates {

	public const int NONE = 0;
	public const int ASSESS = 1;

}

}
