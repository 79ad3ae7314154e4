// The game clock, the run stopwatch and delayed calls, driven by a hidden runner object.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Scheduler {
	private class Runner : MonoBehaviour {
		private void Update() {
			Tick();
		}
	}

	private class Call {
		public Action action;
		public float time;
		public int frame;
	}

	private static Runner ms_runner;
	private static readonly List<Call> ms_calls = new List<Call>();
	private static float ms_time;
	private static float ms_elapsed;
	private static bool ms_paused;
	private static bool ms_running;

	/// <summary>
	/// Builds the hidden runner, which survives scene loads, on first use and again once the old
	/// one is destroyed, since Unity's == reports a destroyed object as null. Each build drops
	/// pending calls and zeroes the clock, the stopwatch and both flags.
	/// </summary>
	private static void EnsureRunner() {
		if (ms_runner != null) {
			return;
		}
		GameObject go = new GameObject("Scheduler");
		go.hideFlags = HideFlags.HideAndDontSave;
		UnityEngine.Object.DontDestroyOnLoad(go);
		ms_runner = go.AddComponent<Runner>();
		ms_calls.Clear();
		ms_time = ms_elapsed = 0f;
		ms_paused = ms_running = false;
	}

	/// <summary>
	/// The runner calls this once a frame. The clock gains the frame's delta, which is 0 while
	/// paused, and the stopwatch gains it only between Start and Stop.
	/// </summary>
	private static void Tick() {
		float dt = GetDeltaTime();
		ms_time += dt;
		if (ms_running) {
			ms_elapsed += dt;
		}
		for (int i = 0; i < ms_calls.Count; i++) {
			Call call = ms_calls[i];
			// Due times are checked against Time.time and Time.frameCount, not the paused clock,
			// so Pause doesn't hold calls back. A field left at 0 is always met. Stepping i back
			// after the removal keeps the next entry from being skipped.
			if (call.time <= Time.time && call.frame <= Time.frameCount) {
				ms_calls.RemoveAt(i--);
				call.action();
			}
		}
	}

	public static float GetTime() {
		EnsureRunner();
		return ms_time;
	}

	public static float GetDeltaTime() {
		EnsureRunner();
		return ms_paused ? 0f : Time.deltaTime;
	}

	public static float GetUnscaledDeltaTime() {
		return Time.unscaledDeltaTime;
	}

	public static float GetRealtime() {
		return Time.realtimeSinceStartup;
	}

	/// <summary>
	/// The result is 1 at 60 fps: a 0.0333 s frame gives 2, and a paused frame gives 0.
	/// </summary>
	public static float GetFrameRateFactor() {
		return GetDeltaTime() * 60f;
	}

	public static void Start() {
		EnsureRunner();
		ms_running = true;
	}

	public static void Stop() {
		ms_running = false;
	}

	public static void Pause() {
		EnsureRunner();
		ms_paused = true;
	}

	public static void Resume() {
		EnsureRunner();
		ms_paused = false;
	}

	public static void Reset() {
		ms_running = false;
		ms_elapsed = 0f;
	}

	/// <summary>
	/// Reports only the pause flag; Start and Stop leave it unchanged.
	/// </summary>
	public static bool IsRunning() {
		EnsureRunner();
		return !ms_paused;
	}

	public static float GetElapsed() {
		EnsureRunner();
		return ms_elapsed;
	}

	public static void DelayedCall(Action action, float seconds) {
		EnsureRunner();
		ms_calls.Add(new Call { action = action, time = Time.time + seconds });
	}

	public static void DoActionNextFrame(Action action, int frames = 1) {
		EnsureRunner();
		ms_calls.Add(new Call { action = action, frame = Time.frameCount + frames });
	}
}
