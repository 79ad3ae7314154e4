using System;
using UnityEngine;

// The steering field of TouchInput's on-screen touch controls.
// The pointer counts as a finger while the primary button is held over the control's screen rectangle.
public class TouchField : MonoBehaviour
{
	private bool m_touched;
	private Vector2 m_pressPosition;
	private Action m_onPress;
	private Action m_onRelease;

	public static bool IsPointerOver(Transform control) {
		RectTransform rectTransform = (RectTransform)control;
		Rect area = rectTransform.rect;
		area.position += (Vector2)rectTransform.position;
		return Input.GetMouseButton(0) && area.Contains(Input.mousePosition);
	}

	private void Update() {
		bool touched = m_touched ? Input.GetMouseButton(0) : IsPointerOver(transform);
		if (touched && !m_touched) {
			m_pressPosition = Input.mousePosition;
			if (m_onPress != null) {
				m_onPress();
			}
		} else if (!touched && m_touched && m_onRelease != null) {
			m_onRelease();
		}
		m_touched = touched;
	}

	public bool IsTouched() {
		return m_touched;
	}

	public Vector2 GetPosition() {
		return Input.mousePosition;
	}

	public Vector2 GetPressPosition() {
		return m_pressPosition;
	}

	// How far the finger moved sideways from where it pressed, -1..1 over half the field's width.
	public float GetHorizontal() {
		if (!m_touched) {
			return 0f;
		}
		float halfWidth = ((RectTransform)transform).rect.width * 0.5f;
		return Mathf.Clamp((Input.mousePosition.x - m_pressPosition.x) / halfWidth, -1f, 1f);
	}

	public void AddListener(Action callback, bool onPress, bool onRelease) {
		if (onPress) {
			m_onPress += callback;
		}
		if (onRelease) {
			m_onRelease += callback;
		}
	}
}
