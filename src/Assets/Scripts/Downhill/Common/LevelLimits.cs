/// <summary>
/// Level bounds 100 and 399 as const values, which are inlined into calling code at compile time.
/// </summary>
public static class LevelLimits
{
    public const int MinLevel = 100;
    public const int MaxLevel = 399;
}
