/*
 * Lets gamepad up and down navigation scroll the first ScrollRect found among the children. Each
 * press moves the vertical scrollbar by a fixed step, but only between an Activate call and the
 * matching Deactivate.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollRectGamepadControls : MonoBehaviour
{
	private ScrollRect m_scrollRect;

	[SerializeField]
	private float m_scrollRectPosition;

	[SerializeField]
	private float m_scrollSpeedInPx;

	private float m_scrollValue;

	private void Awake()
	{
		m_scrollRect = GetComponentInChildren<ScrollRect>();
		m_scrollRectPosition = m_scrollRect.verticalNormalizedPosition;
		// The step is a fraction of the content height; for example, 50 px over 1000 px of content
		// gives 0.05 per press. It is computed once, so later resizing of the content does not
		// change it.
		m_scrollValue = m_scrollSpeedInPx / m_scrollRect.content.sizeDelta.y;
	}

	public void Activate()
	{
		Debug.Log("Activate Scroll Rect");
		EventBus.AddListener(ButtonMessage.NavigateUp, ScrollUp);
		EventBus.AddListener(ButtonMessage.NavigateDown, ScrollDown);
	}

	public void Deactivate()
	{
		Debug.Log("Deactivate Scroll Rect");
		// Must follow Activate with the same handlers, or the listeners stay registered.
		EventBus.RemoveListener(ButtonMessage.NavigateUp, ScrollUp);
		EventBus.RemoveListener(ButtonMessage.NavigateDown, ScrollDown);
	}

	private void ScrollUp()
	{
		Debug.Log("Scroll up");
		m_scrollRect.verticalScrollbar.value = m_scrollRect.verticalScrollbar.value + m_scrollValue;
	}

	private void ScrollDown()
	{
		Debug.Log("Scroll down");
		m_scrollRect.verticalScrollbar.value = m_scrollRect.verticalScrollbar.value - m_scrollValue;
	}
}
