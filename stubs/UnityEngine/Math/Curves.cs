// Part of the Unity engine stand-in (stubs/UnityEngine): Gradient and AnimationCurve.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Gradient only stores colour and alpha keys, and SetKeys keeps the caller's arrays as given.
	/// AnimationCurve.Evaluate finds the first pair of keys whose later time is at or past the
	/// query and blends those two keys.
	/// </summary>
	public struct GradientColorKey
	{
		public Color color;
		public float time;
		public GradientColorKey (Color col, float time) { color = col; this.time = time; }
	}

	public struct GradientAlphaKey
	{
		public float alpha;
		public float time;
		public GradientAlphaKey (float alpha, float time) { this.alpha = alpha; this.time = time; }
	}

	[Serializable]
	public class Gradient
	{
		public GradientColorKey[] colorKeys = { new GradientColorKey (Color.white, 0f), new GradientColorKey (Color.white, 1f) };
		public GradientAlphaKey[] alphaKeys = { new GradientAlphaKey (1f, 0f), new GradientAlphaKey (1f, 1f) };

		public void SetKeys (GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
		{
			this.colorKeys = colorKeys;
			this.alphaKeys = alphaKeys;
		}
	}

	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;
		public Keyframe (float time, float value) : this (time, value, 0f, 0f) { }
		public Keyframe (float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
	}

	// Keys sorted by time; outside them the curve holds the end value (Unity's default wrap mode); Hermite in between.
	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys;

		public AnimationCurve (params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }

		public float Evaluate (float time)
		{
			if (keys.Length == 0)
				return 0f;
			if (time <= keys [0].time)
				return keys [0].value;
			for (int i = 1; i < keys.Length; i++) {
				Keyframe k0 = keys [i - 1], k1 = keys [i];
				if (time > k1.time)
					continue;
				float dt = k1.time - k0.time;
				if (float.IsInfinity (k0.outTangent) || float.IsInfinity (k1.inTangent) || dt <= 0f)
					return k0.value;
				float t = (time - k0.time) / dt, t2 = t * t, t3 = t2 * t;
				return (2f * t3 - 3f * t2 + 1f) * k0.value + (t3 - 2f * t2 + t) * k0.outTangent * dt
					+ (-2f * t3 + 3f * t2) * k1.value + (t3 - t2) * k1.inTangent * dt;
			}
			return keys [keys.Length - 1].value;
		}
	}
}
