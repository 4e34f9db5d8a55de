// Stand-in for Unity's uGUI (UnityEngine.UI): the UI components src uses, as plain state. A click is delivered by
// Host.Click (the event system): Button.onClick, Toggle.isOn.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		[SerializeField] float m_FillAmount = 1f;
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Toggle : Selectable
	{
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }
		public ToggleEvent onValueChanged = new ToggleEvent();
		[SerializeField] bool m_IsOn = true;

		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value) return;
				m_IsOn = value;
				onValueChanged.Invoke(value);
			}
		}
	}

	public class ScrollRect : MonoBehaviour
	{
		public RectTransform content;
		/// <summary>
		/// These are plain fields here; in Unity, setting them moves the content, which this stub
		/// never does.
		/// </summary>
		public float horizontalNormalizedPosition, verticalNormalizedPosition;
	}

	public class GraphicRaycaster : MonoBehaviour { }
}
