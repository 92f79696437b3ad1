// Part of the Unity engine stand-in (stubs/UnityEngine).
using System;

namespace UnityEngine
{
	/// <summary>
	/// Rect stores its minimum corner and its size, and both Equals and == compare them exactly.
	/// RectOffset only holds four integer margins.
	/// </summary>
	public struct Rect : IEquatable<Rect>
	{
		float m_XMin, m_YMin, m_Width, m_Height;

		public Rect (float x, float y, float width, float height) { m_XMin = x; m_YMin = y; m_Width = width; m_Height = height; }

		public float x { get { return m_XMin; } set { m_XMin = value; } }
		public float y { get { return m_YMin; } set { m_YMin = value; } }
		public float width { get { return m_Width; } set { m_Width = value; } }
		public float height { get { return m_Height; } set { m_Height = value; } }

		public static bool operator == (Rect lhs, Rect rhs) { return lhs.Equals (rhs); }
		public static bool operator != (Rect lhs, Rect rhs) { return !lhs.Equals (rhs); }
		public bool Equals (Rect other) { return x.Equals (other.x) && y.Equals (other.y) && width.Equals (other.width) && height.Equals (other.height); }
		public override bool Equals (object other) { return other is Rect r && Equals (r); }
		public override int GetHashCode () { return x.GetHashCode () ^ (width.GetHashCode () << 2) ^ (y.GetHashCode () >> 2) ^ (height.GetHashCode () >> 1); }
		public override string ToString () { return string.Format ("(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height); }
	}

	[Serializable]
	public class RectOffset
	{
		public int left, right, top, bottom;

		public RectOffset () { }
		public RectOffset (int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
	}
}
