/*
 * Attribute describing a slider setting by label key, order, platform, the immediately flag, and
 * its integer range and step; the audio volumes use 0 to 100 in steps of 5.
 */
using System;
using System.Diagnostics;
using Pelnevia.Platforms;

[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
public class SliderAttribute : ControlAttribute
{
    //display values
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] int minInt;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] int maxInt;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] int stepSize;

    /// <summary>
    /// Range and step are stored as given; nothing here checks that the minimum is below the
    /// maximum or that the step is positive.
    /// </summary>
    public SliderAttribute(string locaCache, int minRange, int maxRange, int stepsize, int sortIndex = 0, bool immediately = false, TargetPlatform targetPlatform = TargetPlatform.Everything)
    {
        Label = locaCache;
        Order = sortIndex;
        Platform = targetPlatform;
        DefaultState = immediately;
        MinValue = minRange;
        MaxValue = maxRange;
        Step = stepsize;
    }

    public override RaceState2 Kind => RaceState2.Slider;

    public int MinValue
    {
        get => minInt;
        protected set => minInt = value;
    }
    public int MaxValue
    {
        get => maxInt;
        protected set => maxInt = value;
    }
    public int Step
    {
        get => stepSize;
        protected set => stepSize = value;
    }
}
