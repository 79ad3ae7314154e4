/*
 * Sequences the route selection screen's show and hide animations with coroutines and DOTween
 * fades, and calls the caller's action when each sequence ends. Show activates the object and
 * fades the navigation buttons in, or hides them when there is at most one mountain. It then waits
 * POPUP_TIME and fades in every controls region. Hide fades the buttons and controls out together
 * and calls back after FADE_TIME. The controls display is made visible on show, and is made
 * invisible only when the previous button's fade-out completes.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RouteSelectionAnimation : ScreenAnimations
{
	[SerializeField] private RouteSelectionScreen m_routeSelectionScreen;
	[SerializeField] private ImageTextFader m_controlsDisplays;
	[SerializeField] private Image m_nextButton;
	[SerializeField] private Image m_previousButton;

	//Animation time constants
	private const float POPUP_TIME = 0.5f;
	private const float FADE_TIME = 0.25f;

	//Animation constants
	private const float CONTROL_FADE_DURATION = 0.5f;
	private const float CONTROL_FADE_OUT_DURATION = 0.25f;

	public override void Show(System.Action a)
	{
		// Activation has to come first, because Unity cannot start a coroutine on an inactive
		// GameObject.
		gameObject.SetActive(true);
		StartCoroutine(ShowSubscreenCoro(a));
	}

	IEnumerator ShowSubscreenCoro(System.Action a)
	{
		ShowNavigationButtons();
		yield return new WaitForSeconds(POPUP_TIME);

		m_controlsDisplays.FadeIn(ImageTextFader.Region.All);
		a();
	}

	public override void Hide(System.Action a)
	{
		StartCoroutine(HideSubscreenCoro(a));
	}
	
	IEnumerator HideSubscreenCoro(System.Action a)
	{
		FadeOutNavigationButtons();
		m_controlsDisplays.FadeOut(ImageTextFader.Region.All);
		yield return new WaitForSeconds(FADE_TIME);
		
		a();
	}

	public void ShowNavigationButtons()
	{
		ToggleControlsDisplay();
		if (TrackSelector.MountainCount > 1)
		{
			// Zero-duration fades set alpha to 0 before the buttons are activated. Without them
			// the buttons could appear at full opacity before fading in over
			// CONTROL_FADE_DURATION.
			m_nextButton.DOFade(0, 0);
			m_previousButton.DOFade(0, 0);
			m_nextButton.gameObject.SetActive(true);
			m_previousButton.gameObject.SetActive(true);
			m_nextButton.DOFade(1, CONTROL_FADE_DURATION);
			m_previousButton.DOFade(1, CONTROL_FADE_DURATION);
		}
		else
		{
			m_nextButton.gameObject.SetActive(false);
			m_previousButton.gameObject.SetActive(false);
		}

	}

	public void FadeOutNavigationButtons()
	{
		m_nextButton.DOFade(0, CONTROL_FADE_OUT_DURATION);
		// Both tweens share one duration and end together, so the completion callback sits on only
		// one of them.
		m_previousButton.DOFade(0, CONTROL_FADE_OUT_DURATION).OnComplete(TogglePressForwardController);

	}

	void TogglePressForwardController()
	{
		m_controlsDisplays.SetVisible(false);
	}

	void ToggleControlsDisplay()
	{
		m_controlsDisplays.SetVisible(true);
	}
}
