// Stand-in for UnityEngine.Resources (Unity is not on these machines). It reads the game's data files
// from the Resources folder beside the program (copied from src/Assets/Resources):
//   <path>.json         a ScriptableObject asset: its serialized fields by name ("$type" may name the
//                       class when the caller asks for a base type); {"asset": "<path>"} refers to
//                       another asset.
//   <path>.prefab.json  a prefab: {"name", "active", "layer", "tag", "components": [{"type": full type
//                       name, "values": {serialized fields}}], "children": [same shape]}; {"ref":
//                       "child/path"} refers to an object inside the prefab ("" is the root).
// In either, a LayerMask may be given by layer names: "Ground, Obstacle".
// A prefab's serialized object reference that the file leaves unset gets a blank placeholder of the
// declared type, standing in for the art and layout a designer would have wired. Art that has no file
// (sprites, textures, clips, materials, ...) loads as a blank placeholder named after its path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using UnityEngine.Serialization;

namespace UnityEngine
{
	public class ResourceRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

		static string Root
		{
			get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
		}

		internal static void ClearCache()
		{
			s_Cache.Clear();
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			string key = path + "|" + systemTypeInstance.FullName;
			if (s_Cache.TryGetValue(key, out Object cached) && cached)
				return cached;
			Object loaded = LoadUncached(path, systemTypeInstance);
			if (loaded != null)
				s_Cache[key] = loaded;
			return loaded;
		}

