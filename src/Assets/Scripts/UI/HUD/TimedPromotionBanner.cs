/*
 * Shows a promotion banner for a fixed time once the coupon mail check passes. Start hides it and
 * waits m_checkDelay seconds. With mail status READY it subscribes Open to the
 * mail-service-connected event; otherwise it opens at once if a coupon code has been sent. Open
 * fades the banner in and starts a coroutine that fades it out after m_visibleDuration and closes
 * it one second later.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class TimedPromotionBanner : MonoBehaviour, IActionGate
{
    [SerializeField]
    [Range(0, 3)]
    private int m_priority = 3;
    public int Priority => m_priority;

    [SerializeField]
    private float m_checkDelay = 5f;
    [SerializeField]
    private float m_visibleDuration = 10.0f;

    public bool IsLocked => false;

    private bool m_isVisible = false;
    public bool IsVisible
    {
        get => m_isVisible;
        private set => m_isVisible = value;
    }

    private CanvasGroup m_canvasGroup;
    private Animator m_animator;
    private bool m_registered = false;

    private IEnumerator Start()
    {
        m_canvasGroup = GetComponentInChildren<CanvasGroup>(true);
        m_animator = GetComponent<Animator>();

        Close();

        yield return new WaitForSeconds(m_checkDelay);

        if (AppVersion.GetMailStatus() == PlatformStatus.READY)
        {
            EventBus.AddListener(FeedbackEvent.MAIL_SERVICE_CONNECTED, Open);
        }
        else if (AppVersion.HasCouponCodeBeenSent())
        {
            Open();
        }
    }

    /// <summary>
    /// Unsubscribes itself first, so a later connected event cannot reopen the banner; ResetTrigger
    /// clears a pending FadeOut before FadeIn is set.
    /// </summary>
    public void Open()
    {
        IsVisible = true;
        m_registered = true;
        EventBus.RemoveListener(FeedbackEvent.MAIL_SERVICE_CONNECTED, Open);

        m_canvasGroup.gameObject.SetActive(true);

        m_animator.ResetTrigger("FadeOut");
        m_animator.SetTrigger("FadeIn");

        StartCoroutine(HideBonusAfterDuration());
    }

    private IEnumerator HideBonusAfterDuration()
    {
        yield return new WaitForSeconds(m_visibleDuration);

        m_animator.ResetTrigger("FadeIn");
        m_animator.SetTrigger("FadeOut");

        yield return new WaitForSeconds(1f);

        Close();
    }

    public void Close()
    {
        IsVisible = false;
        m_canvasGroup.gameObject.SetActive(false);
    }

    /// <summary>
    /// Removes the listener in case the event never fired before the banner was destroyed.
    /// </summary>
    private void OnDestroy()
    {
        EventBus.RemoveListener(FeedbackEvent.MAIL_SERVICE_CONNECTED, Open);
    }

    public void OpenLinkAndHide()
    {
        Application.OpenURL(AppVersion.GetCouponMailURL());
        Close();
    }
}
