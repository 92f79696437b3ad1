/*
 * Integer codes for the physio's state: idle or assessing.
 */
using UnityEngine;


namespace cyberio {
	public class physioStates {

	public const int NONE = 0;
	public const int ASSESS = 1;
	


}

}
