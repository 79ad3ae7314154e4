/*
 * Adapts EncryptedPlayerPrefs to ILocalizationLoader: Load writes data under the location key, and
 * LoadText reads it back.
 */
using System;

/// <summary>
/// PlatformStorage for Standalone uses EncryptedPlayerPrefs -> use those!
/// </summary>
[Obsolete("PlatformStorage for Standalone uses EncryptedPlayerPrefs -> use those!")]
public class StandalonePlatformStorage : ILocalizationLoader
{
	/// <summary>
	/// The callback always receives true once the string is set.
	/// </summary>
	public void Load(string location, string data, System.Action<bool> callback) { EncryptedPlayerPrefs.SetString(location, data); callback(true); }
	public void LoadText(string location, System.Action<string> callback) { callback(EncryptedPlayerPrefs.GetString(location, string.Empty)); }
}
