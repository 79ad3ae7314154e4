/*
 * Shared enums used across the game. Every member has an explicit value, so reordering members
 * keeps stored or cast values stable.
 */
using System;

public enum SessionState
{
    SmallBag = 0,
}

public enum SlotKind
{
    Off = 0,
    Low = 1,
    Medium = 2,
    High = 3,
}

/// <summary>
/// Codes run from 400 to 405 with no zero member, so default(EventCode) is an unnamed 0.
/// </summary>
public enum EventCode
{
    CrashesPerRunStarted = 400,
    CrashesPerRunFinished = 401,
    AirDistancePerTime = 402,
    AverageSpeed = 403,
    AirDistanceRatio = 404,
    OffTrailRatio = 405,
}

public enum Stage
{
    UI = 0,
    GameplayMode = 1,
    Crash = 2,
    PlayerDeath = 3,
    Finish = 4,
    PlayerPath = 5,
}

public enum Pose
{
    None = 0,
    Personal = 1,
    Daily = 2,
    Weekly = 3,
    Monthly = 4,
    Alltime = 5,
}

public enum Alignment
{
    Left = 0,
    Center = 1,
    Right = 2,
    Unknown = 3,
    IdleNode = 4,
}

public enum ToggleState
{
    Active = 0,
    Suppressed = 1,
    ReadOnly = 2,
}

public enum RaceState2
{
    Idle = 0,
    Start = 1,
    Running = 2,
    Finished = 3,
    Toggle = 4,
    Dropdown = 5,
    Slider = 6,
    Hint = 7,
}

/// <summary>
/// Both is 3, which equals Day | Night, so a Both value also tests true for Day and for Night; None
/// is 0.
/// </summary>
[Flags]
public enum Sides
{
    None = 0,
    Day = 1,
    Night = 2,
    Both = 3,
}

public enum Tier
{
    Undefined = 0,
    Lowest = 1,
    Low = 2,
    Medium = 3,
    High = 4,
    Highest = 5,
}

/// <summary>
/// default(SlotIndex) is Slot0, not Unassigned, because Slot0 holds the zero value. Unassigned (-1)
/// and Overflow (999) lie outside the slot range 0 to 33.
/// </summary>
public enum SlotIndex
{
    Unassigned = -1,
    Slot0 = 0,
    Slot1 = 1,
    Slot2 = 2,
    Slot3 = 3,
    Slot4 = 4,
    Slot5 = 5,
    Slot6 = 6,
    Slot7 = 7,
    Slot8 = 8,
    Slot9 = 9,
    Slot10 = 10,
    Slot11 = 11,
    Slot12 = 12,
    Slot13 = 13,
    Slot14 = 14,
    Slot15 = 15,
    Slot16 = 16,
    Slot17 = 17,
    Slot18 = 18,
    Slot19 = 19,
    Slot20 = 20,
    Slot21 = 21,
    Slot22 = 22,
    Slot23 = 23,
    Slot24 = 24,
    Slot25 = 25,
    Slot26 = 26,
    Slot27 = 27,
    Slot28 = 28,
    Slot29 = 29,
    Slot30 = 30,
    Slot31 = 31,
    Slot32 = 32,
    Slot33 = 33,
    Overflow = 999,
}
