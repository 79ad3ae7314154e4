using System;

public class DebugScreenAnimations2 : ScreenAnimations
{
    public override void Show(Action onComplete)
    {
        GameLog.Write("Show Screen Animation here");
        onComplete.Invoke();
    }

    public override void Hide(Action onComplete)
    {
        GameLog.Write("Hide Screen Animation here");
        onComplete.Invoke();
    }
}
