/*
 * One row of the leaderboard list. Its setters write rank, name, crashes, time and bike straight
 * into their TextMeshPro fields, and setting Icon fetches the sprite through
 * LeaderboardIconProvider. Fades are passed to the RowAnimation on the same GameObject, which
 * Awake initializes and sets to progress 1.
 */
using System.Diagnostics;
using Google2u;
using Pelnevia.Downhill;
using Pelnevia.Downhill.Config;
using Pelnevia.Downhill.Progression;
using Pelnevia.Framework.Social;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class LeaderboardRankEntry : MonoBehaviour
{
	[SerializeField]
	private TextMeshProUGUI m_rank;
	[SerializeField]
	private TextMeshProUGUI m_playerName;
	[SerializeField]
	private TextMeshProUGUI m_crashes;
	[SerializeField]
	private TextMeshProUGUI m_time;
	[SerializeField]
	private TextMeshProUGUI m_bike;
	[SerializeField]
	private Image m_iconImage;
	private RowAnimation m_animation;
	
	/// <summary>SHOW / HIDE ITS AN ACTIVE COMPONENT</summary>
	private bool m_isVisible = true;

	/// <summary>
	/// Hidden from debugger variable views.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string m_playerId;

	public string PlayerId
	{
		get
		{
			return m_playerId;
		}
		set
		{
			m_playerId = value;
		}
	}

	public string RankText
	{
		get
		{
			return m_rank.text;
		}
		set
		{
			m_rank.text = value;
		}
	}

	public string PlayerNameText
	{
		get
		{
			return m_playerName.text;
		}
		set
		{
			m_playerName.text = value;
		}
	}

	public string CrashesText
	{
		get
		{
			return m_crashes.text;
		}
		set
		{
			m_crashes.text = value;
		}
	}

	public string TimeText
	{
		get
		{
			return m_time.text;
		}
		set
		{
			m_time.text = value;
		}
	}

	private UserLeaderboardIcon m_icon;
	public UserLeaderboardIcon Icon
    {
		get => m_icon;

		set
		{
			m_icon = value;
			// Every set sends a new request. While the provider is still loading, each callback is
			// queued in the order it was added, so the icon set last is the one left on the image.
			UpdateLeaderboardIcon();
		}
	}

	public string BikeText
	{
		get
		{
			return m_bike.text;
		}
		set
		{
			m_bike.text = value;
		}
	}

	private void Awake()
	{
		// RowAnimation must sit on the same GameObject, and Awake must have run before FadeIn or
		// FadeOut use m_animation.
		m_animation = GetComponent<RowAnimation>();
		((IRowAnimation)m_animation).Initialize();
		m_animation.SetProgress(1f);
    }

	public bool IsVisible
	{
		set
        {
			m_isVisible = value;
			// The flag records the last value set; the GameObject's active state is what actually
			// shows or hides the row.
			gameObject.SetActive(value);
		}
		get => m_isVisible;
    }

	public void SetColor(Color c)
	{
		m_rank.color = c;
		m_playerName.color = c;
		m_crashes.color = c;
		m_time.color = c;
		m_iconImage.color = c;
		m_bike.color = c;
	}

	public void FadeIn(float fadeInDuration)
	{
		((IRowAnimation)m_animation).FadeIn(fadeInDuration);
	}

	public void FadeOut(float fadeOutDuration)
	{
		((IRowAnimation)m_animation).FadeOut(fadeOutDuration);
	}

	private void UpdateLeaderboardIcon()
	{
		LeaderboardIconProvider.Request(m_icon, delegate(Sprite sprite)
		{
			// A null sprite means no asset was found for this icon, so the image is hidden rather
			// than left showing a previous sprite.
			if (sprite == null)
			{
				m_iconImage.enabled = false;
			}
			else
			{
				m_iconImage.sprite = sprite;
				m_iconImage.enabled = true;
			}
		});
	}
}
