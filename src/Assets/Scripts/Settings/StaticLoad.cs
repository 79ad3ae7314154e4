/*
 * Lazily builds one SettingsManager that owns the user settings store and a per-game profile
 * store, both bound to file storage. CheckUpgrade records the saved version and whether it
 * predates the app, and TryGetSavedVersion reads that result back. Each GameEvent.Update drops the
 * instance, so the next static access rebuilds it.
 */
using Pelnevia.Downhill.Config;
using System.Text;
using UnityEngine.Events;

public class SettingsManager
{
    static SettingsManager mInstance;

    PersistentData<UserSettings> us;
    PersistentData<GameSettings> ps;
    bool IsOld;
    ILocalizationLoader storage;

    private SettingsManager() {
        _mainVer = -1;
        _subVer = -1;
        // Set before the stores exist, so StampVersion, which reaches back through
        // UserSettingsStore, gets this object instead of constructing a second manager.
        mInstance = this;

        storage = new FilePlatformStorage();
        us = new PersistentData<UserSettings>("usr_settings");
        ps = new PersistentData<GameSettings>("usr_playerProfile_" + GameConfig.ActiveConfig.socialGameID);
        
        us.Bind(storage);
        ps.Bind(storage);

        us.Data.StampVersion();
        EventBus.AddListener(GameEvent.Update, new UnityAction(MessageUpdate));
    }
    int _mainVer, _subVer;
    static SettingsManager instance()
    {
        if (mInstance == null)
        {
            mInstance = new SettingsManager();
        }

        return mInstance;
    }

    /// <summary>
    /// Before any CheckUpgrade call this yields -1, -1 and false.
    /// </summary>
    public static bool TryGetSavedVersion(out int mainVer, out int subVer)
    {
        mainVer = instance()._mainVer;
        subVer = instance()._subVer;

        return instance().IsOld;
    }

    public static void CheckUpgrade(int main, int sub)
    {
        instance()._mainVer = main;
        instance()._subVer = sub;
        // Older means a lower major, or the same major with a lower minor: saved 1.4 against app
        // 1.5 is old, and 2.0 against 1.9 is not.
        instance().IsOld = instance()._mainVer < AppVersion.MajorVersion() ? true : (instance()._mainVer == AppVersion.MajorVersion() && instance()._subVer < AppVersion.MinorVersion());

        if (instance().IsOld)
        {
            StringBuilder sb = Diagnostics2.AcquireBuilder();
            sb.Append("Version upgrade ").Append(instance()._mainVer).Append(".").Append(instance()._subVer).Append(" -> ").Append(AppVersion.MajorVersion()).Append(".").Append(AppVersion.MinorVersion()).Append(" - Checking for compatibility...");
            Log.Write(LogLevel.DEV_INFO, Diagnostics2.TakeString());
        }
    }

    public static PersistentData<UserSettings> UserSettingsStore
    {
        get => instance().us;
    }

    public static PersistentData<GameSettings> ProfileStore
    {
        get => instance().ps;
    }

    private void MessageUpdate()
    {
        mInstance = null;
    }
}
