/*
 * Fades every active Image and TextMeshProUGUI under this object in or out with DOTween, and
 * slides its RectTransform in from an offset. A fade-out can also deactivate the object after the
 * fade time through a coroutine. A later fade-in cancels that coroutine, so the object is not
 * turned off in the middle of appearing. Each parameterless or shorter overload fills in the
 * serialized defaults.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Script that animates the move in / out of the UI, in particular during transitions between menues.
/// </summary>
public class UIFadeMover : MonoBehaviour
{
    [SerializeField]
    private float m_defaultFadeInTime = 0.5f;

    [SerializeField]
    private Ease m_defaultFadeInEase = Ease.InExpo;

    [SerializeField]
    private float m_defaultFadeOutTime = 0.5f;

    [SerializeField]
    private Ease m_defaultFadeOutEase = Ease.OutExpo;

    [SerializeField]
    private float m_defaultMovement = 256;

    [SerializeField]
    private float m_defaultMoveInTime = 0.5f;

    [SerializeField]
    private Ease m_defaultMoveInEase = Ease.OutBack;

    [SerializeField]
    private int m_defaultMovementDirection = 1;

    /// <summary>
    /// Set by SetupFadeOut when disable is requested; SetupFadeIn stops it and clears it.
    /// </summary>
    private Coroutine m_disableRoutine;

    public void SetupFadeIn()
    {
        SetupFadeIn(m_defaultFadeInTime, m_defaultFadeInEase);
    }

    public void SetupFadeIn(float time, Ease ease)
    {
        if (m_disableRoutine != null)
        {
            StopCoroutine(m_disableRoutine);
            m_disableRoutine = null;
        }
        // Activated before the lookups below, because GetComponentsInChildren skips inactive
        // objects by default.
        gameObject.SetActive(true);

        Image[] imageComponents = GetComponentsInChildren<Image>();
        TextMeshProUGUI[] textComponents = GetComponentsInChildren<TextMeshProUGUI>();

        if (imageComponents.Length > 0)
        {
            for (int i = 0; i < imageComponents.Length; i++)
            {
                // ChangeStartValue makes each fade start from alpha 0 whatever its current alpha;
                // the -1 keeps the given duration.
                imageComponents[i].DOFade(1, time).ChangeStartValue(0f, -1f).SetEase(ease);
            }
        }

        if (textComponents.Length > 0)
        {
            for (int i = 0; i < textComponents.Length; i++)
            {
                textComponents[i].DOFade(1, time).ChangeStartValue(0f, -1f).SetEase(ease);
            }
        }
    }

    public void SetupFadeOut()
    {
        SetupFadeOut(m_defaultFadeOutTime, m_defaultFadeOutEase, false);
    }

    public void SetupFadeOut(bool disable)
    {
        SetupFadeOut(m_defaultFadeOutTime, m_defaultFadeOutEase, disable);
    }

    public void SetupFadeOut(float time, Ease ease)
    {
        SetupFadeOut(time, ease, false);
    }

    public void SetupFadeOut(float time, Ease ease, bool disable)
    {
        Image[] imageComponents = GetComponentsInChildren<Image>();
        TextMeshProUGUI[] textComponents = GetComponentsInChildren<TextMeshProUGUI>();

        if (imageComponents.Length > 0)
        {
            for (int i = 0; i < imageComponents.Length; i++)
            {
                // Fade-out starts from the current alpha, so a half-faded element continues from
                // there.
                imageComponents[i].DOFade(0, time).SetEase(ease);
            }
        }

        if (textComponents.Length > 0)
        {
            for (int i = 0; i < textComponents.Length; i++)
            {
                textComponents[i].DOFade(0, time).SetEase(ease);
            }
        }

        // A coroutine cannot be started on an inactive object, so the delayed deactivation is
        // skipped when the object is not active in the hierarchy.
        if (disable && gameObject.activeInHierarchy)
        {
            m_disableRoutine = StartCoroutine(DisableAfter(time));
        }
    }

    private IEnumerator DisableAfter(float time)
    {
        yield return new WaitForSeconds(time);
        gameObject.SetActive(false);
    }


    public void SetupBlendableAnimation()
    {
        SetupBlendableAnimation(m_defaultMovement, m_defaultMoveInTime, m_defaultMoveInEase, m_defaultMovementDirection);
    }

    public void SetupBlendableAnimation(float movement, float moveInTime, Ease moveInEase, int direction)
    {
        // Example: movement 256 with direction 1 gives +256 on x. The object is first moved by
        // -256 with a zero-length tween, then moved back by +256 over moveInTime, ending where it
        // started. Blendable moves add together, so other blendable moves on it still apply.
        var animationMovement = new Vector3(movement * direction, 0, 0);

        RectTransform rect = GetComponent<RectTransform>();

        rect.DOBlendableMoveBy(-animationMovement, 0f, false);
        gameObject.SetActive(true);
        rect.DOBlendableMoveBy(animationMovement, moveInTime, false).SetEase(moveInEase);
    }
}
