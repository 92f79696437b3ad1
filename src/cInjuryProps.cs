/*
 * Plain data holder pairing a player number with two height values and a danger value.
 */
using UnityEngine;

namespace cyberio
{
	public class cInjuryProps {
		public int playerNum;
		public float playerHeight;
		public float height;
		public float danger;
	};
}
