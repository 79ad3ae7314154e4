// Sampling priority of an analytics event: the percentage of sessions that send it (Off = never).
public enum EventPriority
{
    Off = 0,
    Guaranteed12 = 12,
    Guaranteed25 = 25,
    Guaranteed50 = 50,
    Guaranteed75 = 75,
    Guaranteed = 100,
}
