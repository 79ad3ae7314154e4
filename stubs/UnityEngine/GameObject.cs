// Stand-in for UnityEngine.GameObject (Unity is not on these machines): active state, layer, tag,
// components (added, looked up by type or interface, in children and parents), Find by name or path.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal Scene m_Scene;
		internal bool m_IsAsset;
		bool m_ActiveSelf = true;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, false)
		{
		}

		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (Type type in components)
				AddComponent(type);
		}

		internal GameObject(string name, bool isAsset)
		{
			this.name = name;
			m_IsAsset = isAsset;
			m_Scene = isAsset ? default(Scene) : SceneManager.GetActiveScene();
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			if (!isAsset)
				Engine.s_GameObjects.Add(this);
		}

		public Transform transform
		{
			get { return m_Transform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		/// <summary>
		/// Any int is stored here, unlike Unity, which accepts only layers 0 to 31 and reports an
		/// error for other values.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any string is accepted here, unlike Unity, which throws when a tag that is not defined
		/// is assigned.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public bool isStatic { get; set; }

		public Scene scene
		{
			get { return m_Transform.root.gameObject.m_Scene; }
		}

		public bool activeSelf
		{
			get { return m_ActiveSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (m_IsAsset || m_Destroyed || !m_ActiveSelf)
					return false;
				Transform parent = m_Transform.parent;
				return parent == null || parent.gameObject.activeInHierarchy;
			}
		}

		public bool CompareTag(string tag)
		{
			return this.tag == tag;
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value)
				return;
			bool wasActive = activeInHierarchy;
			m_ActiveSelf = value;
			if (!wasActive && activeInHierarchy)
				Activate();
			else if (wasActive && !activeInHierarchy)
				Deactivate();
		}

		// Awake and OnEnable for everything below that has become active, depth first.
		internal void Activate()
		{
			if (!activeInHierarchy)
				return;
			foreach (Component c in m_Components.ToArray())
				c.OnBecameActive();
			foreach (Transform child in m_Transform.m_Children.ToArray())
				if (child.gameObject.m_ActiveSelf)
					child.gameObject.Activate();
		}

		internal void Deactivate()
		{
			foreach (Transform child in m_Transform.m_Children.ToArray())
				if (child.gameObject.m_ActiveSelf)
					child.gameObject.Deactivate();
			foreach (Component c in m_Components.ToArray())
				c.OnBecameInactive();
		}

		// ---- components ----------------------------------------------------------------------

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(Transform))
				return m_Transform;
			if (componentType == typeof(RectTransform))
				return ToRectTransform();
			foreach (object attribute in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				// Only m_Type0 of each RequireComponent is added here, whereas Unity adds every
				// type the attribute names.
				Type required = ((RequireComponent)attribute).m_Type0;
				if (required != null && !required.IsAbstract && !required.IsInterface && GetComponent(required) == null)
					AddComponent(required);
			}
			Component component = (Component)Activator.CreateInstance(componentType, true);
			component.m_GameObject = this;
			m_Components.Add(component);
			if (component is MonoBehaviour)
				SerializedFields.FillNulls(component);
			if (activeInHierarchy)
				component.OnBecameActive();
			return component;
		}

		RectTransform ToRectTransform()
		{
			if (m_Transform is RectTransform rect)
				return rect;
			rect = new RectTransform();
			rect.m_GameObject = this;
			rect.TakeOver(m_Transform);
			m_Components[m_Components.IndexOf(m_Transform)] = rect;
			m_Transform = rect;
			return rect;
		}

		internal void RemoveComponent(Component component)
		{
			m_Components.Remove(component);
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (type.IsInstanceOfType(c) && !c.m_Destroyed)
					return c;
			return null;
		}

		public bool TryGetComponent<T>(out T component)
		{
			component = GetComponent<T>();
			return component != null;
		}

		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			Collect(this, typeof(T), found);
			return found.ToArray();
		}

		public void GetComponents<T>(List<T> results)
		{
			results.Clear();
			Collect(this, typeof(T), results);
		}

		static void Collect<T>(GameObject go, Type type, List<T> into)
		{
			foreach (Component c in go.m_Components)
				if (type.IsInstanceOfType(c) && !c.m_Destroyed)
					into.Add((T)(object)c);
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		}

		public Component GetComponentInChildren(Type type, bool includeInactive = false)
		{
			List<Component> found = new List<Component>();
			CollectInChildren(this, type, includeInactive, found, true);
			return found.Count > 0 ? found[0] : null;
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> found = new List<T>();
			CollectInChildren(this, typeof(T), includeInactive, found, false);
			return found.ToArray();
		}

		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
		{
			results.Clear();
			CollectInChildren(this, typeof(T), includeInactive, results, false);
		}

		static void CollectInChildren<T>(GameObject go, Type type, bool includeInactive, List<T> into, bool firstOnly)
		{
			if (!includeInactive && !go.activeInHierarchy)
				return;
			Collect(go, type, into);
			foreach (Transform child in go.m_Transform.m_Children)
			{
				if (firstOnly && into.Count > 0)
					return;
				CollectInChildren(child.gameObject, type, includeInactive, into, firstOnly);
			}
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = m_Transform; t != null; t = t.parent)
			{
				T found = t.gameObject.GetComponent<T>();
				if (found != null && t.gameObject.activeInHierarchy)
					return found;
			}
			return default(T);
		}

		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			List<T> found = new List<T>();
			for (Transform t = m_Transform; t != null; t = t.parent)
				if (includeInactive || t.gameObject.activeInHierarchy)
					Collect(t.gameObject, typeof(T), found);
			return found.ToArray();
		}

		// ---- lookup --------------------------------------------------------------------------

		public static GameObject Find(string name)
		{
			string path = name.TrimStart('/');
			foreach (GameObject go in Engine.s_GameObjects.ToArray())
			{
				if (!go.activeInHierarchy || go.m_Transform.parent != null)
					continue;
				int slash = path.IndexOf('/');
				if (slash < 0 && !name.StartsWith("/"))
				{
					Transform hit = FindByName(go.m_Transform, path);
					if (hit != null)
						return hit.gameObject;
				}
				else if (slash < 0 ? go.name == path : go.name == path.Substring(0, slash))
				{
					Transform hit = slash < 0 ? go.m_Transform : go.m_Transform.Find(path.Substring(slash + 1));
					if (hit != null && hit.gameObject.activeInHierarchy)
						return hit.gameObject;
				}
			}
			return null;
		}

		static Transform FindByName(Transform t, string name)
		{
			if (!t.gameObject.activeInHierarchy)
				return null;
			if (t.name == name)
				return t;
			foreach (Transform child in t.m_Children)
			{
				Transform hit = FindByName(child, name);
				if (hit != null)
					return hit;
			}
			return null;
		}

		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws for an
		/// undefined tag.
		/// </summary>
		public static GameObject FindWithTag(string tag)
		{
			foreach (GameObject go in Engine.s_GameObjects)
				if (go.activeInHierarchy && go.tag == tag)
					return go;
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return FindWithTag(tag);
		}

		// ---- destroy and copy ----------------------------------------------------------------

		internal override void DestroyNow()
		{
			if (m_Destroyed)
				return;
			if (activeInHierarchy)
				Deactivate();
			foreach (Transform child in m_Transform.m_Children.ToArray())
				child.gameObject.DestroyNow();
			foreach (Component c in m_Components.ToArray())
				if (c != m_Transform)
					c.DestroyNow();
			m_Transform.SetParentInternal(null);
			m_Transform.m_Destroyed = true;
			base.DestroyNow();
			Engine.s_GameObjects.Remove(this);
		}

		// A copy of the tree with no component state yet; map holds original -> copy for each object.
		internal static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name);
			copy.m_ActiveSelf = false;
			copy.layer = source.layer;
			copy.tag = source.tag;
			copy.isStatic = source.isStatic;
			map[source] = copy;
			if (source.m_Transform is RectTransform)
				copy.ToRectTransform();
			map[source.m_Transform] = copy.m_Transform;
			foreach (Component c in source.m_Components)
			{
				if (c is Transform || c.m_Destroyed)
					continue;
				Component clone = (Component)Activator.CreateInstance(c.GetType(), true);
				clone.m_GameObject = copy;
				copy.m_Components.Add(clone);
				map[c] = clone;
			}
			foreach (Transform child in source.m_Transform.m_Children)
			{
				GameObject childCopy = CloneTree(child.gameObject, map);
				childCopy.m_Transform.SetParentInternal(copy.m_Transform);
			}
			copy.m_ActiveSelf = source.m_ActiveSelf;
			return copy;
		}
	}
}
