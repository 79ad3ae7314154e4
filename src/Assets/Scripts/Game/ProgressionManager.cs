/*
 * Exposes the configured progression database and the profile's reward settings. On
 * ProgressionReset it re-reads the database from the active config.
 */
using Pelnevia.Downhill.Config;
using Pelnevia.Downhill.Progression;

public class ProgressionManager : Singleton<ProgressionManager>
{
	private ProgressionDB _progressionDB;
	
	public static ProgressionDB ProgressionDatabase => Instance._progressionDB;

	public static GameSettings.RewardStateSettings RewardSettings => SettingsManager.ProfileStore.Data.Rewards;

	protected override void Initialize()
	{
		EventBus.AddListener(GameEvent.ProgressionReset, OnProgressDBReset);
		_progressionDB = GameConfig.ActiveConfig.progressionDB;
	}

	private void OnProgressDBReset()
	{
		_progressionDB = GameConfig.ActiveConfig.progressionDB;
		// Only the reset path loads saved profile data into the database. Initialize only assigns
		// it.
		_progressionDB.LoadFromSave(SettingsManager.ProfileStore.Data);
	}
}
