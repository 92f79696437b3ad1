// Part of the Unity engine stand-in (stubs/UnityEngine): a particle system that emits nothing; it holds the settings
// and whatever particles the code gives it with SetParticles.
using System;

namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position { get; set; }
			public float remainingLifetime { get; set; }
			public float startLifetime { get; set; }
		}

		public struct MinMaxGradient
		{
			public Color color { get; set; }
			public Gradient gradient { get; set; }

			public MinMaxGradient (Color color) : this () { this.color = color; }
			public MinMaxGradient (Gradient gradient) : this () { this.gradient = gradient; }

			public static implicit operator MinMaxGradient (Color color) { return new MinMaxGradient (color); }
			public static implicit operator MinMaxGradient (Gradient gradient) { return new MinMaxGradient (gradient); }
		}

		// Like Unity's, a view of the system's settings: setting through a copy changes the system.
		public struct MainModule
		{
			readonly ParticleSystem system;
			internal MainModule (ParticleSystem system) { this.system = system; }

			public MinMaxGradient startColor { get { return system.startColor; } set { system.startColor = value; } }
		}

		MinMaxGradient startColor = new MinMaxGradient (Color.white);
		Particle[] particles = new Particle[0];

		public MainModule main { get { return new MainModule (this); } }
		public int maxParticles { get; set; } = 1000;
		public bool isPlaying { get; private set; }

		public void Play () { isPlaying = true; }

		public int GetParticles (Particle[] particles)
		{
			int n = Math.Min (particles.Length, this.particles.Length);
			Array.Copy (this.particles, particles, n);
			return n;
		}

		// Particles whose remaining lifetime is used up are gone, as in Unity.
		public void SetParticles (Particle[] particles, int size)
		{
			this.particles = Array.FindAll (particles [..Math.Min (size, particles.Length)], p => p.remainingLifetime > 0f);
		}

		// Nothing is emitted, so the system is alive only while it holds live particles.
		public bool IsAlive () { return particles.Length > 0; }
	}
}
