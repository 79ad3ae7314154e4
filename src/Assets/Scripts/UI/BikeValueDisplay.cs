/*
 * Shows a value from -2 to 2 by lighting one marker in a row of serialized entries. Every entry's
 * first child is hidden first, then the child of the entry at index value + 2 is shown and tinted.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class BikeValueDisplay : MonoBehaviour 
{
	private Image m_valueImage;
	[SerializeField]
	private List<GameObject> m_valueEntries;

	/// <summary>
	/// For example, bikevalue 1 selects m_valueEntries[3], and -2 selects index 0. Only 0 is tinted
	/// white; the others use lime. Any value outside -2..2 falls to default and leaves every marker
	/// hidden.
	/// </summary>
	public void ShowValue(int bikevalue)
	{
		// Hiding all markers first keeps a single one visible across repeated calls. Each entry
		// needs at least one child, and the list needs at least five entries.
		for (int i = 0; i < m_valueEntries.Count; i++)
		{
			m_valueEntries[i].transform.GetChild(0).gameObject.SetActive(false);
		}

		switch (bikevalue)
		{
			case 0:
				m_valueImage = m_valueEntries[2].transform.GetChild(0).GetComponent<Image>();
				m_valueImage.gameObject.SetActive(true);
				m_valueImage.color = UiColors.White;
				break;
			case 1:
				m_valueImage = m_valueEntries[3].transform.GetChild(0).GetComponent<Image>();
				m_valueImage.gameObject.SetActive(true);
				m_valueImage.color = UiColors.LightLime;
				break;
			case 2:
				m_valueImage = m_valueEntries[4].transform.GetChild(0).GetComponent<Image>();
				m_valueImage.gameObject.SetActive(true);
				m_valueImage.color = UiColors.LightLime;
				break;
			case -1:
				m_valueImage = m_valueEntries[1].transform.GetChild(0).GetComponent<Image>();
				m_valueImage.gameObject.SetActive(true);
				m_valueImage.color = UiColors.LightLime;
				break;
			case -2:
				m_valueImage = m_valueEntries[0].transform.GetChild(0).GetComponent<Image>();
				m_valueImage.gameObject.SetActive(true);
				m_valueImage.color = UiColors.LightLime;
				break;
			default:
				break;
		}
	}
}
