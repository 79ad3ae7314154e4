using System;
using DG.Tweening;

// Easing curves of FadeAnimator.
public enum FadeCallbacks
{
    EaseIn,
    EaseOut,
    EaseInOut
}

// Tweens a float from one value to another over a duration and hands each step to a setter.
public static class FadeAnimator
{
    public static void Animate(float from, float to, float duration, Action<float> setter)
    {
        // The getter always returns from, so the tween starts at from whatever the setter's target
        // currently holds.
        DOTween.To(() => from, value => setter(value), to, duration).SetEase(Ease.Linear);
    }

    public static void Fade(float from, float to, float duration, Action<float> setter, Action onComplete, FadeCallbacks curve)
    {
        // EaseIn maps to InExpo and EaseOut to OutQuad. Any other value gets InOutCubic.
        Ease ease = curve == FadeCallbacks.EaseIn ? Ease.InExpo : curve == FadeCallbacks.EaseOut ? Ease.OutQuad : Ease.InOutCubic;
        DOTween.To(() => from, value => setter(value), to, duration).SetEase(ease).OnComplete(() =>
        {
            // onComplete is optional; null is skipped.
            if (onComplete != null)
                onComplete();
        });
    }
}
