/*
 * Shows the current mountain's name, location and height alongside a goal or locked panel, and
 * animates these labels on entry, exit and mountain change. FadeIn and ShiftMountain refresh text
 * and panels from TrackSelector, while FadeOut only animates. Each entry in m_fadeList must carry
 * an Image or a TextMeshProUGUI.
 */
using DG.Tweening;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RouteInformationDisplay : MonoBehaviour
{
	[SerializeField] private UIFadeMover m_goalDisplay;
	[SerializeField] private UIFadeMover m_lockedDisplay;
	[SerializeField] private TextMeshProUGUI m_mountainName;
	[SerializeField] private TextMeshProUGUI m_mountainLocation;
	[SerializeField] private TextMeshProUGUI m_mountainHeight;
	[SerializeField] private List<GameObject> m_fadeList = new List<GameObject>();
	[SerializeField] private List<RectTransform> m_moveList = new List<RectTransform>();
	[SerializeField] private UIFadeMover m_headerLabels;
	[SerializeField] private UIFadeMover m_progressionLabels;
	[SerializeField] private float m_fadeInTime = 0.5f;
	[SerializeField] private float m_fadeOutTime = 0.5f;
	[SerializeField] private Ease m_fadeInEase;
	[SerializeField] private Ease m_fadeOutEase;
	[SerializeField] private float m_labelMovement;
	[SerializeField] private float m_labelMovementTime;
	[SerializeField] private Ease m_labelMovementEase;

	public void FadeIn()
	{
		UpdateText();
		UpdateGoalLockedDisplay();

		gameObject.SetActive(true);
		for (int i = 0; i < m_fadeList.Count; i++)
		{
			// Image is checked first, and anything without one is treated as text. Alpha restarts
			// at 0, so a repeated FadeIn replays the whole fade.
			if (m_fadeList[i].GetComponent<Image>())
				m_fadeList[i].GetComponent<Image>().DOFade(1, m_fadeInTime).ChangeStartValue(0f);
			else
				m_fadeList[i].GetComponent<TextMeshProUGUI>().DOFade(1, m_fadeInTime).ChangeStartValue(0f);
		}
		for (int i = 0; i < m_moveList.Count; i++)
		{
			// Labels start at x = -m_labelMovement and end at 16; with a movement of 40 they slide
			// from -40 to 16.
			m_moveList[i].DOAnchorPosX(16, m_labelMovementTime).SetEase(m_labelMovementEase).ChangeStartValue(-m_labelMovement);
		}
	}

	/// <summary>
	/// Only alphas change and the goal and locked panels fade out; the GameObject stays active.
	/// </summary>
	public void FadeOut()
	{
		for (int i = 0; i < m_fadeList.Count; i++)
		{
			if (m_fadeList[i].GetComponent<Image>())
				m_fadeList[i].GetComponent<Image>().DOFade(0, m_fadeOutTime).SetEase(m_fadeOutEase);
			else
				m_fadeList[i].GetComponent<TextMeshProUGUI>().DOFade(0, m_fadeOutTime).SetEase(m_fadeOutEase);
		}

		m_goalDisplay.SetupFadeOut();
		m_lockedDisplay.SetupFadeOut();
	}

	public void ShiftMountain(int movement, float time, Ease ease)
	{
		// Zero-length fade-outs hide the labels at once, so the fade-in below replays from
		// invisible.
		m_headerLabels.SetupFadeOut(0f, Ease.Linear);
		m_progressionLabels.SetupFadeOut(0f, Ease.Linear);

        for (int i = 0; i < m_moveList.Count; i++)
        {
            // A zero-duration tween snaps each label to -movement before the timed slide back to
            // 0.
            m_moveList[i].DOAnchorPosX(-movement, 0);
            m_moveList[i].DOAnchorPosX(0, time);
        }
	    m_headerLabels.SetupFadeIn();
	    m_progressionLabels.SetupFadeIn();

        // The text changes after the tweens start, so the new mountain's values appear as the
        // labels come back in.
        UpdateText();
		UpdateGoalLockedDisplay();
	}

	private void UpdateText()
	{
		m_mountainName.text = Localizer.Translate(TrackSelector.GetCurrentMountain().Details.Title.ToString());
		m_mountainLocation.text = Localizer.Translate(TrackSelector.GetCurrentMountain().Details.MountainLocation.ToString());
		// Height is the raw number followed by a space and the translated meters word, for example
		// "2500 " and then that word.
		m_mountainHeight.text = TrackSelector.GetCurrentMountain().Details.MountainHeight.ToString() + " " + Localizer.Translate("GENERIC_METERS");
	}

	private void UpdateGoalLockedDisplay()
	{
		// Exactly one of the goal and locked panels stays visible.
		if (TrackSelector.GetCurrentMountain().IsEnabledForActiveMode)
		{
			m_goalDisplay.SetupBlendableAnimation();
			m_lockedDisplay.gameObject.SetActive(false);
		}
		else
		{
			m_goalDisplay.gameObject.SetActive(false);
			m_lockedDisplay.SetupBlendableAnimation();
		}
	}
}
