// The platform layer's services for this (standalone) platform: clock and save files.
using System;
using System.IO;
using UnityEngine;

namespace Pelnevia.Platforms
{
	public static class Current
	{
		public static void Initialize()
		{
		}

		public static DateTime Now
		{
			// Gives local machine time, not UTC.
			get { return DateTime.Now; }
		}

		public static class FileAccess
		{
			public static void Save(string name, string text)
			{
				// The file path is persistentDataPath combined with the name, and WriteAllText
				// replaces any file already there.
				File.WriteAllText(Path.Combine(Application.persistentDataPath, name), text);
			}

			public static string Load(string name)
			{
				string path = Path.Combine(Application.persistentDataPath, name);
				// A missing file gives null instead of throwing, so callers must handle null.
				return File.Exists(path) ? File.ReadAllText(path) : null;
			}
		}
	}
}
