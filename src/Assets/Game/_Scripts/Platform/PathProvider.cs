// Where this platform keeps the player's files.
using UnityEngine;

public static class PathProvider
{
	public static string GetPersistentDataPath()
	{
		return Application.persistentDataPath;
	}
}
