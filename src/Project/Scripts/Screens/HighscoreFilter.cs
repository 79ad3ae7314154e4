/*
 * Drives a controller-operated dropdown filter on the highscore screen through bus messages.
 * OnSelect subscribes Down and Up to cycle the dropdown value and MenuInteract to open or close
 * its list. While the list is open, Down and Up are swapped for ListDown and ListUp, which move
 * the separate cursor m_listValue and scroll the list. Closing writes the cursor into the dropdown
 * value and restores the cycling handlers. ResetSelection closes the list and drops every
 * subscription.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Pelnevia.Downhill.UI.Screens
{
	[System.Serializable]
	public class HighscoreFilter : MonoBehaviour
	{
		[SerializeField] private Image m_border;
		[SerializeField] private TextMeshProUGUI m_label;
		[SerializeField] private Image m_dropDownButton;

		[SerializeField] private TMP_Dropdown m_dropDown;
		private HighscoreScreen m_highscoreScreen;
		[SerializeField] private Toggle[] m_items;
		/// <summary>
		/// Gates item toggling and scrolling, and tells CloseDropdown whether it has handlers to
		/// swap back.
		/// </summary>
		private bool m_isOpened;

		/// <summary>
		/// Highlighted row in the open list; it reaches the dropdown value only when the list
		/// closes.
		/// </summary>
		[SerializeField] private int m_listValue;

		private ScrollRect m_scrollRect;

		private void Awake()
		{
			m_dropDown = GetComponent<TMP_Dropdown>();
			m_highscoreScreen = GetComponentInParent<HighscoreScreen>();
		}

		public void ApplyNormalColor()
		{
			m_border.color = UiColors.OpaqueWhite;
			m_dropDownButton.color = UiColors.OpaqueWhite;
			m_label.color = UiColors.OpaqueWhite;
		}
		public void ApplyHighlightColor()
		{
			m_border.color = UiColors.TranslucentWhite;
			m_dropDownButton.color = UiColors.TranslucentWhite;
			m_label.color = UiColors.TranslucentWhite;
		}
		public void OnSelect()
		{
			EventBus.AddListener(ButtonMessage.Down, SelectNextOption);
			EventBus.AddListener(ButtonMessage.Up, SelectPreviousOption);
			EventBus.AddListener(ButtonMessage.MenuInteract, ToggleOpened);

			m_border.color = UiColors.SecondaryLime;
			m_label.color = UiColors.SecondaryLime;
		}
		public void ResetSelection()
		{
			CloseDropdown();

			EventBus.RemoveListener(ButtonMessage.Down, SelectNextOption);
			EventBus.RemoveListener(ButtonMessage.Up, SelectPreviousOption);
			EventBus.RemoveListener(ButtonMessage.MenuInteract, ToggleOpened);

			m_border.color = UiColors.OpaqueWhite;
			m_label.color = UiColors.OpaqueWhite;
			// Clears the UI selection as well, so the dropdown does not remain the focused object.
			EventSystem.current.SetSelectedGameObject(null);
		}

		public void SelectNextOption()
		{
			// Wraps around: with 3 options, value 2 becomes 0.
			if (m_dropDown.value + 1 < m_dropDown.options.Count)
				m_dropDown.value++;
			else
				m_dropDown.value = 0;

			m_dropDown.RefreshShownValue();
			// Turns on the matching list toggle so the open list shows the new value.
			if (m_isOpened)
				m_items[m_dropDown.value].isOn = true;
		}
		public void SelectPreviousOption()
		{
			if (m_dropDown.value > 0)
				m_dropDown.value--;
			else
				m_dropDown.value = m_dropDown.options.Count - 1;

			m_dropDown.RefreshShownValue();
			if (m_isOpened)
				m_items[m_dropDown.value].isOn = true;
		}

		public void MoveListValueUp()
		{
			if (m_listValue > 0)
				m_listValue--;

			ScrollList();
		}
		public void MoveListValueDown()
		{
			// Clamps at the last option instead of wrapping.
			if (m_listValue + 1 < m_dropDown.options.Count)
				m_listValue++;


			ScrollList();
		}

		public void ToggleOpened()
		{
			if (!m_isOpened)
				OpenDropdown();
			else
				CloseDropdown();
		}
		private void OpenDropdown()
		{
			m_isOpened = true;

			m_highscoreScreen.EnableFilterNavigation();

			m_dropDown.Show();

			// Takes the last child as the list that Show just built.
			Transform list = transform.GetChild(transform.childCount - 1);
			m_items = list.GetComponentsInChildren<Toggle>();
			m_scrollRect = list.GetComponent<ScrollRect>();

			m_listValue = m_dropDown.value;

			ScrollList();

			// Down and Up would change the value directly, so they are replaced by list movement
			// until the list closes.
			EventBus.RemoveListener(ButtonMessage.Down, SelectNextOption);
			EventBus.RemoveListener(ButtonMessage.Up, SelectPreviousOption);
			EventBus.AddListener(ButtonMessage.ListDown, MoveListValueDown);
			EventBus.AddListener(ButtonMessage.ListUp, MoveListValueUp);
		}
		public void CloseDropdown()
		{
			// Without this guard, repeated closes would add the Down and Up listeners more than
			// once.
			if (m_isOpened)
			{
				if (m_dropDown != null)
				{
					m_dropDown.value = m_listValue;
					m_dropDown.Hide();
				}
				if (m_highscoreScreen != null)
					m_highscoreScreen.DisableFilterNavigation();
				
				EventBus.AddListener(ButtonMessage.Down, SelectNextOption);
				EventBus.AddListener(ButtonMessage.Up, SelectPreviousOption);
				EventBus.RemoveListener(ButtonMessage.ListDown, MoveListValueDown);
				EventBus.RemoveListener(ButtonMessage.ListUp, MoveListValueUp);
			}
			m_isOpened = false;
		}

		private void ScrollList()
		{
			if(m_isOpened)
				m_scrollRect.verticalNormalizedPosition = 1f - ((m_listValue + 1)/(float)m_items.Length);
		}
	}
}
