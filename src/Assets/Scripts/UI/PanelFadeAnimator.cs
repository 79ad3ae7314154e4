/*
 * Animates a panel's background Image and header text with DOTween. Fade-in sets the start alphas
 * and shifts the header left, fades in the background, then after a further delay fades the header
 * in and slides it back. Fade-out fades both to zero and slides the header right. ChangeHeaderText
 * swaps the key on the header's TMPLocalizer and replays a short slide-in. Awake caches that
 * component and the header's resting X, which every animation uses as its anchor.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class PanelFadeAnimator : MonoBehaviour
{
	[SerializeField]
	private Image m_background;
	[SerializeField]
	private TextMeshProUGUI m_header;

	[SerializeField]
	private float m_startAlphaBackground;
	[SerializeField]
	private float m_targetAlphaBackground = 1;
	[SerializeField]
	private float m_startAlphaHeader;
	[SerializeField]
	private float m_targetAlphaHeader = 1;
	[SerializeField]
	private float m_fadeInDelay = 0.25f;
	[SerializeField]
	private float m_headerDelay = 0.5f;
	[SerializeField]
	private float m_fadeInTimeBackground = 0.5f;
	[SerializeField]
	private float m_fadeInTimeHeader = 0.5f;
	[SerializeField]
	private Ease m_fadeInEaseBackground = Ease.OutExpo;
	[SerializeField]
	private Ease m_fadeInEaseHeader = Ease.OutExpo;
	[SerializeField]
	private float m_moveInAmount = 128;
	[SerializeField]
	private float m_moveInTime = 0.5f;
	[SerializeField]
	private Ease m_moveInEase = Ease.OutExpo;

	[SerializeField]
	private float m_fadeOutTime = 0.5f;
	[SerializeField]
	private Ease m_fadeOutEase = Ease.InExpo;
	[SerializeField]
	private float m_fadeOutHeaderDelay = 0.25f;
	[SerializeField]
	private float m_moveOutAmount = 128;
	[SerializeField]
	private float m_moveOutTime = 0.5f;
	[SerializeField]
	private Ease m_moveOutEase = Ease.InExpo;

	[SerializeField]
	private float m_changeAmount = 64;
	[SerializeField]
	private float m_changeTime = 0.25f;
	[SerializeField]
	private Ease m_changeEase = Ease.OutExpo;

	private TMPLocalizer m_fitter;
	private float m_originalX;
	/// <summary>
	/// Valid only after Awake has assigned m_fitter.
	/// </summary>
	public string HeaderText { get { return m_fitter.GetKey(); } }

	private void Awake()
	{
		m_fitter = m_header.GetComponent<TMPLocalizer>();
		// The resting X is read once, so if the layout later moves the header, animations still
		// return to this value.
		m_originalX = m_header.rectTransform.localPosition.x;
	}

	public void StartFadeIn()
    {
		StartCoroutine(WaitForFadeIn());
    }

	/// <summary>
	/// With the defaults, the background begins fading at 0.25 s. The header begins at 0.75 s and
	/// slides from originalX - 128 back to originalX.
	/// </summary>
	IEnumerator WaitForFadeIn()
    {
		m_background.color = new Color(m_background.color.r, m_background.color.g, m_background.color.b, m_startAlphaBackground);
		m_header.color = new Color(m_header.color.r, m_header.color.g, m_header.color.b, m_startAlphaHeader);
		m_header.rectTransform.localPosition = new Vector2(m_originalX - m_moveInAmount, m_header.rectTransform.localPosition.y);

		yield return new WaitForSeconds(m_fadeInDelay);

		m_background.DOFade(m_targetAlphaBackground, m_fadeInTimeBackground).SetEase(m_fadeInEaseBackground);

		yield return new WaitForSeconds(m_headerDelay);

		m_header.DOFade(m_targetAlphaHeader, m_fadeInTimeHeader);
		m_header.rectTransform.DOLocalMoveX(m_originalX, m_moveInTime).SetEase(m_moveInEase);
	}

	public void StartFadeOut()
    {
		StartCoroutine(WaitForFadeOut());
    }

	IEnumerator WaitForFadeOut()
    {
		// The background fades to 0 whatever the start alpha fields hold. By default the header
		// follows 0.25 s later and slides to originalX + 128.
		m_background.DOFade(0, m_fadeOutTime).SetEase(m_fadeOutEase);

		yield return new WaitForSeconds(m_fadeOutHeaderDelay);

		m_header.DOFade(0, m_fadeOutTime);
		m_header.rectTransform.DOLocalMoveX(m_originalX + m_moveOutAmount, m_moveOutTime).SetEase(m_moveOutEase);
	}

	/// <summary>
	/// The key is set first, then the header jumps to originalX - m_changeAmount and slides back.
	/// With the defaults, it moves 64 units over 0.25 s.
	/// </summary>
	public void ChangeHeaderText(string text)
    {
		m_fitter.SetLocaKey(text);

		m_header.rectTransform.localPosition = new Vector2(m_originalX - m_changeAmount, m_header.rectTransform.localPosition.y);
		m_header.rectTransform.DOLocalMoveX(m_originalX, m_changeTime).SetEase(m_changeEase);
	}
}
