// Stands in for the Unity engine's UnityEngine.UI components: they keep the values set on them and raise their
// events (Button.onClick; Slider and Toggle onValueChanged when the value changes), but draw nothing.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
	/// <summary>
	/// Property wrappers over private fields; the Slider and Toggle setters skip equal values, so
	/// their events fire only on a change.
	/// </summary>
	public class Selectable : UIBehaviour {
		bool m_Interactable = true;
		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
	}

	public abstract class Graphic : UIBehaviour {
		Color m_Color = new Color(1f, 1f, 1f, 1f);
		public Color color { get { return m_Color; } set { m_Color = value; } }
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic {
		Sprite m_Sprite;
		float m_FillAmount = 1f;
		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = value; } }
	}

	public class Text : MaskableGraphic {
		string m_Text = "";
		public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
		// No font is laid out: one line of the default 14-point font is about 16 units high.
		public float preferredHeight { get { return m_Text.Split('\n').Length * 16f; } }
	}

	public class Button : Selectable {
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
		public ButtonClickedEvent onClick { get { return m_OnClick; } }
	}

	public class Slider : Selectable {
		public class SliderEvent : UnityEvent<float> { }
		float m_Value;
		[NonSerialized] SliderEvent m_OnValueChanged = new SliderEvent();
		public SliderEvent onValueChanged { get { return m_OnValueChanged; } }
		/// <summary>
		/// Any float is kept as given, unlike Unity, which clamps the value to minValue..maxValue.
		/// </summary>
		public float value { get { return m_Value; } set { if (m_Value == value) return; m_Value = value; m_OnValueChanged.Invoke(value); } }
	}

	public class Toggle : Selectable {
		public class ToggleEvent : UnityEvent<bool> { }
		bool m_IsOn;
		[NonSerialized] ToggleEvent m_OnValueChanged = new ToggleEvent();
		public ToggleEvent onValueChanged { get { return m_OnValueChanged; } }
		public bool isOn { get { return m_IsOn; } set { if (m_IsOn == value) return; m_IsOn = value; m_OnValueChanged.Invoke(value); } }
	}

	public class Scrollbar : Selectable {
		float m_Value;
		/// <summary>
		/// Unclamped and eventless, unlike Unity, which clamps to 0..1 and raises onValueChanged.
		/// </summary>
		public float value { get { return m_Value; } set { m_Value = value; } }
	}

	public class LayoutElement : UIBehaviour {
		float m_PreferredHeight = -1f;
		public float preferredHeight { get { return m_PreferredHeight; } set { m_PreferredHeight = value; } }
	}
}
