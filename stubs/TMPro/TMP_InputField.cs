// Stand-in for TextMesh Pro's TMP_InputField (TextMesh Pro is not on these machines): holds its text; it has focus while it is the selected object.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
	public class TMP_InputField : Selectable
	{
		[SerializeField] protected string m_Text = "";

		public string text
		{
			get { return m_Text; }
			set { m_Text = value ?? ""; }
		}

		public bool isFocused
		{
			get { return EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject; }
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			if (EventSystem.current != null)
				EventSystem.current.SetSelectedGameObject(gameObject);
		}
	}
}
