/*
 * Screen animation with no visual effect: Show and Hide only log and then invoke onComplete at
 * once, so callers continue synchronously.
 */
using System;

public class DebugScreenAnimations2 : ScreenAnimations
{
    public override void Show(Action onComplete)
    {
        Log.Write("Show Screen Animation here");
        onComplete.Invoke();
    }

    public override void Hide(Action onComplete)
    {
        Log.Write("Hide Screen Animation here");
        onComplete.Invoke();
    }
}
