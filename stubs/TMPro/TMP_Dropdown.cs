// Stand-in for TextMesh Pro's TMP_Dropdown (TextMesh Pro is not on these machines): holds its options and value, shows the chosen option in its caption and raises onValueChanged when the value changes; a click or submit (Show) opens a "Dropdown List" child (ScrollRect, one Toggle per option carrying its text, the chosen one selected; a click or submit on one picks it and closes the list).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
	public class TMP_Dropdown : Selectable, IPointerClickHandler, ISubmitHandler
	{
		[Serializable]
		public class DropdownEvent : UnityEvent<int>
		{
		}

		[Serializable]
		public class OptionData
		{
			[SerializeField] string m_Text;

			public string text
			{
				get { return m_Text; }
				set { m_Text = value; }
			}
		}

		[SerializeField] TMP_Text m_CaptionText;
		[SerializeField] List<OptionData> m_Options = new List<OptionData>();
		[SerializeField] int m_Value;
		[SerializeField] DropdownEvent m_OnValueChanged = new DropdownEvent();
		GameObject m_Dropdown;

		public List<OptionData> options
		{
			get { return m_Options; }
		}

		public int value
		{
			get { return m_Value; }
			set
			{
				if (value == m_Value || m_Options.Count == 0)
					return;
				m_Value = Mathf.Clamp(value, 0, m_Options.Count - 1);
				RefreshShownValue();
				m_OnValueChanged.Invoke(m_Value);
			}
		}

		public DropdownEvent onValueChanged
		{
			get { return m_OnValueChanged; }
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			Show();
		}

		public void OnSubmit(BaseEventData eventData)
		{
			Show();
		}

		public void ClearOptions()
		{
			m_Options.Clear();
			m_Value = 0;
			RefreshShownValue();
		}

		public void AddOptions(List<string> options)
		{
			foreach (string option in options)
				m_Options.Add(new OptionData { text = option });
			RefreshShownValue();
		}

		public void RefreshShownValue()
		{
			if (m_CaptionText != null)
				m_CaptionText.text = m_Value < m_Options.Count ? m_Options[m_Value].text : "";
		}

		public void Show()
		{
			if (m_Dropdown != null || !IsActive() || !IsInteractable())
				return;
			m_Dropdown = new GameObject("Dropdown List", typeof(RectTransform), typeof(ScrollRect));
			m_Dropdown.transform.SetParent(transform, false);
			for (int i = 0; i < m_Options.Count; i++)
			{
				GameObject item = new GameObject("Item " + i + ": " + m_Options[i].text, typeof(RectTransform));
				item.transform.SetParent(m_Dropdown.transform, false);
				item.AddComponent<TextMeshProUGUI>().text = m_Options[i].text;
				Toggle toggle = item.AddComponent<Toggle>();
				toggle.isOn = i == m_Value;
				if (toggle.isOn)
					toggle.Select();
				int index = i;
				toggle.onValueChanged.AddListener(on =>
				{
					value = index;
					Hide();
				});
			}
		}

		public void Hide()
		{
			if (m_Dropdown != null)
			{
				Destroy(m_Dropdown);
				Select();
			}
			m_Dropdown = null;
		}
	}
}
