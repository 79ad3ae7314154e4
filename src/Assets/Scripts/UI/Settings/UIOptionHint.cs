/*
 * Marks a property as a hint control; it never sets DefaultState, so that stays false.
 */
using System;
using Pelnevia.Platforms;

[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
public class HintAttribute : ControlAttribute
{
    public HintAttribute(string locaCache, int sortIndex = 0, TargetPlatform targetPlatform = TargetPlatform.Everything)
    {
        Label = locaCache;
        Order = sortIndex;
        Platform = targetPlatform;
    }

    public override RaceState2 Kind => RaceState2.Hint;
}
