/*
 * Shows the player's rank for one leaderboard scope on the results screen: a rank text, a
 * localized top-percentage line, and a negative improvement value with its icon. Awake adds the
 * AllUsers and AllTime flags to the serialized filter when they are missing. Start then picks the
 * header key from the exact flag combination and sets the translated header one frame later.
 */
using System;
using System.Collections;
using Google2u;
using Pelnevia.Downhill;
using Pelnevia.Framework.Social;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public partial class ResultRankPanel : MonoBehaviour
{
	[SerializeField]
	private TextMeshProUGUI m_header;
	[SerializeField]
	private TextMeshProUGUI m_rank;
	[SerializeField]
	private TextMeshProUGUI m_topPercentage;
	[SerializeField]
	private TextMeshProUGUI m_improvementValue;
	[SerializeField]
	private Image m_improvementIcon;
	[SerializeField]
	private LeaderboardScope m_filter;

	/// <summary>SHOW / HIDE ITS AN ACTIVE COMPONENT</summary>
	private bool m_isVisible = true;

	public LeaderboardScope Filter => m_filter;

	public string RankText
	{
		set
		{
			m_rank.text = value;
		}
	}

	public string TopPercentageText
	{
		set
		{
			// A null value, which FormatCompletion returns for rank 1 or outside the top half,
			// clears the text. A value of "10" becomes the translated GENERIC_TOP text, a space,
			// then "10%".
			m_topPercentage.text = ((value != null) ? (Localizer.Translate(LocalizationTable.rowIds.GENERIC_TOP.ToString()) + " " + value + "%") : string.Empty);
		}
	}

    private void Awake()
    {
        // Each flag is added only when missing, so other bits set in the inspector are kept.
        if ((m_filter & LeaderboardScope.AllUsers) == 0)
        {
            m_filter = (m_filter | LeaderboardScope.AllUsers);
        }
        if ((m_filter & LeaderboardScope.AllTime) == 0)
        {
            m_filter = (m_filter | LeaderboardScope.AllTime);
        }
    }

	private IEnumerator Start()
	{
		string headerText = string.Empty;
		// Only the three listed combinations are accepted. Any other value throws when the
		// coroutine starts, before the header is set.
		switch (m_filter)
		{
		case LeaderboardScope.AllUsers | LeaderboardScope.AllTime:
			headerText = LocalizationTable.rowIds.GENERIC_ALLTIME.ToString();
			break;
		case LeaderboardScope.AllUsers | LeaderboardScope.Monthly:
			headerText = LocalizationTable.rowIds.GENERIC_MONTHLY.ToString();
			break;
		case LeaderboardScope.AllUsers | LeaderboardScope.Daily:
			headerText = LocalizationTable.rowIds.GENERIC_DAILY.ToString();
			break;
		default:
			throw new NotSupportedException("Filter " + m_filter + " not supported on ResultRankEntry!");
		}
		// The header text is assigned on the frame after Start begins.
		yield return null;
		m_header.text = Localizer.Translate(headerText);
	}

	public bool IsVisible
    {
	    set
        {
	        m_isVisible = value;
	        gameObject.SetActive(value);
        }
	    get => m_isVisible;
    }

	public void SetImprovement(long improvement)
	{
		// Only a negative value is shown, as its plain number such as "-3". Zero or a positive
		// value hides both the value and the icon.
		if (improvement < 0)
		{
			m_improvementValue.text = improvement.ToString();
			SetImprovementIconActive(active: true);
		}
		else
		{
			SetImprovementIconActive(active: false);
		}
	}

	private void SetImprovementIconActive(bool active)
    {
        m_improvementValue.enabled = active;
		m_improvementIcon.enabled = active;
    }
}
