/*
 * Base for saved records built from nested RecordPart properties that are found by reflection.
 * After loading, migration and load hooks run on the record and on each of its parts. A part's Run
 * marks its owner active, saves through its store and publishes its change event.
 */
using System;
using System.Diagnostics;
using System.Reflection;

/// <summary>
/// Serializeable config structure, used as basis for dynamic serialization.
/// </summary>
public abstract partial class SaveRecord {

	[DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
	private bool m_active;

	public abstract void Refresh();

	protected virtual void UpdateHandler() {
	}

	public void MigrateVersion() {
		if (SettingsManager.TryGetSavedVersion(out int savedVersion, out int currentVersion)) {
			OnMigrate(savedVersion, currentVersion);
			PropertyInfo[] props = this.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);
			for (int i = 0; i < props.Length; i++) {
				// Only properties whose type derives directly from RecordPart match, so a deeper
				// subclass is skipped; migration runs only when a saved version is reported.
				if (props[i].PropertyType.BaseType.Equals(typeof(RecordPart))) {
					(props[i].GetValue(this, null) as RecordPart).OnMigrate(savedVersion, currentVersion);
				}
			}
		}
	}

	public void NotifyLoaded() {
		PropertyInfo[] props = this.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);
		// Parts are notified before the record's own OnLoaded runs.
		for (int i = 0; i < props.Length; i++) {
			if (props[i].PropertyType.BaseType.Equals(typeof(RecordPart))) {
				(props[i].GetValue(this, null) as RecordPart).OnLoaded();
			}
		}
		OnLoaded();
	}

	protected virtual void OnMigrate(int savedVersion, int currentVersion) {
	}

	protected virtual void OnLoaded() {
	}

	public bool IsActive {
		get { return m_active; }
		private set { m_active = value; }
	}

	public void Deactivate() {
		IsActive = false;
	}

	protected void Activate() {
		IsActive = true;
		UpdateHandler();
	}

	protected virtual void OnLinked(SaveRecord record) {
	}

	public abstract partial class RecordPart {
		private SaveRecord m_owner;
		private SaveDataBase m_store;
		private bool m_publishing;

		public bool IsEnabled { get; set; }

		protected abstract GameEvent ChangeEvent { get; }

		public void Attach(SaveRecord owner, SaveDataBase store) {
			m_owner = owner;
			m_store = store;
		}

		public virtual void OnMigrate(int savedVersion, int currentVersion) {
		}

		public virtual void OnLoaded() {
		}

		public void Flush() {
			EventBus.Publish(ChangeEvent);
		}

		protected void Run(bool saveImmediate) {
			// Stops a publish that re-enters Run on this same part from saving and publishing a
			// second time.
			if (m_publishing) {
				return;
			}
			// A part that was never attached does nothing; after saving, the event is published
			// only for an immediate save or when IsEnabled is set, and a thrown exception is
			// logged so the guard is always reset.
			if (m_owner != null) {
				m_owner.Activate();
				m_store.Save(saveImmediate);
				if (saveImmediate || IsEnabled) {
					m_publishing = true;
					try {
						EventBus.Publish(ChangeEvent);
					}
					catch (Exception e) {
						Log.Exception(e);
					}
					m_publishing = false;
				}
			}
		}
	}

}
