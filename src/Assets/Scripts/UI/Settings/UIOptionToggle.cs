/*
 * Attribute describing an on/off setting by label key, order, platform and the immediately flag
 * kept in DefaultState.
 */
using System;
using Pelnevia.Platforms;

[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
public class ToggleAttribute : ControlAttribute
{
    public ToggleAttribute(string locaCache, int sortIndex = 0, bool immediately = false, TargetPlatform targetPlatform = TargetPlatform.Everything)
    {
        Label = locaCache;
        Order = sortIndex;
        Platform = targetPlatform;
        DefaultState = immediately;
    }

    public override RaceState2 Kind => RaceState2.Toggle;
}
