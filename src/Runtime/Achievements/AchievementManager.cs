/*
 * Holds the achievement database taken from the active game config and schedules it by category
 * once, when ready. On each profile load it swaps in the config's database and applies the loaded
 * profile to it, but that reload does not schedule the database again.
 */
using Pelnevia.Downhill.Achievements;
using Pelnevia.Downhill.Config;

public class AchievementManager : Singleton<AchievementManager> {
    private AchievementDB m_database;

    public static AchievementDB Achievements {
        get {
            return AchievementManager.Instance.m_database;
        }
    }

    protected override void Initialize() {
        EventBus.AddListener(GameEvent.ProfileLoaded, new UnityEngine.Events.UnityAction(this.ReloadDatabase));
        this.m_database = GameConfig.ActiveConfig.achievementDB;
    }

    protected override void OnReady() {
        this.m_database.ScheduleByCategory();
    }

    private void ReloadDatabase() {
        this.m_database = GameConfig.ActiveConfig.achievementDB;
        this.m_database.ApplyContextChanges(SettingsManager.ProfileStore.Data);
    }
}
