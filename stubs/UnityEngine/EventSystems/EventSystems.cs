// Part of the Unity engine stand-in (stubs/UnityEngine): UnityEngine.EventSystems. Nothing raycasts or sends pointer
// events by itself; a caller (the host) may call the handler methods directly.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
	/// <summary>
	/// EventTrigger keeps a list of entries that is made on first use, and each handler method
	/// invokes every entry whose event type matches, working over a copy so that callbacks may edit
	/// the list.
	/// </summary>
	public abstract class UIBehaviour : MonoBehaviour
	{
		public virtual bool IsActive () { return enabled && gameObject.activeInHierarchy; }
	}

	public class EventSystem : UIBehaviour
	{
		public static EventSystem current { get; set; }
	}

	public class BaseEventData
	{
		/// <summary>
		/// The EventSystem argument is dropped here, while Unity's keeps it.
		/// </summary>
		public BaseEventData (EventSystem eventSystem) { }
		public bool used { get; private set; }
		public void Use () { used = true; }
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left = 0, Right = 1, Middle = 2 }

		public PointerEventData (EventSystem eventSystem) : base (eventSystem) { }
		public InputButton button { get; set; }
		public Vector2 position { get; set; }
	}

	public interface IEventSystemHandler { }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter (PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit (PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick (PointerEventData eventData); }
	public interface ISubmitHandler : IEventSystemHandler { void OnSubmit (BaseEventData eventData); }

	public enum EventTriggerType
	{
		PointerEnter = 0, PointerExit = 1, PointerDown = 2, PointerUp = 3, PointerClick = 4, Drag = 5, Drop = 6, Scroll = 7,
		UpdateSelected = 8, Select = 9, Deselect = 10, Move = 11, InitializePotentialDrag = 12, BeginDrag = 13, EndDrag = 14,
		Submit = 15, Cancel = 16
	}

	public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler, ISubmitHandler
	{
		[Serializable]
		public class TriggerEvent : UnityEvent<BaseEventData> { }

		[Serializable]
		public class Entry
		{
			public EventTriggerType eventID = EventTriggerType.PointerClick;
			public TriggerEvent callback = new TriggerEvent ();
		}

		List<Entry> m_Delegates;

		public List<Entry> triggers {
			get { return m_Delegates ?? (m_Delegates = new List<Entry> ()); }
			set { m_Delegates = value; }
		}

		void Execute (EventTriggerType id, BaseEventData eventData)
		{
			foreach (Entry entry in triggers.ToArray ())
				if (entry.eventID == id && entry.callback != null)
					entry.callback.Invoke (eventData);
		}

		/// <summary>
		/// Only these four handlers exist here, so entries for the other trigger types never fire,
		/// unlike in Unity.
		/// </summary>
		public virtual void OnPointerEnter (PointerEventData eventData) { Execute (EventTriggerType.PointerEnter, eventData); }
		public virtual void OnPointerExit (PointerEventData eventData) { Execute (EventTriggerType.PointerExit, eventData); }
		public virtual void OnPointerClick (PointerEventData eventData) { Execute (EventTriggerType.PointerClick, eventData); }
		public virtual void OnSubmit (BaseEventData eventData) { Execute (EventTriggerType.Submit, eventData); }
	}
}
