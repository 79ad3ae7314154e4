/// <summary>
/// Chooses how an Achievement advances; Binary achievements make SetProgression throw.
/// </summary>
public enum AchievementKind
{
    Progression = 0,
    Binary = 1,
}
