/// <summary>
/// Keeps a static reference to the registered component of type T; registering a second one logs an
/// InvalidOperationException and then replaces the stored instance anyway.
/// </summary>
public abstract class Singleton<T> : ManagedBehaviour where T : ManagedBehaviour {
	static T _instance;

	protected static T Instance {
		get {
			return _instance;
		}
	}

	protected sealed override void RegisterInstance() {
		if (_instance != null) {
			Log.Exception(this, LogLevel.Error, new System.InvalidOperationException("Cannot create more than one instance of " + GetType().Name + "!"));
		}
		_instance = this as T;
	}
}
