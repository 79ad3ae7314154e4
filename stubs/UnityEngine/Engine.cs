// The stand-in's frame loop (the part of the Unity player that runs scripts; Unity is not on these
// machines). One frame: Start for new scripts, FixedUpdate steps of 0.02 s, Update, coroutines,
// Invoke, LateUpdate, OnPostRender to the scripts on each enabled camera, OnGUI, end-of-frame coroutines,
// then Destroy. Time advances 1/60 s a frame, scaled by Time.timeScale, so every run is repeatable.
// The player program and the tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public const float FrameTime = 1f / 60f;

		internal static readonly List<GameObject> s_GameObjects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		internal static readonly List<ScriptableObject> s_Assets = new List<ScriptableObject>();
		internal static readonly List<Object> s_PendingDestroy = new List<Object>();
		internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> s_Invokes = new List<Invocation>();
		static readonly List<KeyValuePair<float, Action>> s_Delayed = new List<KeyValuePair<float, Action>>();

		internal sealed class Invocation
		{
			public MonoBehaviour m_Target;
			public MethodInfo m_Method;
			public float m_Time;
			public float m_Repeat;
		}

		public static bool isQuitting { get; internal set; }

		// Everything back to a fresh start: no objects, time at zero, settings and scenes cleared.
		public static void Reset()
		{
			foreach (GameObject go in s_GameObjects.ToArray())
				if (go.m_Transform.parent == null)
					go.DestroyNow();
			foreach (ScriptableObject asset in s_Assets.ToArray())
				asset.DestroyNow();
			s_GameObjects.Clear();
			s_Behaviours.Clear();
			s_Assets.Clear();
			s_PendingDestroy.Clear();
			s_Coroutines.Clear();
			s_Invokes.Clear();
			s_Delayed.Clear();
			isQuitting = false;
			Time.Reset();
			// The generator is reseeded with 0 on each reset, whereas Unity's player starts from a
			// random seed, so runs here draw the same numbers.
			Random.InitState(0);
			Resources.ClearCache();
			PlayerPrefs.Reload();
			Application.ResetHandlers();
			SceneManagement.SceneManager.Reset();
		}

		public static void RunSeconds(float seconds)
		{
			int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / FrameTime));
			for (int i = 0; i < frames && !isQuitting; i++)
				Frame();
		}

		public static void RunFrames(int count)
		{
			for (int i = 0; i < count && !isQuitting; i++)
				Frame();
		}

		public static void Frame()
		{
			Time.BeginFrame();
			RunStarts();
			while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f && Time.timeScale > 0f)
			{
				Time.BeginFixedStep();
				Call(b => b.messages.FixedUpdate);
				Physics.Step();
				Resume(Coroutine.Phase.FixedUpdate);
				Time.EndFixedStep();
			}
			RunStarts();
			Call(b => b.messages.Update);
			Resume(Coroutine.Phase.Update);
			RunInvokes();
			Call(b => b.messages.LateUpdate);
			Call(b => b.messages.OnPostRender != null && b.GetComponent<Camera>() is Camera camera && camera.isActiveAndEnabled ? b.messages.OnPostRender : null);
			GUILayout.BeginFrame();
			Call(b => b.messages.OnGUI);
			Resume(Coroutine.Phase.EndOfFrame);
			SceneManagement.SceneManager.Progress();
			FlushDestroy();
		}

		static void RunStarts()
		{
			foreach (MonoBehaviour b in s_Behaviours.ToArray())
				if (!b.m_Started && b.isActiveAndEnabled)
					b.RunStart();
		}

		static void Call(Func<MonoBehaviour, MethodInfo> message)
		{
			foreach (MonoBehaviour b in s_Behaviours.ToArray())
			{
				MethodInfo method = message(b);
				if (method != null && b.m_Started && !b.m_Destroyed && b.isActiveAndEnabled)
					b.Send(method);
			}
		}

		static void RunInvokes()
		{
			foreach (Invocation invocation in s_Invokes.ToArray())
			{
				if (invocation.m_Time > Time.time || !s_Invokes.Contains(invocation))
					continue;
				if (invocation.m_Repeat > 0f)
					invocation.m_Time += invocation.m_Repeat;
				else
					s_Invokes.Remove(invocation);
				MonoBehaviour target = invocation.m_Target;
				if (target && target.gameObject.activeInHierarchy)
				{
					try
					{
						invocation.m_Method.Invoke(target, invocation.m_Method.GetParameters().Length == 0 ? null : new object[] { null });
					}
					catch (TargetInvocationException e)
					{
						Debug.LogException(e.InnerException, target);
					}
				}
			}
			foreach (KeyValuePair<float, Action> delayed in s_Delayed.ToArray())
				if (delayed.Key <= Time.time)
				{
					s_Delayed.Remove(delayed);
					delayed.Value();
				}
		}

		internal static void Delay(float seconds, Action action)
		{
			s_Delayed.Add(new KeyValuePair<float, Action>(Time.time + seconds, action));
		}

		internal static void CancelInvokes(MonoBehaviour target, string methodName)
		{
			s_Invokes.RemoveAll(i => i.m_Target == target && (methodName == null || i.m_Method.Name == methodName));
		}

		static void FlushDestroy()
		{
			while (s_PendingDestroy.Count > 0)
			{
				Object[] pending = s_PendingDestroy.ToArray();
				s_PendingDestroy.Clear();
				foreach (Object o in pending)
					o.DestroyNow();
			}
		}

		// ---- coroutines ----------------------------------------------------------------------

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Coroutine coroutine = new Coroutine(owner, routine, methodName);
			s_Coroutines.Add(coroutine);
			coroutine.Advance();
			return coroutine;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
		{
			foreach (Coroutine c in s_Coroutines.ToArray())
				if (c.m_Owner == owner && (which == null || which(c)))
					c.Stop();
		}

		static void Resume(Coroutine.Phase phase)
		{
			foreach (Coroutine c in s_Coroutines.ToArray())
				if (!c.m_Done && c.IsReady(phase))
					c.Advance();
			s_Coroutines.RemoveAll(c => c.m_Done);
		}

		// ---- queries -------------------------------------------------------------------------

		// The live objects of a type that FindObjectOfType sees: components on active objects in
		// the loaded scenes, and loaded assets.
		internal static IEnumerable<Object> LiveObjects(Type type)
		{
			foreach (GameObject go in s_GameObjects.ToArray())
			{
				if (!go.activeInHierarchy)
					continue;
				if (type.IsInstanceOfType(go))
					yield return go;
				foreach (Component c in go.m_Components.ToArray())
					if (type.IsInstanceOfType(c) && !c.m_Destroyed)
						yield return c;
			}
			foreach (ScriptableObject asset in s_Assets.ToArray())
				if (type.IsInstanceOfType(asset))
					yield return asset;
		}

		internal static void SendQuit()
		{
			foreach (MonoBehaviour b in s_Behaviours.ToArray())
				if (b.isActiveAndEnabled)
					b.Send(b.messages.OnApplicationQuit);
		}
	}
}
