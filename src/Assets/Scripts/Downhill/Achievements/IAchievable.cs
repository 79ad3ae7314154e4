/*
 * Read-only achievement view: kind, sort position, unlocked flag, progress value and target.
 */
namespace Pelnevia.Downhill.Achievements
{
    public interface IAchievable
    {
        int SortOrder { get; }
        AchievementKind Kind { get; }
        bool IsUnlocked { get; }
        float Progression { get; }
        int TargetProgress { get; }
    }
}
