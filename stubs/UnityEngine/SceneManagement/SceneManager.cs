// Stand-in for UnityEngine.SceneManagement (Unity is not on these machines). Scenes are not part of
// the project: a scene is empty unless code registered a builder for its name (the player program
// registers the boot scene; tests register route scenes). Loading runs the builder; a single load
// destroys the objects of the scenes loaded before; async loads finish at the end of the next frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single = 0,
		Additive = 1
	}

	public struct Scene
	{
		internal int m_Handle;

		public string name { get { return SceneManager.Info(this)?.m_Name; } }
		public int buildIndex { get { return SceneManager.Info(this)?.m_BuildIndex ?? -1; } }
		public bool isLoaded { get { return SceneManager.Info(this)?.m_Loaded ?? false; } }
		public int handle { get { return m_Handle; } }

		public bool IsValid()
		{
			return m_Handle != 0;
		}

		public GameObject[] GetRootGameObjects()
		{
			List<GameObject> roots = new List<GameObject>();
			foreach (GameObject go in Engine.s_GameObjects)
				if (go.transform.parent == null && go.m_Scene.m_Handle == m_Handle)
					roots.Add(go);
			return roots.ToArray();
		}

		public static bool operator ==(Scene a, Scene b) { return a.m_Handle == b.m_Handle; }
		public static bool operator !=(Scene a, Scene b) { return a.m_Handle != b.m_Handle; }
		public override bool Equals(object other) { return other is Scene s && s.m_Handle == m_Handle; }
		public override int GetHashCode() { return m_Handle; }
	}

	public static class SceneManager
	{
		internal sealed class SceneInfo
		{
			public string m_Name;
			public int m_BuildIndex;
			public bool m_Loaded;
		}

		static readonly List<KeyValuePair<string, Action>> s_Build = new List<KeyValuePair<string, Action>>();
		static readonly Dictionary<int, SceneInfo> s_Scenes = new Dictionary<int, SceneInfo>();
		static readonly List<KeyValuePair<AsyncOperation, Action>> s_Pending = new List<KeyValuePair<AsyncOperation, Action>>();
		static int s_NextHandle;
		static Scene s_Active;
		internal static Scene s_DontDestroyOnLoad;

		public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
		public static event UnityEngine.Events.UnityAction<Scene> sceneUnloaded;

		public static int sceneCountInBuildSettings { get { return s_Build.Count; } }
		public static int sceneCount { get { return s_Scenes.Count - 1; } }

		// The stand-in's build settings: a scene name (in build order) and what its scene holds.
		public static void RegisterScene(string name, Action build)
		{
			int index = s_Build.FindIndex(s => s.Key == name);
			if (index >= 0)
				s_Build[index] = new KeyValuePair<string, Action>(name, build);
			else
				s_Build.Add(new KeyValuePair<string, Action>(name, build));
		}

		internal static SceneInfo Info(Scene scene)
		{
			return s_Scenes.TryGetValue(scene.m_Handle, out SceneInfo info) ? info : null;
		}

		internal static void Reset()
		{
			s_Build.Clear();
			s_Scenes.Clear();
			s_Pending.Clear();
			sceneLoaded = null;
			sceneUnloaded = null;
			s_DontDestroyOnLoad = NewScene("DontDestroyOnLoad", -1);
			s_Active = NewScene("Untitled", -1);
		}

		static Scene NewScene(string name, int buildIndex)
		{
			Scene scene = new Scene { m_Handle = ++s_NextHandle };
			s_Scenes[scene.m_Handle] = new SceneInfo { m_Name = name, m_BuildIndex = buildIndex, m_Loaded = true };
			return scene;
		}

		static SceneManager()
		{
			Reset();
		}

		public static Scene GetActiveScene()
		{
			return s_Active;
		}

		public static bool SetActiveScene(Scene scene)
		{
			if (!scene.isLoaded)
				return false;
			s_Active = scene;
			return true;
		}

		public static Scene GetSceneByName(string name)
		{
			foreach (KeyValuePair<int, SceneInfo> pair in s_Scenes)
				if (pair.Value.m_Name == name && pair.Value.m_BuildIndex >= 0)
					return new Scene { m_Handle = pair.Key };
			return default(Scene);
		}

		public static Scene GetSceneAt(int index)
		{
			int i = 0;
			foreach (KeyValuePair<int, SceneInfo> pair in s_Scenes)
				if (pair.Key != s_DontDestroyOnLoad.m_Handle && i++ == index)
					return new Scene { m_Handle = pair.Key };
			return default(Scene);
		}

		/// <summary>
		/// These loads run at once in this stub: when the call returns, the old scenes' objects are
		/// gone and the new scene is loaded. Unity's LoadScene finishes the load in the next frame.
		/// </summary>
		public static void LoadScene(int sceneBuildIndex) { Load(BuildName(sceneBuildIndex), LoadSceneMode.Single); }
		public static void LoadScene(string sceneName) { Load(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { Load(sceneName, mode); }
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return Later(() => Load(BuildName(sceneBuildIndex), LoadSceneMode.Single)); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { return Later(() => Load(sceneName, LoadSceneMode.Single)); }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Later(() => Load(sceneName, mode)); }
		public static AsyncOperation UnloadSceneAsync(string sceneName) { return Later(() => Unload(GetSceneByName(sceneName))); }
		public static AsyncOperation UnloadSceneAsync(Scene scene) { return Later(() => Unload(scene)); }
		/// <summary>
		/// Only this object's own scene is set, with no check that it is a root object. Unity moves
		/// root objects only and rejects any other object with an error.
		/// </summary>
		public static void MoveGameObjectToScene(GameObject go, Scene scene) { go.m_Scene = scene; }

		static string BuildName(int index)
		{
			if (index < 0 || index >= s_Build.Count)
				throw new ArgumentException("Scene with build index " + index + " couldn't be loaded because it has not been added to the build settings.");
			return s_Build[index].Key;
		}

		static AsyncOperation Later(Action action)
		{
			AsyncOperation operation = new AsyncOperation();
			s_Pending.Add(new KeyValuePair<AsyncOperation, Action>(operation, action));
			return operation;
		}

		// Runs at the end of each frame: async operations asked for in that frame complete.
		internal static void Progress()
		{
			foreach (KeyValuePair<AsyncOperation, Action> pending in s_Pending.ToArray())
			{
				if (!pending.Key.allowSceneActivation)
				{
					pending.Key.progress = 0.9f;
					continue;
				}
				s_Pending.Remove(pending);
				pending.Value();
				pending.Key.Complete();
			}
		}

		static void Load(string name, LoadSceneMode mode)
		{
			int index = s_Build.FindIndex(s => s.Key == name || System.IO.Path.GetFileNameWithoutExtension(s.Key) == name);
			if (index < 0)
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			if (mode == LoadSceneMode.Single)
				foreach (int handle in new List<int>(s_Scenes.Keys))
					if (handle != s_DontDestroyOnLoad.m_Handle)
						Unload(new Scene { m_Handle = handle });
			Scene scene = NewScene(s_Build[index].Key, index);
			Scene previous = s_Active;
			s_Active = scene;
			s_Build[index].Value?.Invoke();
			if (mode == LoadSceneMode.Additive && previous.isLoaded)
				s_Active = previous;
			else
				Time.LevelLoaded();
			sceneLoaded?.Invoke(scene, mode);
		}

		static void Unload(Scene scene)
		{
			if (!scene.isLoaded || scene == s_DontDestroyOnLoad)
				return;
			foreach (GameObject root in scene.GetRootGameObjects())
				root.DestroyNow();
			s_Scenes.Remove(scene.m_Handle);
			if (s_Active == scene)
				s_Active = s_Scenes.Count > 1 ? GetSceneAt(0) : NewScene("Untitled", -1);
			sceneUnloaded?.Invoke(scene);
		}
	}
}
