/*
 * Attach adds the component to a GameObject, registers it as the instance, runs Initialize at once
 * and schedules OnReady for the next frame.
 */
using UnityEngine;

public abstract class ManagedBehaviour : MonoBehaviour {
	public static void Attach<T>(GameObject obj) where T : Singleton<T> {
		ManagedBehaviour singleton = obj.AddComponent<T>();
		singleton.RegisterInstance();
		singleton.Initialize();
		Scheduler.DoActionNextFrame(singleton.OnReady, 1);
    }

	protected virtual void OnReady() { }
	protected abstract void Initialize();
	protected abstract void RegisterInstance();
}
