using System;

/// <summary>
/// Shows and hides with no animation: it logs and runs the callback at once, so callers continue
/// synchronously.
/// </summary>
public class DebugScreenAnimations : ScreenAnimations
{
    /// <summary>
    /// Delegate on show animation that is invoked on callback
    /// </summary>
    /// <param name="action"> Action to be invokes after animation ends </param>
    public override void Show( Action action )
    {
        Log.Write("Show Screen Animation here");
        action();
    }

    /// <summary>
    /// Delegate on hide animation that is invoked on callback
    /// </summary>
    /// <param name="action"> Action to be invokes after animation ends </param>
    public override void Hide( Action action )
    {
        Log.Write("Hide Screen Animation here");
        action();
    }
}
