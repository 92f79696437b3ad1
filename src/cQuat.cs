/*
 * Scales a quaternion to unit length; a length at or below Epsilon, or 10 and above, yields the
 * identity instead.
 */
using UnityEngine;
namespace cyberio
{
	public class cQuat
	{
		public cQuat ()
		{
		}

		public static Quaternion Normalize (Quaternion q)
		{
		  float mag = Mathf.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
		  if (mag > Mathf.Epsilon && mag < 10) {
		    q.x /= mag;
		    q.y /= mag;
		    q.z /= mag;
		    q.w /= mag;
		  }
		  else {
		    q.Set(0f, 0f, 0f, 1f);
		  }
		  return q;
		}		
	}
}
