// Part of the Unity engine stand-in (stubs/UnityEngine): UnityEngine.Events, runtime listeners only.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction ();
	public delegate void UnityAction<T0> (T0 arg0);

	[Serializable]
	public abstract class UnityEventBase
	{
		// Runtime listeners are not serialized, so a copy made by Instantiate starts without them, as in Unity.
		[NonSerialized]
		List<Delegate> m_Calls;

		List<Delegate> listeners { get { return m_Calls ?? (m_Calls = new List<Delegate> ()); } }

		// Not in Unity: the number of runtime listeners, so the host can tell which Buttons and Toggles do something.
		public int ListenerCount { get { return listeners.Count; } }

		protected void AddCall (Delegate call) { listeners.Add (call); }
		protected void RemoveCall (Delegate call) { listeners.Remove (call); }
		public void RemoveAllListeners () { listeners.Clear (); }

		// A copy, as Unity does, so listeners added or removed during Invoke take effect on the next Invoke.
		protected Delegate[] Calls () { return listeners.ToArray (); }
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener (UnityAction call) { AddCall (call); }
		public void RemoveListener (UnityAction call) { RemoveCall (call); }
		public void Invoke ()
		{
			foreach (Delegate d in Calls ())
				((UnityAction)d) ();
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener (UnityAction<T0> call) { AddCall (call); }
		public void RemoveListener (UnityAction<T0> call) { RemoveCall (call); }
		public void Invoke (T0 arg0)
		{
			foreach (Delegate d in Calls ())
				((UnityAction<T0>)d) (arg0);
		}
	}
}
