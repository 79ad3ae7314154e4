/*
 * Base for persisted data: Bind stores the storage provider and runs Initialize, and derived types
 * then read and write text by key through that provider. Loaded text is turned into SaveRecord
 * objects from JSON, and records are turned back into JSON for writing.
 */
using System;
using UnityEngine;

public abstract class SaveDataBase {
	private ILocalizationLoader m_provider;
	public abstract void Save(bool saveImmediate);

	protected abstract void Initialize();

	/// <summary>
	/// Bind must run first, because m_provider stays null until then.
	/// </summary>
	protected void WriteData(string key, string payload, Action<bool> updateCallback) {
		m_provider.Load(key, payload, updateCallback);
	}

	protected void ReadData (string key, Action<string> handleConfiguration) {
		m_provider.LoadText(key, handleConfiguration);
	}

	public void Bind(ILocalizationLoader provider) {
		m_provider = provider;
		Initialize();
	}

	/// <summary>
	/// A null target is created first and JSON is written over its fields; migration and load
	/// notifications run even when the text is empty.
	/// </summary>
	protected void LoadData<T>(string loadedValues, ref T data)
		where T : SaveRecord, new() {

		// Attempt to overwrite values in existing object.
		if (data == null) {
			data = new T();
		}

		if (!string.IsNullOrEmpty(loadedValues)) {
			GetDataContent(loadedValues, ref data);
			Debug.LogFormat("Loaded {0} data:\n{1}", typeof(T).Name, loadedValues);
		} else {
			Debug.LogFormat("No Data loaded of type {0}", typeof(T).Name);
		}
		data.MigrateVersion();
		data.NotifyLoaded();
	}

	private void GetDataContent<T>(string loadedValues, ref T data) where T : SaveRecord, new() {
		// A parse failure is logged and swallowed, so data keeps its prior or default values and
		// the restore message is still logged.
		try {
			JsonUtility.FromJsonOverwrite(loadedValues, data);
		}
		catch (Exception e) {
			Log.Write(LogLevel.Error, "Unable to read savegame (object structure changed?).");
			Log.Exception(LogLevel.Error, e);
		}
		Log.Write("Restored values for {0}.", data.GetType().Name);
	}

	/// <summary>
	/// Serialize data to Json.
	/// </summary>
	/// <returns>String representing structure and values of object.</returns>
	protected string SerializeToJson(SaveRecord data) {
		string str = JsonUtility.ToJson(data);
		return str;
	}

}
