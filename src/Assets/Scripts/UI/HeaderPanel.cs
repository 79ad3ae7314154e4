/*
 * Animates a header bar in and out as a transition: Subscribe shows it and Unsubscribe hides it,
 * and each calls back after a 0.5 second coroutine. Both share the isAnimating flag, so a call
 * made while either routine runs is ignored and its callback is never invoked. Header and
 * subheader text slide and fade in separately through SetHeader and SetSubheader.
 */
using System;
using System.Collections;
using Pelnevia.Platforms;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class HeaderPanel : MonoBehaviour, IActionSubscriber
{
    bool isAnimating;
    [SerializeField]
    private Image m_background;
    [SerializeField]
    private Image m_darkbackground;
    [SerializeField]
    private TextMeshProUGUI m_header;
    [SerializeField]
    private TextMeshProUGUI m_subheader;
    [SerializeField]
    private List<Image> m_navigation;

    /// <summary>
    /// Starts the background, header and dark background fully transparent. The subheader and
    /// navigation images keep their authored alpha until animated.
    /// </summary>
    private void Awake()
    {
        m_background.color = new Color(m_background.color.r, m_background.color.g, m_background.color.b, 0f);
        m_header.color = new Color(m_header.color.r, m_header.color.g, m_header.color.b, 0f);
        m_darkbackground.color = new Color(m_darkbackground.color.r, m_darkbackground.color.g, m_darkbackground.color.b, 0f);
    }

    public void Subscribe(Action callback)
    {
        if(!isAnimating)
        {
            m_background.DOFade(0f, 0f);
            m_header.DOFade(0f, 0f);
            // The object is activated before the coroutine starts, since Unity cannot run
            // coroutines on an inactive object.
            gameObject.SetActive(true);
            StartCoroutine(ShowRoutine(callback));
        }
    }
    public void Unsubscribe(Action callback)
    {
        if (!isAnimating)
        {
            StartCoroutine(HideRoutine(callback));
        }
    }

    /// <summary>
    /// The header text is not faded in here; it stays transparent until SetHeader is called.
    /// </summary>
    IEnumerator ShowRoutine(Action callback)
    {
        isAnimating = true;
        for (int i = 0; i < m_navigation.Count; i++)
        {
            m_navigation[i].DOFade(0f, 0f);
        }
        m_background.DOFade(1f, 0.5f).SetEase(Ease.OutQuad);
        for (int i = 0; i < m_navigation.Count; i++)
        {
            m_navigation[i].DOFade(1f, 0.5f);
        }
        yield return new WaitForSeconds(0.5f);
        // The flag is cleared before the callback, so the callback itself may start another
        // transition.
        isAnimating = false;
        callback();
    }

    IEnumerator HideRoutine(Action callback)
    {
        isAnimating = true;
        for (int i = 0; i < m_navigation.Count; i++)
        {
            m_navigation[i].DOFade(0f, 0.5f);
        }
        FadeOutHeader();
        yield return new WaitForSeconds(0.5f);
        isAnimating = false;
        callback();
    }


    public void SetHeader(string text)
    {
        m_header.GetComponent<TMPLocalizer>().SetLocaKey(text);
        // Snaps the text to x 64 and alpha 0, then slides it to x 128 while fading it in over 0.5
        // seconds.
        m_header.rectTransform.DOAnchorPosX(64f, 0f);
        m_header.DOFade(0f, 0f);
        m_header.rectTransform.DOAnchorPosX(128f, 0.5f);
        m_header.DOFade(1f, 0.5f);
    }
    void FadeOutHeader()
    {
        m_header.DOFade(0f, 0.5f).SetEase(Ease.OutQuad);
        m_background.DOFade(0f, 0.5f).SetEase(Ease.OutQuad);
        m_subheader.DOFade(0f, 0.5f).SetEase(Ease.OutQuad);
    }

    public void SetSubheader(string text)
    {
        m_subheader.GetComponent<TextMeshProUGUI>().text = text;
        m_subheader.gameObject.SetActive(true);
        m_subheader.rectTransform.DOAnchorPosX(64f, 0f);
        m_subheader.DOFade(0f, 0f);
        m_subheader.rectTransform.DOAnchorPosX(128f, 0.5f);
        m_subheader.DOFade(1f, 0.5f);
    }
    public void SetDarkBackgroundVisible(bool visible)
    {
        if (visible)
        {
            // Fades to 60 percent opacity rather than fully opaque.
            m_darkbackground.DOFade(0.6f, 0.5f).SetEase(Ease.OutQuad); ;
        }
        else
        {
            m_darkbackground.DOFade(0f, 0.5f).SetEase(Ease.OutQuad);
        }
    }
}
