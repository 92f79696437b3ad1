// Part of the Unity engine stand-in (stubs/UnityEngine): colliders, cloth and audio hold their values; no physics
// step runs and no sound plays. Physics2D answers point queries against the 2D box colliders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		internal AudioClip () { }
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		// Audio is a holder of the values set: paused or not.
		public bool isPaused { get; private set; }
		public void Pause() { isPaused = true; }
		public void UnPause() { isPaused = false; }
	}

	public sealed class AudioListener : Behaviour { }

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public sealed class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
	}

	public struct ClothSphereColliderPair
	{
		public SphereCollider first { get; set; }
		public SphereCollider second { get; set; }

		public ClothSphereColliderPair (SphereCollider a) : this () { first = a; }
		public ClothSphereColliderPair (SphereCollider a, SphereCollider b) : this () { first = a; second = b; }
	}

	public sealed class Cloth : Component
	{
		ClothSphereColliderPair[] m_SphereColliders = new ClothSphereColliderPair[0];

		public bool enabled { get; set; } = true;
		public ClothSphereColliderPair[] sphereColliders { get { return (ClothSphereColliderPair[])m_SphereColliders.Clone (); } set { m_SphereColliders = (ClothSphereColliderPair[])value.Clone (); } }
	}

	public class Collider2D : Behaviour { }

	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;
		public Vector2 offset { get; set; }

		// The box in world space on the XY plane; rotation is not applied.
		internal bool OverlapPoint (Vector2 point)
		{
			Vector3 scale = transform.lossyScale;
			Vector2 center = transform.TransformPoint (offset);
			float hx = Math.Abs (size.x * scale.x) / 2f, hy = Math.Abs (size.y * scale.y) / 2f;
			return Math.Abs (point.x - center.x) <= hx && Math.Abs (point.y - center.y) <= hy;
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public Vector2 point { get; internal set; }
		public float distance { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public static class Physics2D
	{
		// A zero direction asks which colliders hold the point, the only query src makes.
		public static RaycastHit2D[] RaycastAll (Vector2 origin, Vector2 direction)
		{
			if (direction != Vector2.zero)
				throw new NotImplementedException ();
			List<RaycastHit2D> hits = new List<RaycastHit2D> ();
			foreach (BoxCollider2D box in Engine.FindObjects (typeof (BoxCollider2D), false))
				if (box.enabled && box.OverlapPoint (origin))
					hits.Add (new RaycastHit2D { collider = box, point = origin });
			return hits.ToArray ();
		}
	}
}
