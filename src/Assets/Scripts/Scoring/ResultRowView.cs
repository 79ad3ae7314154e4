/*
 * One section row of the results list. It shows a value plus at most one improvement: a rank gain
 * or a time gain, depending on which SetImprovement overload is called.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ResultRowView : MonoBehaviour
{
	[SerializeField]
	private TextMeshProUGUI m_sectionNr;
	[SerializeField]
	private TextMeshProUGUI m_value;
	[SerializeField]
	private TextMeshProUGUI m_improvementRank;
	[SerializeField]
	private TextMeshProUGUI m_improvementTime;
	[SerializeField]
	private Image m_improvementIcon;

	/// <summary>SHOW / HIDE ITS AN ACTIVE COMPONENT</summary>
	private bool m_isVisible = true;

	public string SectionNrText
	{
		set
		{
			m_sectionNr.text = value;
		}
	}

	public string ValueText
	{
		set
		{
			m_value.text = value;
		}
	}

	public bool IsVisible
	{
		get
        {
			return m_isVisible;
		}
		set
        {
			m_isVisible = value;
			gameObject.SetActive(value);
		}
	}

	/// <summary>
	/// The improvement texts are not recoloured here.
	/// </summary>
	public void SetColor(Color c)
    {
		m_sectionNr.color = c;
		m_value.color = c;
		m_improvementIcon.color = c;
    }

	public void SetImprovement(long improvement)
	{
		if (improvement > 0)
		{
			// For example, 4 shows "+4". Zero or less shows no rank improvement.
			m_improvementRank.text = "+" + improvement;
			ShowImprovement(ImprovementKind.Rank);
		}
		else
		{
			ShowImprovement(ImprovementKind.None);
		}
	}

	public void SetImprovement(float improvement)
	{
		if (improvement < 0f)
		{
			// For example, -1.5 seconds formats as "-0:01.50", because FormatTime keeps zero
			// minutes by default.
			m_improvementTime.text = TextFormatter2.FormatTime(improvement);
			ShowImprovement(ImprovementKind.Time);
		}
		else
		{
			ShowImprovement(ImprovementKind.None);
		}
	}

	private void ShowImprovement(ImprovementKind type)
	{
		// At most one of the two texts is enabled, and the icon follows the rank text only.
		m_improvementTime.enabled = (type == ImprovementKind.Time);
		m_improvementRank.enabled = (type == ImprovementKind.Rank);
		m_improvementIcon.enabled = (type == ImprovementKind.Rank);
	}

	private enum ImprovementKind
	{
		None = 0,
		Time = 1,
		Rank = 2
	}
}
