using System.Collections.Generic;
using TMPro;
using UnityEngine;

// Shows the translation of a loca key in the text next to it, with optional parameters, and follows language changes.
[DisallowMultipleComponent]
public class TMPLocalizer : MonoBehaviour
{
	[SerializeField] private string m_locaKey = string.Empty;

	private List<string> m_parameters = new List<string>();

	void Start()
	{
		Refresh();
		// Subscribed after the first refresh. OnDestroy removes the listener so that it does not
		// outlive the component.
		EventBus.AddListener(GameEvent.LanguageChanged, Refresh);
	}

	void OnDestroy()
	{
		EventBus.RemoveListener(GameEvent.LanguageChanged, Refresh);
	}

	public void SetLocaKey(string locaKey)
	{
		m_locaKey = locaKey;
		Refresh();
	}

	public string GetKey()
	{
		return m_locaKey;
	}

	public void SetParameter(int index, string value)
	{
		// Pads with nulls so parameters can be set in any order. Gaps stay null until set.
		while (index >= m_parameters.Count)
		{
			m_parameters.Add(null);
		}

		m_parameters[index] = value;
		Refresh();
	}

	private void Refresh()
	{
		// An empty key leaves the current text untouched.
		if (!string.IsNullOrEmpty(m_locaKey))
		{
			// Requires a TMP_Text on the same GameObject.
			GetComponent<TMP_Text>().text = Localizer.Translate(m_locaKey, m_parameters);
		}
	}
}
