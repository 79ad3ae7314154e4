// Stand-in for UnityEngine.UI's Button, Toggle, Slider, Scrollbar and ScrollRect (Unity UI is not on these machines): a click or submit presses a Button (onClick) or flips a Toggle when active and interactable; isOn and value fire onValueChanged only on a real change; Slider clamps to its range; ScrollRect keeps its normalized position.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Button : Selectable, IPointerClickHandler, ISubmitHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent
		{
		}

		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick
		{
			get { return m_OnClick; }
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			Press();
		}

		public virtual void OnSubmit(BaseEventData eventData)
		{
			Press();
		}

		void Press()
		{
			if (IsActive() && IsInteractable())
				m_OnClick.Invoke();
		}
	}

	public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		[SerializeField] bool m_IsOn;
		public ToggleEvent onValueChanged = new ToggleEvent();

		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value)
					return;
				m_IsOn = value;
				onValueChanged.Invoke(value);
			}
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			InternalToggle();
		}

		public virtual void OnSubmit(BaseEventData eventData)
		{
			InternalToggle();
		}

		void InternalToggle()
		{
			if (IsActive() && IsInteractable())
				isOn = !isOn;
		}
	}

	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float>
		{
		}

		[SerializeField] RectTransform m_FillRect;
		[SerializeField] float m_MinValue;
		[SerializeField] float m_MaxValue = 1f;
		[SerializeField] bool m_WholeNumbers;
		[SerializeField] float m_Value;
		[SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

		public RectTransform fillRect
		{
			get { return m_FillRect; }
		}

		public float minValue
		{
			get { return m_MinValue; }
			set { m_MinValue = value; Set(m_Value); }
		}

		public float maxValue
		{
			get { return m_MaxValue; }
			set { m_MaxValue = value; Set(m_Value); }
		}

		public bool wholeNumbers
		{
			get { return m_WholeNumbers; }
			set { m_WholeNumbers = value; Set(m_Value); }
		}

		public virtual float value
		{
			get { return m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; }
			set { Set(value); }
		}

		public SliderEvent onValueChanged
		{
			get { return m_OnValueChanged; }
		}

		void Set(float input)
		{
			float clamped = Mathf.Clamp(input, m_MinValue, m_MaxValue);
			if (m_WholeNumbers)
				clamped = Mathf.Round(clamped);
			if (m_Value == clamped)
				return;
			m_Value = clamped;
			m_OnValueChanged.Invoke(clamped);
		}
	}

	public class Scrollbar : Selectable
	{
		[SerializeField] float m_Value;

		public float value
		{
			get { return m_Value; }
			set { m_Value = Mathf.Clamp01(value); }
		}
	}

	// Scroll positions are kept, not computed from the content's size: nothing is laid out.
	public class ScrollRect : UIBehaviour
	{
		[SerializeField] RectTransform m_Content;
		[SerializeField] Scrollbar m_VerticalScrollbar;
		[SerializeField] float m_VerticalNormalizedPosition = 1f;

		public RectTransform content
		{
			get { return m_Content; }
		}

		public Scrollbar verticalScrollbar
		{
			get { return m_VerticalScrollbar; }
		}

		// The vertical scrollbar, when there is one, holds the position.
		public float verticalNormalizedPosition
		{
			get { return m_VerticalScrollbar != null ? m_VerticalScrollbar.value : m_VerticalNormalizedPosition; }
			set
			{
				m_VerticalNormalizedPosition = value;
				if (m_VerticalScrollbar != null)
					m_VerticalScrollbar.value = value;
			}
		}
	}
}
