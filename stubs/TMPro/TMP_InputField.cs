// Stand-in for TextMesh Pro's TMP_InputField (TextMesh Pro is not on these machines): holds its text; it has focus while it is the selected object (a click selects it, and selects all its text, which the first typed character replaces); a change of text raises onValueChanged, losing focus raises onEndEdit.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
	public class TMP_InputField : Selectable, IPointerClickHandler, IDeselectHandler
	{
		[Serializable]
		public class OnChangeEvent : UnityEvent<string>
		{
		}

		[Serializable]
		public class SubmitEvent : UnityEvent<string>
		{
		}

		[SerializeField] protected string m_Text = "";
		[SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
		[SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
		[SerializeField] bool m_OnFocusSelectAll = true;
		bool m_AllSelected;

		public string text
		{
			get { return m_Text; }
			set
			{
				if (m_Text == (value ?? ""))
					return;
				m_Text = value ?? "";
				m_OnValueChanged.Invoke(m_Text);
			}
		}

		public OnChangeEvent onValueChanged
		{
			get { return m_OnValueChanged; }
		}

		public SubmitEvent onEndEdit
		{
			get { return m_OnEndEdit; }
		}

		public bool isFocused
		{
			get { return EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject; }
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			if (EventSystem.current != null && IsActive() && IsInteractable())
			{
				EventSystem.current.SetSelectedGameObject(gameObject);
				m_AllSelected = m_OnFocusSelectAll;
			}
		}

		// Stand-in only: a character typed while the field has focus (the player program's keyboard).
		public void Type(char c)
		{
			text = (m_AllSelected ? "" : m_Text) + c;
			m_AllSelected = false;
		}

		public void OnDeselect(BaseEventData eventData)
		{
			m_OnEndEdit.Invoke(m_Text);
		}
	}
}
