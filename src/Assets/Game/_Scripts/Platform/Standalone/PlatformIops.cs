/// <summary>
/// Storage that reads and writes through the current platform's file access.
/// </summary>
public class FilePlatformStorage : ILocalizationLoader
{
	/// <summary>
	/// Saves through the current platform's file access and always reports success.
	/// </summary>
	public void Load(string location, string data, System.Action<bool> callback) { Pelnevia.Platforms.Current.FileAccess.Save(location, data); callback(true); }
	public void LoadText(string location, System.Action<string> callback) { callback(Pelnevia.Platforms.Current.FileAccess.Load(location)); }
}
