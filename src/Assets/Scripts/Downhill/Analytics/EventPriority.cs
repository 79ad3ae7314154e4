// Sampling priority of an analytics event: the percentage of sessions that send it (Off = never).
public enum EventPriority
{
    Off = 0,
    Guaranteed12 = 12,
    Lowest = Guaranteed12,
    Guaranteed25 = 25,
    Low = Guaranteed25,
    Guaranteed50 = 50,
    Medium = Guaranteed50,
    Guaranteed75 = 75,
    High = Guaranteed75,
    Guaranteed = 100,
    Highest = Guaranteed,
}
