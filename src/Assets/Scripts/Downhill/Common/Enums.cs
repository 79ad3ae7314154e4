using System;

public enum SessionState
{
    Idle = 0,
    Default = 0,
    SmallBag = Default,
}

public enum SlotKind
{
    Primary = 0,
    Secondary = 1,
    Tertiary = 2,
    Quaternary = 3,
    Off = Primary,
    Low = Secondary,
    Medium = Tertiary,
    High = Quaternary,
    Minimum = Off,
    Mediocre = Low,
    Better = Medium,
    Great = High,
}

public enum EventCode
{
    Code400 = 400,
    Code401 = 401,
    Code402 = 402,
    Code403 = 403,
    Code404 = 404,
    Code405 = 405,
    CrashesPerRunStarted = Code400,
    CrashesPerRunFinished = Code401,
    AirDistancePerTime = Code402,
    AverageSpeed = Code403,
    AirDistanceRatio = Code404,
    OffTrailRatio = Code405,
}

public enum Stage
{
    Step0 = 0,
    Step1 = 1,
    Step2 = 2,
    Step3 = 3,
    Step4 = 4,
    Step5 = 5,
    UI = Step0,
    GameplayMode = Step1,
    Crash = Step2,
    PlayerDeath = Step3,
    Finish = Step4,
    PlayerPath = Step5,
}

public enum Pose
{
    Neutral = 0,
    Forward = 1,
    Backward = 2,
    Lean = 3,
    Crouch = 4,
    Jump = 5,
    None = 0,
    Personal = 1,
    Daily = 2,
    Weekly = 3,
    Monthly = 4,
    Alltime = 5,
    Participant = Personal,
    Bronze = Daily,
    Silver = Weekly,
    SilverGold = Monthly,
    Gold = Alltime,
}

public enum Alignment
{
    Left = 0,
    Center = 1,
    Right = 2,
    Unknown = 3,
    Ground = Unknown,
    Idle = 4,
    IdleNode = Idle,
    Air = Idle,
}

public enum ToggleState
{
    Off = 0,
    On = 1,
    None = Off,
    Active = Off,
    Suppressed = On,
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
    Bool = Toggle,
    Enum = Dropdown,
    Int = Slider,
}

[Flags]
public enum Sides
{
    None = 0,
    Left = 1,
    Right = 2,
    Both = 3,
    Day = Left,
    MORNING = Day,
    Default = Day,
    Night = Right,
    Any = Both,
    GOAL = Both,
    CAPTURES = Both,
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

public enum SlotIndex
{
    Unassigned = -1,
    None = Unassigned,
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
