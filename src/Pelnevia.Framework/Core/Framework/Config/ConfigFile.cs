using System;
using UnityEngine;

public class PersistentData<T> : SaveDataBase where T : SaveRecord, new() {
	#region Fields

	private string m_fileName;

	private T m_data;

	#endregion
	/// <summary>
	/// Create a new json based config file.
	/// </summary>
	/// <param name="source"></param>
	public PersistentData(string source) {
		m_fileName = source;
	}

	#region Properties

	/// <summary>
	/// Returns the current state of the settings data.
	/// </summary>
	public ToggleState State { get; set; }

	/// <summary>
	/// Settings object.
	/// </summary>
	public T Data {
		get {
			return m_data;
		}
	}

	#endregion Properties

	#region Methods

	/// <summary>
	/// State stays ReadOnly while loading, so a Save(false) made during Reload or creation writes
	/// nothing.
	/// </summary>
	protected override void Initialize() {
		// Allow loading from read only.
		State = ToggleState.ReadOnly;
		// Load all available information from settings storage.
		Reload();
		// Check if we were able to successfully load the information
		if (Data == null) {
			// No information could be loaded, we have to create a new settings instance.
			CreateData();
		}
		// From here on, Save(false) writes as well.
		State = ToggleState.Active;
	}

	public void Reload() {
		ReadData(m_fileName, LoadCallback);
	}

	//===================================================================================

	public override void Save(bool saveImmediate) {
		// With State not Active and no immediate request, nothing is written; the write's result
		// callback is ignored.
		if (State == ToggleState.Active || saveImmediate) {
			string serializedData = SerializeToJson(m_data);
			string fileName = m_fileName;
			string payload = serializedData;
			// Save all available information to settings storage.
			WriteData(fileName, payload, (x) => { });
		}
	}

	private void CreateData() {
		if (Data != null) {
			throw new ApplicationException("Cannot create new " + typeof(T).Name + ", because it already exist!");
		}
		m_data = new T();
		// Written straight away because State is still ReadOnly at this point and a plain Save
		// would be skipped.
		Save(true);
	}

	private void LoadCallback(string loadedValues) {
		LoadData(loadedValues, ref m_data);
	}

	#endregion
}
