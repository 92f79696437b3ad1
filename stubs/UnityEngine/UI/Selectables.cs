// Part of the Unity engine stand-in (stubs/UnityEngine): UnityEngine.UI controls. Setting a value fires its event as
// Unity does; a click or submit (from the host) runs the control when it is active and interactable.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour
	{
		public enum Transition { None, ColorTint, SpriteSwap, Animation }

		public bool interactable { get; set; } = true;
		public Transition transition { get; set; } = Transition.ColorTint;
		public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;

		// Unity also asks the CanvasGroups above; they are checked here without adding any to placeholder objects.
		public virtual bool IsInteractable ()
		{
			if (!interactable)
				return false;
			for (Transform t = transform; t != null; t = t.parent)
				foreach (Component c in t.gameObject.components)
					if (c is CanvasGroup g && !c.destroyed && g.enabled) {
						if (!g.interactable)
							return false;
						if (g.ignoreParentGroups)
							return true;
					}
			return true;
		}
	}

	public class Button : Selectable, IPointerClickHandler, ISubmitHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent ();

		void Press ()
		{
			if (IsActive () && IsInteractable ())
				onClick.Invoke ();
		}

		public virtual void OnPointerClick (PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Left)
				Press ();
		}

		public virtual void OnSubmit (BaseEventData eventData) { Press (); }
	}

	public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool> { }

		bool m_IsOn;

		public ToggleEvent onValueChanged { get; set; } = new ToggleEvent ();

		public bool isOn {
			get { return m_IsOn; }
			set {
				if (m_IsOn == value)
					return;
				m_IsOn = value;
				onValueChanged.Invoke (m_IsOn);
			}
		}

		void InternalToggle ()
		{
			if (IsActive () && IsInteractable ())
				isOn = !isOn;
		}

		public virtual void OnPointerClick (PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Left)
				InternalToggle ();
		}

		public virtual void OnSubmit (BaseEventData eventData) { InternalToggle (); }
	}

	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float> { }

		float m_MinValue, m_MaxValue = 1f, m_Value;

		public SliderEvent onValueChanged { get; set; } = new SliderEvent ();
		public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set (m_Value); } }
		public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set (m_Value); } }
		public virtual float value { get { return m_Value; } set { Set (value); } }

		void Set (float input)
		{
			float newValue = Mathf.Clamp (input, m_MinValue, m_MaxValue);
			if (m_Value == newValue)
				return;
			m_Value = newValue;
			onValueChanged.Invoke (newValue);
		}
	}

	public class Dropdown : Selectable
	{
		[Serializable]
		public class DropdownEvent : UnityEvent<int> { }

		[Serializable]
		public class OptionData
		{
			public string text { get; set; }

			public OptionData () { }
			public OptionData (string text) { this.text = text; }
		}

		List<OptionData> m_Options = new List<OptionData> ();
		int m_Value;

		public Text captionText { get; set; }
		public DropdownEvent onValueChanged { get; set; } = new DropdownEvent ();
		public List<OptionData> options { get { return m_Options; } set { m_Options = value; RefreshShownValue (); } }

		public int value {
			get { return m_Value; }
			set {
				if (value == m_Value || m_Options.Count == 0)
					return;
				m_Value = Mathf.Clamp (value, 0, m_Options.Count - 1);
				RefreshShownValue ();
				onValueChanged.Invoke (m_Value);
			}
		}

		public void RefreshShownValue ()
		{
			if (captionText != null)
				captionText.text = m_Options.Count > 0 ? m_Options [Mathf.Clamp (m_Value, 0, m_Options.Count - 1)].text ?? "" : "";
		}

		public void AddOptions (List<OptionData> options) { m_Options.AddRange (options); RefreshShownValue (); }
		public void AddOptions (List<string> options)
		{
			foreach (string s in options)
				m_Options.Add (new OptionData (s));
			RefreshShownValue ();
		}

		public void ClearOptions ()
		{
			m_Options.Clear ();
			m_Value = 0;
			RefreshShownValue ();
		}

		// A placeholder dropdown shows its value in its "Label" child, as Unity's default dropdown does.
		void Awake ()
		{
			if (captionText == null && gameObject.placeholder)
				captionText = transform.Find ("Label").GetComponent<Text> ();
		}

		// Opens the list as Unity does: a "Dropdown List" child with an item (a Toggle and its Text) for each
		// option; choosing an item sets the value and closes the list.
		public void Show ()
		{
			for (int i = 0; i < transform.childCount; i++)
				if (transform.GetChild (i).name == "Dropdown List")
					Destroy (transform.GetChild (i).gameObject);
			GameObject list = new GameObject ("Dropdown List", typeof (RectTransform));
			list.transform.SetParent (transform, false);
			for (int i = 0; i < m_Options.Count; i++) {
				int index = i;
				GameObject item = new GameObject ("Item " + i, typeof (RectTransform));
				item.transform.SetParent (list.transform, false);
				GameObject label = new GameObject ("Item Label", typeof (RectTransform));
				label.transform.SetParent (item.transform, false);
				label.AddComponent<Text> ().text = m_Options [i].text;
				Toggle toggle = item.AddComponent<Toggle> ();
				toggle.isOn = index == m_Value;
				// Clicking the item that is already chosen turns its toggle off, which this
				// listener ignores, so the list stays open. In Unity, choosing any item turns its
				// toggle back on, sets the value and closes the list.
				toggle.onValueChanged.AddListener (on => {
					if (!on) return;
					value = index;
					if (list != null) Destroy (list);
				});
			}
		}
	}

	public class InputField : Selectable
	{
		[Serializable]
		public class SubmitEvent : UnityEvent<string> { }

		[Serializable]
		public class OnChangeEvent : UnityEvent<string> { }

		string m_Text = "";

		public SubmitEvent onEndEdit { get; set; } = new SubmitEvent ();
		public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent ();

		// Nothing takes keyboard focus in the stand-in.
		public bool isFocused { get { return false; } }

		// The Text that shows what is typed, kept in step with text.
		public Text textComponent { get; set; }

		public string text {
			get { return m_Text; }
			set {
				value = value ?? "";
				if (m_Text == value)
					return;
				m_Text = value;
				if (textComponent != null)
					textComponent.text = m_Text;
				onValueChanged.Invoke (m_Text);
			}
		}
	}

	public class ScrollRect : UIBehaviour
	{
		/// <summary>
		/// This only stores what is set. Unity works this value out from the content and viewport
		/// bounds, and moves the content when it is set.
		/// </summary>
		public float verticalNormalizedPosition { get; set; }
	}
}
