/*
 * Base attribute types for settings controls. SettingAttribute holds a label key, a sort order and
 * a platform mask that only subclass constructors can set, and ControlAttribute adds the control
 * kind and a default state flag.
 */
using System;
using System.Diagnostics;
using Pelnevia.Platforms;

public abstract class SettingAttribute : System.Attribute
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] string locaCache;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] int sortIndex;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] TargetPlatform platform;

    public string Label
    {
        get => locaCache;
        protected set => locaCache = value;
    }
    public int Order
    {
        get => sortIndex;
        protected set => sortIndex = value;
    }
    public TargetPlatform Platform
    {
        get => platform;
        protected set => platform = value;
    }
}
public abstract class ControlAttribute : SettingAttribute
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] bool defaultState;

    public abstract RaceState2 Kind { get; }

    /// <summary>
    /// Subclass constructors pass their immediately argument here.
    /// </summary>
    public bool DefaultState { get => defaultState; protected set => defaultState = value; }
}
