// Part of the Unity engine stand-in (stubs/UnityEngine): animation holders. No state machine runs: the Animator keeps
// the parameters set, and its current state is a blank one.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		// The stand-in's states are blank: they carry no tag.
		public bool IsTag (string tag) { return string.IsNullOrEmpty (tag); }
	}

	public sealed class AnimationEvent
	{
		public float time { get; set; }
		public string functionName { get; set; } = "";
		public float floatParameter { get; set; }
	}

	public sealed class AnimationClip : Object
	{
		AnimationEvent[] m_Events = new AnimationEvent[0];

		public AnimationEvent[] events { get { return (AnimationEvent[])m_Events.Clone (); } set { m_Events = (AnimationEvent[])value.Clone (); } }
	}

	public class RuntimeAnimatorController : Object
	{
		protected RuntimeAnimatorController () { }

		// The stand-in's controllers hold no clips: the animations are not here.
		public AnimationClip[] animationClips { get { return new AnimationClip[0]; } }
	}

	public sealed class Animator : Behaviour
	{
		// Parameters are not serialized: a copy made by Instantiate starts without them.
		[NonSerialized] Dictionary<string, float> m_Floats;
		[NonSerialized] Dictionary<string, bool> m_Bools;
		[NonSerialized] HashSet<string> m_Triggers;
		[NonSerialized] Dictionary<int, float> m_LayerWeights;

		Dictionary<string, float> floats { get { return m_Floats ?? (m_Floats = new Dictionary<string, float> ()); } }
		Dictionary<string, bool> bools { get { return m_Bools ?? (m_Bools = new Dictionary<string, bool> ()); } }
		HashSet<string> triggers { get { return m_Triggers ?? (m_Triggers = new HashSet<string> ()); } }
		Dictionary<int, float> layerWeights { get { return m_LayerWeights ?? (m_LayerWeights = new Dictionary<int, float> ()); } }

		public float speed { get; set; } = 1f;
		// A model that is not here has a controller all the same, with no clips.
		RuntimeAnimatorController m_Controller;
		public RuntimeAnimatorController runtimeAnimatorController {
			get {
				if (m_Controller == null && gameObject.placeholder)
					m_Controller = new BlankController ();
				return m_Controller;
			}
			set { m_Controller = value; }
		}
		sealed class BlankController : RuntimeAnimatorController { }

		public void SetFloat (string name, float value) { floats [name] = value; }
		public float GetFloat (string name) { float v; floats.TryGetValue (name, out v); return v; }
		public void SetBool (string name, bool value) { bools [name] = value; }
		public void SetTrigger (string name) { triggers.Add (name); }
		public void SetLayerWeight (int layerIndex, float weight) { layerWeights [layerIndex] = weight; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo (int layerIndex) { return new AnimatorStateInfo (); }
	}
}
