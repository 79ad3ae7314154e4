/*
 * Cross-fades between two stacked preview images, so a new mountain or time-of-day picture fades
 * in while the old one fades out. m_testFlip records which image is in front: true means image 1
 * and false means image 2. Each swap loads the hidden image and flips the flag. The animators are
 * cached in Awake, so the other methods need the component to have woken.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class RoutePreviewDisplay : MonoBehaviour
{
	[SerializeField] private Image m_background;
	[SerializeField] private Image m_previewImage_1;
	[SerializeField] private Image m_previewImage_2;

	[SerializeField] private float m_fadeInTime;
	[SerializeField] private float m_fadeOutTime;
	[SerializeField] private float m_changeTime;
	
	private bool m_testFlip = false;
	private UIFadeMover m_preview1Animator;
	private UIFadeMover m_preview2Animator;
	
	private void Awake()
	{
		m_preview1Animator = m_previewImage_1.GetComponent<UIFadeMover>();
		m_preview2Animator = m_previewImage_2.GetComponent<UIFadeMover>();
	}

	private void ChangeMountainPreviewImage(Sprite image)
	{
		//Switches the image for the new mountain smoothly
		if (m_testFlip == true)
		{
			// The old front image fades out first, then the new sprite goes onto the hidden image
			// before it fades in.
			m_preview1Animator.SetupFadeOut(true);
			m_previewImage_2.sprite = image;
			m_previewImage_2.gameObject.SetActive(true);
			m_preview2Animator.SetupFadeIn();
			m_testFlip = false;
		}

		else if (m_testFlip == false)
		{
			m_preview2Animator.SetupFadeOut(true);
			m_previewImage_1.sprite = image;
			m_previewImage_1.gameObject.SetActive(true);
			m_preview1Animator.SetupFadeIn();
			m_testFlip = true;
		}
	}

	//Called when changing mountains next/previous, as opposed to when selecting a different time of day.
	public void RefreshPreview()
	{
		// Always uses the day Picture; ShowPreviewForTimeOfDay picks the night image when one is
		// needed.
		ChangeMountainPreviewImage(TrackSelector.GetCurrentMountain().Details.Picture);
	}

	public void ShowPreviewForTimeOfDay()
	{
		if (TrackSelector.TimeOfDay == Sides.Night)
			ChangeMountainPreviewImage(TrackSelector.GetCurrentMountain().Details.NightPreviewImage);
		else
			ChangeMountainPreviewImage(TrackSelector.GetCurrentMountain().Details.Picture);
	}

	public void FadeIn()
	{
		gameObject.SetActive(true);
		if (TrackSelector.TimeOfDay == Sides.Night)
			m_previewImage_1.sprite = TrackSelector.GetCurrentMountain().Details.NightPreviewImage;
		else
			m_previewImage_1.sprite = TrackSelector.GetCurrentMountain().Details.Picture;

		// Image 1 becomes the front image, matching the m_testFlip value set below, and image 2 is
		// faded out.
		m_preview1Animator.SetupFadeIn(m_fadeInTime, Ease.Linear);
		m_preview2Animator.SetupFadeOut(true);

		m_background.DOFade(1, m_fadeInTime);

		m_testFlip = true;
	}

	public void FadeOut()
	{
		if (m_testFlip == true)
		{
			// Image 2 snaps to transparent while image 1 and the background fade over
			// m_fadeOutTime; the GameObject stays active.
			m_previewImage_2.DOFade(0, 0);
			m_previewImage_1.DOFade(0, m_fadeOutTime);
		}
		else if (m_testFlip == false)
		{
			m_previewImage_2.DOFade(0, 0);
			m_previewImage_1.DOFade(0, m_fadeOutTime);
		}

		m_background.DOFade(0, m_fadeOutTime);
	}

	private void OnTweenCompleted()
	{
		gameObject.SetActive(false);
	}

	public void SetButtonInteractable(bool isButtonInteractable)
	{
		// Only the front image's Button changes, so call this after any swap; the hidden image
		// keeps its previous setting.
		if (isButtonInteractable == false)
		{
			if (m_testFlip == true)
			{
				m_previewImage_1.GetComponent<Button>().interactable = false;
			}
			else
			{
				m_previewImage_2.GetComponent<Button>().interactable = false;
			}
		}
		else
		{
			if (m_testFlip == true)
			{
				m_previewImage_1.GetComponent<Button>().interactable = true;
			}
			else
			{
				m_previewImage_2.GetComponent<Button>().interactable = true;
			}
		}
	}

}
