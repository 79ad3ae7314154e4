/*
 * Staggers fade-and-slide animations across the child rows of this object using DOTween. Awake
 * wraps each direct child in a ListEntry that caches its background Image, its descendant texts
 * and images, and their original local X positions. FadeInEntries snaps every row to the start
 * alpha and shifts it left, then tweens the rows back one after another. FadeOutEntries tweens
 * them toward the fade-out alpha and offset. Both run as coroutines and invoke the given callback
 * after the last interval and the finish delay.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using System;

public class EntryListFader : MonoBehaviour
{
	[SerializeField]
	private float m_startAlpha;
	[SerializeField]
	private float m_targetAlpha = 1;
	[SerializeField]
	private float m_fadeInTime = 0.5f;
	[SerializeField]
	private float m_fadeInDelay;
	[SerializeField]
	private float m_fadeInInterval = 0.25f;
	[SerializeField]
	private float m_fadeInFinishDelay;
	[SerializeField]
	private Ease m_fadeInEase = Ease.OutExpo;
	[SerializeField]
	private float m_moveInTime = 0.5f;
	[SerializeField]
	private float m_moveInAmount = 64;
	[SerializeField]
	private Ease m_moveInEase = Ease.OutExpo;

	[SerializeField]
	private float m_fadeOutAlpha;
	[SerializeField]
	private float m_fadeOutTime = 0.5f;
	[SerializeField]
	private float m_fadeOutDelay;
	[SerializeField]
	private float m_fadeOutInterval;
	[SerializeField]
	private float m_fadeOutFinishDelay;
	[SerializeField]
	private Ease m_fadeOutEase = Ease.InExpo;
	[SerializeField]
	private float m_moveOutTime = 0.5f;
	[SerializeField]
	private float m_moveOutAmount = -128;
	[SerializeField]
	private Ease m_moveOutEase = Ease.InExpo;

	/// <summary>
	/// Awake appends one entry per direct child in sibling order, and that order is the order in
	/// which rows animate.
	/// </summary>
	[SerializeField]
	private List<ListEntry> m_entries = new List<ListEntry>();

	/// <summary>
	/// These are write-only overrides of the inspector values. The coroutines read the fields as
	/// they reach each step, so values set before a fade call apply to that run.
	/// </summary>
	public float MoveInAmount { set { m_moveInAmount = value; } }
	public float MoveOutAmount { set { m_moveOutAmount = value; } }
	public float FadeInTime { set { m_fadeInTime = value; } }
	public float MoveInTime { set { m_moveInTime = value; } }
	public float FadeInInterval { set { m_fadeInInterval = value; } }

    private void Awake()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
			ListEntry listEntry = new ListEntry(transform.GetChild(i).gameObject);
			m_entries.Add(listEntry);
        }
    }

	public void FadeInEntries(Action action)
    {
		StartCoroutine(WaitForFadeInFinish(action));
    }

	/// <summary>
	/// The callback is timed only by the waits: delay + rows × interval + finish delay. For
	/// example, 4 rows with a 0.25 s interval give delay + 1.0 s + finish delay. It does not wait
	/// for the tweens, which may still be running when it fires.
	/// </summary>
	IEnumerator WaitForFadeInFinish(Action action)
    {
		for (int i = 0; i < m_entries.Count; i++)
        {
			// Alphas and positions are reset before the delay so rows stay hidden and shifted
			// while it runs. For example, a label at X 100 with a move-in of 64 starts at 36 and
			// slides back to 100.
			m_entries[i].m_background.color = new Color(m_entries[i].m_background.color.r, m_entries[i].m_background.color.g, m_entries[i].m_background.color.b, m_startAlpha);
			if (m_entries[i].m_labels.Count > 0)
			{
				for (int j = 0; j < m_entries[i].m_labels.Count; j++)
				{
					m_entries[i].m_labels[j].color = new Color(m_entries[i].m_labels[j].color.r, m_entries[i].m_labels[j].color.g, m_entries[i].m_labels[j].color.b, m_startAlpha);
					// Index j works in both lists because ListEntry builds each label list and its
					// original-X list in the same loop.
					m_entries[i].m_labels[j].rectTransform.localPosition = new Vector2(m_entries[i].m_labelOriginalPositions[j] - m_moveInAmount, m_entries[i].m_labels[j].rectTransform.localPosition.y);
				}
			}
			if (m_entries[i].m_images.Count > 0)
			{
				for (int j = 0; j < m_entries[i].m_images.Count; j++)
				{
					m_entries[i].m_images[j].color = new Color(m_entries[i].m_images[j].color.r, m_entries[i].m_images[j].color.g, m_entries[i].m_images[j].color.b, m_startAlpha);
					m_entries[i].m_images[j].rectTransform.localPosition = new Vector2(m_entries[i].m_imageOriginalPositions[j] - m_moveInAmount, m_entries[i].m_images[j].rectTransform.localPosition.y);
				}
			}
		}

		yield return new WaitForSeconds(m_fadeInDelay);

		// All tweens of one row start together; the wait at the end of each pass delays the next
		// row.
		for (int i = 0; i < m_entries.Count; i++)
        {
			m_entries[i].m_background.DOFade(m_targetAlpha, m_fadeInTime).SetEase(m_fadeInEase);
			if (m_entries[i].m_labels.Count > 0)
            {
				for (int j = 0; j < m_entries[i].m_labels.Count; j++)
				{
					m_entries[i].m_labels[j].DOFade(m_targetAlpha, m_fadeInTime).SetEase(m_fadeInEase);
					m_entries[i].m_labels[j].rectTransform.DOLocalMoveX(m_entries[i].m_labelOriginalPositions[j], m_moveInTime).SetEase(m_moveInEase);
				}				
			}
			if (m_entries[i].m_images.Count > 0)
            {
				for (int j = 0; j < m_entries[i].m_images.Count; j++)
				{
					m_entries[i].m_images[j].DOFade(m_targetAlpha, m_fadeInTime).SetEase(m_fadeInEase);
					m_entries[i].m_images[j].rectTransform.DOLocalMoveX(m_entries[i].m_imageOriginalPositions[j], m_moveInTime).SetEase(m_moveInEase);
				}
			}
			
			yield return new WaitForSeconds(m_fadeInInterval);
        }

		yield return new WaitForSeconds(m_fadeInFinishDelay);

		// action must not be null, since it is invoked directly.
		action();
	}

	public void FadeOutEntries(Action action)
    {
		StartCoroutine(WaitForFadeOutFinish(action));
	}

	/// <summary>
	/// Unlike fade-in, this sets no starting values, so tweens begin from each row's current state.
	/// The target X is the original X plus m_moveOutAmount, so the default of -128 moves rows left.
	/// A zero interval lets all rows start almost together.
	/// </summary>
	IEnumerator WaitForFadeOutFinish(Action action)
    {
		yield return new WaitForSeconds(m_fadeOutDelay);

		for (int i = 0; i < m_entries.Count; i++)
		{
			m_entries[i].m_background.DOFade(m_fadeOutAlpha, m_fadeOutTime).SetEase(m_fadeOutEase);
			if (m_entries[i].m_labels.Count > 0)
			{
				for (int j = 0; j < m_entries[i].m_labels.Count; j++)
				{
					m_entries[i].m_labels[j].DOFade(m_fadeOutAlpha, m_fadeOutTime).SetEase(m_fadeOutEase);
					m_entries[i].m_labels[j].rectTransform.DOLocalMoveX(m_entries[i].m_labelOriginalPositions[j] + m_moveOutAmount, m_moveOutTime).SetEase(m_moveOutEase);
				}
			}
			if (m_entries[i].m_images.Count > 0)
			{
				for (int j = 0; j < m_entries[i].m_images.Count; j++)
				{
					m_entries[i].m_images[j].DOFade(m_fadeOutAlpha, m_fadeOutTime).SetEase(m_fadeOutEase);
					m_entries[i].m_images[j].rectTransform.DOLocalMoveX(m_entries[i].m_imageOriginalPositions[j] + m_moveOutAmount, m_moveOutTime).SetEase(m_moveOutEase);
				}
			}

			yield return new WaitForSeconds(m_fadeOutInterval);
		}

		yield return new WaitForSeconds(m_fadeOutFinishDelay);

		action();
	}

	[Serializable]
	private class ListEntry
    {
		public GameObject m_mainObject;
		public Image m_background;
		public List<TextMeshProUGUI> m_labels;
		public List<float> m_labelOriginalPositions = new List<float>();
		public List<Image> m_images;
		public List<float> m_imageOriginalPositions = new List<float>();

		public ListEntry(GameObject m_mainObject)
        {
			this.m_mainObject = m_mainObject;
			m_background = m_mainObject.GetComponent<Image>();
			m_labels = m_mainObject.GetComponentsInChildren<TextMeshProUGUI>().ToList();
			// GetComponentsInChildren also returns the row's own Image, so the background is
			// removed below; it is then only faded, never moved. Components on inactive children
			// are skipped and never animated.
			m_images = m_mainObject.GetComponentsInChildren<Image>().ToList();

			if (m_labels != null)
			{
				for (int i = 0; i < m_labels.Count(); i++)
				{
					// Positions are captured once, so every later tween returns to the layout from
					// this moment.
					m_labelOriginalPositions.Add(m_labels[i].rectTransform.localPosition.x);
				}
			}

			if (m_images != null)
			{
				m_images.Remove(m_background);
				for (int i = 0; i < m_images.Count(); i++)
				{
					m_imageOriginalPositions.Add(m_images[i].rectTransform.localPosition.x);
				}
			}
		}
    }
}
