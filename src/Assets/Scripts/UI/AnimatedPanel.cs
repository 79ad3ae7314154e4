/*
 * Shows and hides a panel by starting header and entry-list fades together, handing the caller's
 * callback to the list fader.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Pelnevia.Framework;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;
using Rewired;
using Pelnevia.Platforms;

public class AnimatedPanel :MonoBehaviour, IActionSubscriber
{
    private bool isAnimating;
    [SerializeField]
    private PanelFadeAnimator m_animatedHeader;
    [SerializeField]
    private EntryListFader m_animatedList;
    private RectTransform rectTransform;

    public void Subscribe(Action a)
    {
        // Activation comes first, since an inactive object cannot start coroutines.
        base.gameObject.SetActive(true);
        base.StartCoroutine(ShowRoutine(a));
    }

    public void Unsubscribe(Action a)
    {
        // Hiding never deactivates the GameObject itself.
        base.StartCoroutine(HideRoutine(a));
    }

    private System.Collections.IEnumerator ShowRoutine(Action a)
    {
        m_animatedList.FadeInEntries(a);
        m_animatedHeader.StartFadeIn();
        // Both fades are only started; the coroutine ends one frame later without waiting.
        yield return null;
    }

    private System.Collections.IEnumerator HideRoutine(Action a)
    {
        m_animatedList.FadeOutEntries(a);
        m_animatedHeader.StartFadeOut();
        yield return null;
    }
}