		static Object LoadUncached(string path, Type type)
		{
			string file = Path.Combine(Root, path);
			bool wantsObject = typeof(GameObject) == type || typeof(Component).IsAssignableFrom(type) || type.IsInterface || type == typeof(Object);
			if (wantsObject && File.Exists(file + ".prefab.json"))
			{
				GameObject prefab = LoadPrefab(file + ".prefab.json", Path.GetFileName(path));
				if (type == typeof(GameObject) || type == typeof(Object))
					return prefab;
				return prefab.GetComponent(type);
			}
			if (File.Exists(file + ".json") && !typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject))
				return LoadAsset(file + ".json", Path.GetFileName(path), type);
			if (type == typeof(GameObject) || type == typeof(Object) || typeof(Component).IsAssignableFrom(type) || typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface)
				return null;
			return Placeholder(type, Path.GetFileName(path));
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			List<T> all = new List<T>();
			string folder = Path.Combine(Root, path);
			if (!Directory.Exists(folder))
				return all.ToArray();
			List<string> files = new List<string>(Directory.GetFiles(folder, "*.json", SearchOption.AllDirectories));
			files.Sort(StringComparer.Ordinal);
			foreach (string file in files)
			{
				string relative = Path.GetRelativePath(Root, file).Replace('\\', '/');
				relative = relative.EndsWith(".prefab.json") ? relative.Substring(0, relative.Length - 12) : relative.Substring(0, relative.Length - 5);
				if (Load(relative, typeof(T)) is T loaded)
					all.Add(loaded);
			}
			return all.ToArray();
		}

		public static ResourceRequest LoadAsync<T>(string path) where T : Object
		{
			return LoadAsync(path, typeof(T));
		}

		/// <summary>
		/// Loading happens before this returns, so the request is already complete, while Unity
		/// loads over later frames and isDone starts false.
		/// </summary>
		public static ResourceRequest LoadAsync(string path, Type type)
		{
			ResourceRequest request = new ResourceRequest();
			request.asset = Load(path, type);
			request.Complete();
			return request;
		}

		/// <summary>
		/// Nothing is released and the operation is complete at once, while Unity frees
		/// unreferenced assets over later frames.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation operation = new AsyncOperation();
			operation.Complete();
			return operation;
		}

		/// <summary>
		/// The asset stays loaded and stays in the cache, while Unity frees its memory.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload)
		{
		}

		// ---- ScriptableObject assets -------------------------------------------------------------

		static Object LoadAsset(string file, string name, Type requested)
		{
			using (JsonDocument document = Parse(file))
			{
				JsonElement root = document.RootElement;
				Type type = requested;
				if (root.TryGetProperty("$type", out JsonElement typeName))
					type = FindType(typeName.GetString()) ?? requested;
				if (!requested.IsAssignableFrom(type) || !typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract)
					return null;
				return ScriptableObject.Create(type, asset =>
				{
					asset.name = name;
					JsonUtility.Overwrite(root, asset, ResolveAsset);
				});
			}
		}

		static Object ResolveAsset(JsonElement value, Type fieldType)
		{
			if (value.ValueKind == JsonValueKind.Object && value.TryGetProperty("asset", out JsonElement path))
				return Load(path.GetString(), fieldType);
			return null;
		}

		static JsonDocument Parse(string file)
		{
			JsonDocumentOptions options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
			return JsonDocument.Parse(File.ReadAllText(file), options);
		}

		internal static Type FindType(string fullName)
		{
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type type = assembly.GetType(fullName, false);
				if (type != null)
					return type;
			}
			return null;
		}

		// ---- prefabs ---------------------------------------------------------------------------

		static GameObject LoadPrefab(string file, string name)
		{
			using (JsonDocument document = Parse(file))
			{
				List<KeyValuePair<Component, JsonElement>> values = new List<KeyValuePair<Component, JsonElement>>();
				GameObject root = BuildObject(document.RootElement, name, null, values);
				Func<JsonElement, Type, Object> resolve = (value, fieldType) =>
				{
					if (value.ValueKind == JsonValueKind.Object && value.TryGetProperty("ref", out JsonElement path))
						return Pick(root.transform.Find(path.GetString()), fieldType, path.GetString());
					return ResolveAsset(value, fieldType);
				};
				foreach (KeyValuePair<Component, JsonElement> pair in values)
					JsonUtility.Overwrite(pair.Value, pair.Key, resolve);
				foreach (MonoBehaviour script in root.GetComponentsInChildren<MonoBehaviour>(true))
					if (script.GetType().Assembly != typeof(Object).Assembly)
						FillPlaceholders(script);
				return root;
			}
		}

		static GameObject BuildObject(JsonElement element, string name, Transform parent, List<KeyValuePair<Component, JsonElement>> values)
		{
			if (element.TryGetProperty("name", out JsonElement n))
				name = n.GetString();
			GameObject go = new GameObject(name, true);
			if (parent != null)
				go.transform.SetParentInternal(parent);
			if (element.TryGetProperty("layer", out JsonElement layer))
				go.layer = layer.ValueKind == JsonValueKind.String ? LayerMask.NameToLayer(layer.GetString()) : layer.GetInt32();
			if (element.TryGetProperty("tag", out JsonElement tag))
				go.tag = tag.GetString();
			if (element.TryGetProperty("active", out JsonElement active))
				go.SetActive(active.GetBoolean());
			if (element.TryGetProperty("components", out JsonElement components))
				foreach (JsonElement entry in components.EnumerateArray())
				{
					string typeName = entry.GetProperty("type").GetString();
					Type type = FindType(typeName);
					if (type == null)
					{
						Debug.LogError("Prefab " + name + ": no component type " + typeName);
						continue;
					}
					Component component = go.GetComponent(type) is Component existing && (type == typeof(Transform) || existing.GetType() == type) ? existing : go.AddComponent(type);
					if (entry.TryGetProperty("values", out JsonElement fields))
						values.Add(new KeyValuePair<Component, JsonElement>(component, fields));
				}
			if (element.TryGetProperty("children", out JsonElement children))
				foreach (JsonElement child in children.EnumerateArray())
					BuildObject(child, "GameObject", go.transform, values);
			return go;
		}

		static Object Pick(Transform target, Type fieldType, string path)
		{
			if (target == null)
			{
				Debug.LogError("Prefab reference to a missing child: " + path);
				return null;
			}
			if (fieldType == typeof(GameObject))
				return target.gameObject;
			return target.GetComponent(fieldType);
		}

		// Unset object references of a prefab's script get a blank object of the declared type.
		static void FillPlaceholders(Component component)
		{
			foreach (FieldInfo field in SerializedFields.Of(component.GetType()))
			{
				Type type = field.FieldType;
				if (!typeof(Object).IsAssignableFrom(type) || type.IsAbstract || (Object)field.GetValue(component) != null)
					continue;
				Object placeholder;
				if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
				{
					GameObject holder = new GameObject(field.Name, true);
					holder.transform.SetParentInternal(component.transform);
					placeholder = type == typeof(GameObject) ? holder : (Object)holder.AddComponent(type);
				}
				else if (typeof(ScriptableObject).IsAssignableFrom(type))
					placeholder = ScriptableObject.CreateInstance(type);
				else
					placeholder = Placeholder(type, field.Name);
				field.SetValue(component, placeholder);
			}
		}

		static Object Placeholder(Type type, string name)
		{
			ConstructorInfo constructor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			Object blank = constructor != null ? (Object)constructor.Invoke(null) : (Object)RuntimeHelpers.GetUninitializedObject(type);
			blank.name = name;
			return blank;
		}
	}
}
